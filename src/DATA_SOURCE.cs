using Game.Context;
using Game.Extension;

//原始文件层次树
public enum DATA_SOURCE
{
    /// <summary>
    /// ASSETBUNDLE is 0, so an unset source reads as bundles.
    /// </summary>
    ASSETBUNDLE,            //assetbundle文件
    LOCAL,                  //本地文件（Edit Mode下，采用直接读取文件的模式）
}
