/*
 * Download source and content kind codes; a zero DOWNLOAD_TYPE reads as INVALID.
 */
namespace Game.Extension.Asset
{
    public enum DOWNLOAD_SOURCE
    {
        STREAMING_ASSETS = 1,
        DOWNLOAD_CACHE,
    }

    public enum DOWNLOAD_TYPE
    {
        INVALID = 0,
        TEXTURE,
        TEXT,
        ASSETBUNDLE,
    }
}
