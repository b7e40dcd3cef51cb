using System.Collections.Generic;
using Game.Extension;

namespace Game.Context
{
    /// <summary>
    /// Passes each recorded player action (e.g. "action", "succeed") on to its listeners.
    /// </summary>
    public sealed class Recorder
    {
        /// <summary>
        /// A listener of recorded actions.
        /// </summary>
        public class RecorderListener : Base
        {
            public virtual void OnRecord(HashParameters parameters) {}
        }

        private List<RecorderListener> listeners = new List<RecorderListener>();

        public void AddRecorderListener(RecorderListener listener)
        {
            if (null == listener || listeners.Contains(listener)) return;
            listeners.Add(listener);
        }

        public void RemoveRecorderListener(RecorderListener listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>
        /// Listeners are walked over a copy, so one may remove itself while it handles a record.
        /// </summary>
        public void Record(HashParameters parameters)
        {
            RecorderListener[] current = listeners.ToArray();
            for (int i = 0; i < current.Length; i++)
            {
                current[i].OnRecord(parameters);
            }
        }
    }
}
