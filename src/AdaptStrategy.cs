//屏幕适配策略
public enum AdaptStrategy
{
    FillScreen,          //填满屏幕
    KeepPixelAccuracy,   //保持像素精度
    /// <summary>
    /// Max is a count marker (2), not a strategy.
    /// </summary>
    Max,
}
