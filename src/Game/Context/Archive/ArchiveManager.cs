/*
 * Declares a manager whose OnInit override only returns true, so initialization always succeeds.
 */
using Game.Extension;

using Game.Data;
using System.Diagnostics;
using Game.Context.Friend;

namespace Game.Context.Archive
{
    using Debug = UnityEngine.Debug;

    public class ArchiveManager : BaseManager<ArchiveManager>
    {
        protected override bool OnInit()
        {
            return true;
        }
    }
}
