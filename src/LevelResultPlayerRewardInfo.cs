/*
 * Shows the detail panel beside a level reward. SetRewardData optionally moves the panel to a
 * given x, initialises the item icon, then fills one description block by loot type. Equipment
 * shows up to two formatted stat lines, and a hero shows attack, defence, life and a localized
 * attack type. Any other loot type leaves both blocks hidden.
 */
using UnityEngine;
using Game.Extension;

public class LevelResultPlayerRewardInfo : MonoExtension
{
	public UILabel attackLabel;
	public UILabel attackTypeLabel;
	public UILabel defendLabel;
	public UILabel HPLabel;
	public UILabel itemDescLabel;

	public GameObject itemDesc;
	public GameObject characterDesc;
	public LevelResultRewardItem item;
	
	/// <summary>
	/// Both description blocks start hidden until a reward is set.
	/// </summary>
	protected override void OnAwake ()
	{
		base.OnAwake ();
		NGUITools.SetActiveSelf(characterDesc, false);
		NGUITools.SetActiveSelf(itemDesc, false);
	}

	/// <summary>
	/// Sets the reward data.
	/// </summary>
	/// <param name='rewardData'>
	/// Reward data.
	/// </param>
	/// <param name='x'>
	/// X.
	/// </param>
	public void SetRewardData(LevelResultRewardData rewardData, float x)
	{
		// Only the x coordinate is replaced; y and z keep their current values.
		Vector3 t = _CachedTransform.localPosition;
		t.x = x;
		_CachedTransform.localPosition = t;
		SetRewardData(rewardData);
	}

	/// <summary>
	/// Sets the reward data.
	/// </summary>
	/// <param name='rewardData'>
	/// Reward data.
	/// </param>
	public void SetRewardData(LevelResultRewardData rewardData)
	{
		NGUITools.SetActiveSelf(_CachedGameObject, true);
		item.Init(rewardData);
		NGUITools.SetActiveSelf(item._CachedGameObject, true);
		UpdateDesc(rewardData);
	}

	/// <summary>
	/// Updates the desc.
	/// </summary>
	/// <param name='rewardData'>
	/// Reward data.
	/// </param>
	private void UpdateDesc(LevelResultRewardData rewardData)
	{
		// Both blocks are hidden first, so only the block matching the current type stays visible
		// when the panel is reused.
		NGUITools.SetActiveSelf(characterDesc, false);
		NGUITools.SetActiveSelf(itemDesc, false);
		switch(rewardData.type)
		{
		case LOOT_TYPE.LT_EQUIPMENT:
			NGUITools.SetActiveSelf(itemDesc, true);
			var equipmentData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetEquipData((uint)rewardData.param1);
			var statusData1 = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetEquipStatusData((uint)equipmentData.statusType1);
			var statusData2 = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetEquipStatusData((uint)equipmentData.statusType2);
			string text = string.Empty;
			// The first stat line, followed by a newline, is added only when extra1 is positive.
			// The second needs both a non-empty format and a positive extra2.
			if(rewardData.extra1 > 0)
			{
				text += string.Format(statusData1.desc, rewardData.extra1);
				text += "\n";
			}
			if(!string.IsNullOrEmpty(statusData2.desc) && rewardData.extra2 > 0)
			{
				text += string.Format(statusData2.desc, rewardData.extra2);
			}
			GameLayerInterface.SetLabelText(itemDescLabel, text);
			break;
		case LOOT_TYPE.LT_HERO:
			NGUITools.SetActiveSelf(characterDesc, true);
			var characterData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetActorData(rewardData.param1);
			GameLayerInterface.SetLabelText(attackLabel, characterData.RoleAttack.ToString());
			GameLayerInterface.SetLabelText(defendLabel, characterData.RoleDefence.ToString());
			GameLayerInterface.SetLabelText(HPLabel, characterData.RoleLife.ToString());
			// The localization key is "UI_ATTTYPE_" plus the string form of the hero's Professinal
			// value.
			GameLayerInterface.SetLabelText(attackTypeLabel, string.Format("{0}", 
	                                                               Localization.Localize(
				                                                    "UI_ATTTYPE_" + 
					                                                characterData.Professinal.ToString())));
			break;
		}
	}
}
