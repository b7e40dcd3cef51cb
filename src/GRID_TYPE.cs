using UnityEngine;
using Game.Extension.Utils;

//页面类型
public enum GRID_TYPE
{
    /// <summary>
    /// FILL_ON_SCROLL is 0, so an unset grid scrolls.
    /// </summary>
    FILL_ON_SCROLL,   //可滚动页面
    NORMAL,           //固定页面
}
