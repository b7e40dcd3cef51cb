using System;

namespace Engine.Utility
{
    /// <summary>
    /// Start settings of the app, filled in by the start scene on AppManager.settings.
    /// </summary>
    [Serializable]
    public class AppSetting
    {
        public APP_MODE _Mode;
        public PLATFORM_PROVIDER _Platform;
        public ASSET_SOURCE _AssetSource;
        public DATA_SOURCE _DataSource;
        public string _AppVersion;
    }
}
