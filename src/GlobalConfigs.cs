/*
 * Exposes player settings as static properties, most of them read and written through UnityUtils
 * keyed storage with a default per key. Sound goes through the NGUITools volume instead, and play
 * mode is kept only in memory together with the previous mode. It also maps between frame rates
 * and their positions in a fixed 60, 30, 20 table, and finds quality levels by name in Unity's
 * QualitySettings.
 */
using System.Text;

using UnityEngine;

using Game.Extension.Utils;
using Game.Context;

public static class GlobalConfigs
{
    private static GAME_PLAY_MODE gamePlayMode;
    private static int[] FPS = new int[] { 60, 30, 20 };

    #region Properties
    public static AdaptStrategy _AdaptStrategy
    {
        get { return (AdaptStrategy)UnityUtils.GetInt("adaptStrategy", (int)AdaptStrategy.FillScreen); }
        set { UnityUtils.SaveInt("adaptStrategy", (int)value); }
    }

    public static bool _BackgroundMusicEnabled
    {
        get { return UnityUtils.GetInt("BGM", 1) > 0; }
        set { UnityUtils.SaveInt("BGM", value ? 1 : 0); }
    }

    public static bool _SoundsEnabled
    {
        // Any volume below full counts as off; setting switches between full and zero, so partial
        // volumes are not kept.
        get { return NGUITools.soundVolume < 1.0f ? false : true; }
        set { NGUITools.soundVolume = value ? 1.0f : 0.0f; }
    }

    public static bool _Vibrate
    {
        get { return UnityUtils.GetInt("vibrate", 1) > 0; }
        set { UnityUtils.SaveInt("vibrate", value ? 1 : 0); }
    }

    public static bool _AutoFightBack
    {
        get { return UnityUtils.GetInt("autoFightBack", 1) > 0; }
        set { UnityUtils.SaveInt("autoFightBack", value ? 1 : 0); }
    }

    public static int _FPSLevel
    {
        get { return UnityUtils.GetInt("fps", 30); }
        set { UnityUtils.SaveInt("fps", value); }
    }

    public static int _QualityLevel
    {
        // Defaults to the index of the quality level named Fantastic, or 0 if no level has that
        // name.
        get { return UnityUtils.GetInt("quality", GetQualityIndexByName(QualityLevel.Fantastic.ToString())); }
        set { UnityUtils.SaveInt("quality", value); }
    }

    public static int _LastServerID
    {
        get { return UnityUtils.GetInt("lastServer", -1); }
        set { UnityUtils.SaveInt("lastServer", value); }
    }

    public static string _PrevVersion
    {
        get { return UnityUtils.GetString("prevVersion", string.Empty); }
        set { UnityUtils.SaveString("prevVersion", value); }
    }

    public static bool _IsVersionDirty { get { return !_PrevVersion.IsStringEqual(GlobalMonoSingleton<AppManager>._Get.GetAppVersion()); } }
    public static GAME_PLAY_MODE _GamePlayMode
    {
        get { return gamePlayMode; }

        // Entering TUTORIAL keeps the mode that was active before it as _PrevGamePlayMode; any
        // other value becomes both the current and the previous mode.
        set
        {
            if (value != GAME_PLAY_MODE.TUTORIAL) { _PrevGamePlayMode = value; }
            else { _PrevGamePlayMode = gamePlayMode; };

            gamePlayMode = value;
        }
    }

    public static GAME_PLAY_MODE _PrevGamePlayMode { get; private set; }

    #endregion
    #region Public Methods

    public static int GetQualityIndexByName(string name)
    {
        string[] qualityNames = QualitySettings.names;
        for (int i = 0; i < qualityNames.Length; i++)
        {
            if (name.IsStringEqual(qualityNames[i])) return i;
        }
        return 0;
    }

    /// <summary>
    /// Returns the table index of an exact frame rate, for example 30 gives 1; an unlisted rate
    /// gives 0, the 60 entry.
    /// </summary>
    public static int GetFPSIndexByFPS(int FPS)
    {
        for (int i = 0; i < GlobalConfigs.FPS.Length; i++)
        {
            if (GlobalConfigs.FPS[i] == FPS) return i;
        }
        return 0;
    }

    public static int GetFPSByIndex(int index)
    {
        // An index past the end of the table falls back to the first entry, 60.
        if (index >= FPS.Length) index = 0;
        return FPS[index];
    }
    #endregion
}
