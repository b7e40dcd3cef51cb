/*
 * Bless activity page whose rank and achievement handlers show the InterfaceWindow held in the
 * matching field.
 */
using UnityEngine;
using Game.Context;
using Game.Data;
using Game.Extension.Utils;

/// <summary>
/// 祈福活动界面
/// </summary>
public class ActivityBlessInterface : InterfacePage
{
	public UILabel blessCost1Label;
	public UILabel blessCost2Label;
	public UILabel alreadyBlessedCountLabel;
	public UILabel neededBlessCountLabel;
	public UILabel countDownLabel;

	/// <summary>
	/// Shown with Show(true) by OnRank and OnAchievement, so both must be assigned for those
	/// handlers to work.
	/// </summary>
	public InterfaceWindow rankWindow;
	public InterfaceWindow achievementWindow;

    private void OnBlessOnce()
    {
    }

    private void OnBlessAHundred()
    {
    }

    private void OnDesc()
    {
    }

    private void OnAchievement()
    {
		achievementWindow.Show(true);
    }

    private void OnRank()
    {
		rankWindow.Show(true);
    }
}
