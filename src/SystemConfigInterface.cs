/*
 * Settings page with tabs. Each setting is a group of toggles whose list index stands for an
 * option: 0 to 2 for high, medium and low, or 0 and 1 for on and off. OnPrepareShowInterface
 * selects the toggles that match the stored GlobalConfigs values. Each change handler finds the
 * selected index and writes the matching setting back to GlobalConfigs, and for some settings also
 * to the engine or the audio and interface managers. Selecting the info tab fills the version
 * label.
 */
using Game.Context;
using Game.Extension.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Extension;

public class SystemConfigInterface : InterfacePage
{
  public List<UITabItem> tabItems;
  public List<UIToggle> FPSToggle;
  public List<UIToggle> qualityToggle;
  public List<UIToggle> vibrateToggle;
  public List<UIToggle> UIAdaptToggle;
  public List<UIToggle> autoFightBackToggle;
  public List<UIToggle> BGMusicToggle;
  public List<UIToggle> soundsToggle;
  public UILabel versionLabel;
  public UILabel weiboLabel;
  public UIScrollView scrollView;
  /// <summary>
  /// Quality names in high-to-low order; index 0 is the HIGH toggle. These are names, and
  /// GlobalConfigs maps them to indexes in the project's quality settings.
  /// </summary>
  private string[] qualityOptions = new string[3]{ QualityLevel.Fantastic.ToString(), QualityLevel.Good.ToString(), QualityLevel.Fastest.ToString() };

  protected override void BeforeStart()
  {
    base.BeforeStart();
    for (int index = 0; index < this.tabItems.Count; ++index)
    {
      // The tab's index becomes TAB_TYPE, so the tab order must be GAME, AUDIO, INFO.
      this.tabItems[index].userData = (TAB_TYPE) index;
      this.tabItems[index]._OnTabSelected = new Action<object>(this.OnSelectTab);
    }
  }

  public override void OnPrepareShowInterface()
  {
    base.OnPrepareShowInterface();
    this.RefreshGameConfigs();
    this.RefreshAudioConfigs();
  }

  public void OnFPSChanged()
  {
    // Runs only for the toggle of this group being switched on; otherwise IsValid returns early.
    if (!this.IsValid(this.FPSToggle))
      return;
    CONFIG_LMH config_lmh = CONFIG_LMH.HIGH;
    int index = 0;
    // The first toggle that is on decides the level. For example, index 1 on gives MEDIUM and
    // GetFPSByIndex(1), which is stored and also set as Application.targetFrameRate.
    while (index < 3)
    {
      if (this.FPSToggle[index].value)
      {
        config_lmh = (CONFIG_LMH) index;
        break;
      }
      ++index;
    }
    int fpsByIndex = GlobalConfigs.GetFPSByIndex(0);
    switch (config_lmh)
    {
      case CONFIG_LMH.HIGH:
        fpsByIndex = GlobalConfigs.GetFPSByIndex(0);
        break;
      case CONFIG_LMH.MEDIUM:
        fpsByIndex = GlobalConfigs.GetFPSByIndex(1);
        break;
      case CONFIG_LMH.LOW:
        fpsByIndex = GlobalConfigs.GetFPSByIndex(2);
        break;
    }
    GlobalConfigs._FPSLevel = fpsByIndex;
    Application.targetFrameRate = fpsByIndex;
  }

  public void OnQualityChanged()
  {
    if (!this.IsValid(this.qualityToggle))
      return;
    CONFIG_LMH config_lmh = CONFIG_LMH.HIGH;
    int index = 0;
    while (index < 3)
    {
      if (this.qualityToggle[index].value)
      {
        config_lmh = (CONFIG_LMH) index;
        break;
      }
      ++index;
    }
    // MEDIUM looks up qualityOptions[1], the Good level, and applies that index through
    // QualitySettings.
    int qualityIndexByName = 0;
    switch (config_lmh)
    {
      case CONFIG_LMH.HIGH:
        qualityIndexByName = GlobalConfigs.GetQualityIndexByName(this.qualityOptions[0]);
        break;
      case CONFIG_LMH.MEDIUM:
        qualityIndexByName = GlobalConfigs.GetQualityIndexByName(this.qualityOptions[1]);
        break;
      case CONFIG_LMH.LOW:
        qualityIndexByName = GlobalConfigs.GetQualityIndexByName(this.qualityOptions[2]);
        break;
    }
    GlobalConfigs._QualityLevel = qualityIndexByName;
    QualitySettings.SetQualityLevel(qualityIndexByName);
  }

  public void OnVibrateChanged()
  {
    if (!this.IsValid(this.vibrateToggle))
      return;
    CONFIG_ONOFF config_onoff = CONFIG_ONOFF.ON;
    int index = 0;
    while (index < 2)
    {
      if (this.vibrateToggle[index].value)
      {
        config_onoff = (CONFIG_ONOFF) index;
        break;
      }
      ++index;
    }
    // Index 0 means ON, so selecting the first toggle enables vibration.
    GlobalConfigs._Vibrate = config_onoff == CONFIG_ONOFF.ON;
  }

  public void OnUIAdaptChanged()
  {
    if (!this.IsValid(this.UIAdaptToggle))
      return;
    AdaptStrategy adaptStrategy = AdaptStrategy.FillScreen;
    int index = 0;
    while (index < 2)
    {
      if (this.UIAdaptToggle[index].value)
      {
        // The toggle index is cast straight to AdaptStrategy, so toggle order must follow that
        // enum. After the change, the interface manager re-adapts the UI.
        adaptStrategy = (AdaptStrategy) index;
        break;
      }
      ++index;
    }
    GlobalConfigs._AdaptStrategy = adaptStrategy;
    GlobalMonoSingleton<InterfaceManager>._Get.AutoAdapt();
  }

