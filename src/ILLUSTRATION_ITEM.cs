/*
 * Two item states. MAX equals 2, the count of states.
 */
using UnityEngine;
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

public enum ILLUSTRATION_ITEM
{
    CONTAINS_OR_HAD,
    MAX_LEVEL_REACHED,
    MAX
}
