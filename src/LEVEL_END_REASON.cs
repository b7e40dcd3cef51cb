/*
 * Level outcome. LEVEL_FAILED is zero and LEVEL_CLEAR is one.
 */
using Game.Data;
using Game.Context;
using Game.Extension;

public enum LEVEL_END_REASON
{
    LEVEL_FAILED,
    LEVEL_CLEAR,
}