  public void OnAutoFightbackChanged()
  {
    if (!this.IsValid(this.autoFightBackToggle))
      return;
    CONFIG_ONOFF config_onoff = CONFIG_ONOFF.ON;
    int index = 0;
    while (index < 2)
    {
      if (this.autoFightBackToggle[index].value)
      {
        config_onoff = (CONFIG_ONOFF) index;
        break;
      }
      ++index;
    }
    GlobalConfigs._AutoFightBack = config_onoff == CONFIG_ONOFF.ON;
  }

  public void OnBackgroundMusicChanged()
  {
    if (!this.IsValid(this.BGMusicToggle))
      return;
    CONFIG_ONOFF config_onoff = CONFIG_ONOFF.ON;
    int index = 0;
    while (index < 2)
    {
      if (this.BGMusicToggle[index].value)
      {
        config_onoff = (CONFIG_ONOFF) index;
        break;
      }
      ++index;
    }
    GlobalMonoSingleton<AudioManager>._Get._EnableBGM = config_onoff == CONFIG_ONOFF.ON;
  }

  public void OnSoundsChanged()
  {
    if (!this.IsValid(this.soundsToggle))
      return;
    CONFIG_ONOFF config_onoff = CONFIG_ONOFF.ON;
    int index = 0;
    while (index < 2)
    {
      if (this.soundsToggle[index].value)
      {
        config_onoff = (CONFIG_ONOFF) index;
        break;
      }
      ++index;
    }
    GlobalConfigs._SoundsEnabled = config_onoff == CONFIG_ONOFF.ON;
  }

  private void OnSelectTab(object val)
  {
    this.scrollView.ResetPosition();
    TAB_TYPE tabType = (TAB_TYPE) (int) val;
    TAB_TYPE tabType1 = tabType;
    if (tabType1 != SystemConfigInterface.TAB_TYPE.INFO)
      return;
    this.RefreshInfo();
  }

  private bool IsValid(List<UIToggle> toggleList)
  {
    // UIToggle.current is the toggle whose change is being reported. Events from toggles of other
    // groups, and from a toggle being switched off, are rejected.
    if (!toggleList.Contains(UIToggle.current))
      return false;
    return !(null == (UnityEngine.Object) UIToggle.current || !UIToggle.current.value);
  }

  private int GetQualityArrayIndex(string qualityName)
  {
    for (int index = 0; index < this.qualityOptions.Length; ++index)
    {
      // A quality name that is not among the three options asserts and falls back to 0, the HIGH
      // toggle.
      if (this.qualityOptions[index].IsStringEqual(qualityName))
        return index;
    }
    GeneralUtils.Assert(false);
    return 0;
  }

  private void OnLogout()
  {
    PlatformManager._SDK.Logout(param =>
    {
      // Runs once the SDK's logout callback fires; it returns to the title, then asks for the
      // login window to open on the account view.
      this.OnReturnToTitle();
      InterfaceManager.DispatchEvent("Activate.LoginWindow", HashParameters.Build("activateAccountWindow", true));
    });
  }

  private void OnCopyWeibo()
  {
  }

  private void RefreshInfo()
  {
    GameLayerInterface.SetLabelText(this.versionLabel, string.Format(Localization.Localize("UI_CONFIG_VERSION"), GlobalMonoSingleton<AppManager>._Get.GetAppVersion()));
    GameLayerInterface.SetLabelText(this.weiboLabel, string.Format(Localization.Localize("UI_CONFIG_WEIBO"), "xxxxx@163.com"));
  }

  private void RefreshGameConfigs()
  {
    // Stored values are turned back into toggle indexes. For example, vibration off selects
    // vibrateToggle[1], and the current quality level's name is mapped to its position in
    // qualityOptions.
    int fpsIndexByFps = GlobalConfigs.GetFPSIndexByFPS(GlobalConfigs._FPSLevel);
    GeneralUtils.Assert(fpsIndexByFps < this.FPSToggle.Count);
    this.FPSToggle[fpsIndexByFps].value = true;
    int qualityLevel = GlobalConfigs._QualityLevel;
    GeneralUtils.Assert(qualityLevel < QualitySettings.names.Length);
    int arrayIndex = this.GetQualityArrayIndex(QualitySettings.names[qualityLevel]);
    this.qualityToggle[arrayIndex].value = true;
    int index1 = GlobalConfigs._Vibrate ? 0 : 1;
    this.vibrateToggle[index1].value = true;
    int index2 = GlobalConfigs._AutoFightBack ? 0 : 1;
    this.autoFightBackToggle[index2].value = true;
    // The enum value is used directly as the toggle index.
    int adaptStrategy = (int) GlobalConfigs._AdaptStrategy;
    this.UIAdaptToggle[adaptStrategy].value = true;
  }

  private void RefreshAudioConfigs()
  {
    int index1 = GlobalConfigs._BackgroundMusicEnabled ? 0 : 1;
    this.BGMusicToggle[index1].value = true;
    int index2 = GlobalConfigs._SoundsEnabled ? 0 : 1;
    this.soundsToggle[index2].value = true;
  }

  private enum TAB_TYPE
  {
    GAME,
    AUDIO,
    INFO,
  }

  /// <summary>
  /// Order matches the toggle order: HIGH is index 0. MAX is only a count.
  /// </summary>
  private enum CONFIG_LMH
  {
    HIGH,
    MEDIUM,
    LOW,
    MAX,
  }

  /// <summary>
  /// ON is index 0 and OFF is index 1, matching the toggle order and the "? 0 : 1" index mapping
  /// above.
  /// </summary>
  private enum CONFIG_ONOFF
  {
    ON,
    OFF,
    MAX,
  }
}
