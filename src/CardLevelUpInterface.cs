/*
 * Shows a hero's card level-up page, with current level and stats beside the next-level stats, the
 * card cost and the player's card count, and sends the level-up request. Translate stores the
 * hero. OnShowInterface checks it and calls RefreshHeroInfo, which also caches the CardData that
 * OnLevelUp and ReceiveCardLevelUp read, so those two depend on an earlier refresh. OnLevelUp
 * either sends the player to the shop when cards are short or sends the request with
 * ReceiveCardLevelUp as its success callback. That callback writes the returned card count and
 * experience back into shared user and hero data, redraws the page, and tells other pages to
 * refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Extension;
using Game.Extension.Utils;
using Game.Data;
using Game.Context;
using Game.Context.Item;
using Game.Context.Friend;
using Game.Context.DataCommunication;

public class CardLevelUpInterface : InterfacePage
{
	public CharacterViewer viewer;
	
	public UILabel nameLabel;
	public ImageGrouper gradesGrouper;
	
	public UILabel currentLevelLabel;
	public UILabel currentAttackLabel;
	public UILabel currentHPLabel;
	public UILabel currentDefLabel;
	
	public UILabel nextLevelLabel;
	public UILabel nextAttackLabel;
	public UILabel nextHPLabel;
	public UILabel nextDefLabel;
	
	public UILabel conditionLabel;
	public UILabel currentCardLabel;
	
	public GameObject contentObject;
	
	/// <summary>
	/// Set only by Translate; OnShowInterface closes the page when it is null, before any refresh
	/// runs.
	/// </summary>
	private HeroDataBase hero;
	/// <summary>
	/// Cost row for the hero's quality and level, filled by RefreshHeroInfo; OnLevelUp and
	/// ReceiveCardLevelUp read its type to pick the card currency.
	/// </summary>
	private CardData cardData;
	
	public override void Translate(HashParameters parameters)
	{
		base.Translate(parameters);
		
		hero = parameters.Get<HeroDataBase>("hero");
	}
	
	public override void OnShowInterface()
	{
		base.OnShowInterface();
		
		gradesGrouper._SortByDepth = true;
		
		// Reset on every show so the cost rows never keep an earlier hero's values; they stay "--"
		// on the max-level path, which never calls RefreshHeroInfo.
		GameLayerInterface.SetLabelText(conditionLabel, "--");
		GameLayerInterface.SetLabelText(currentCardLabel, "--");
		
		// Content stays hidden unless the hero is below the cap, so a null or maxed hero never
		// shows stale stats.
		NGUITools.SetActiveSelf(contentObject, false);
		
		if(hero == null)
		{
			InterfaceManager.CloseInterface(this);
		}
		else if(hero._Level == 30)
		{
			// Level 30 is treated as the cap; the box's callback closes the page whichever button
			// was pressed.
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_CARDLVUP_MAXLEVEL"), MESSAGE_BOX_TYPE.OKCANCEL, (result) =>
			{
				InterfaceManager.CloseInterface(this);
				return true;
			});
		}
		else
		{
			NGUITools.SetActiveSelf(contentObject, true);
			RefreshHeroInfo();
		}
	}

	private void OnExit()
	{
		InterfaceManager.CloseInterface(this);
	}
	
	private void RefreshHeroInfo()
	{
		viewer.LoadCharacter(hero._ActorData.RolePID, true);
		gradesGrouper.SetEnabledCount(hero._ActorData.RoleQuality);
		
		GameLayerInterface.SetLabelText(currentLevelLabel, hero._Level.ToString());
		GameLayerInterface.SetLabelText(currentAttackLabel, hero._Attack.ToString());
		GameLayerInterface.SetLabelText(currentHPLabel, hero._HP.ToString());
		GameLayerInterface.SetLabelText(currentDefLabel, hero._Defence.ToString());
		
		// Fetched even at the cap, so cardData is set before OnLevelUp or ReceiveCardLevelUp read
		// it.
		cardData = DataManager._Get.GetCardData(hero._ActorData.RoleQuality, (int)hero._Level);
		if(hero._Level == 30)
		{
			// At the cap the level prefix is coloured red with NGUI colour tags, and every
			// next-level label shows "--".
			GameLayerInterface.SetLabelText(nameLabel, string.Format("[ff0000]LV{0}[-] {1}", hero._Level, hero._ActorData.RoleName));
			GameLayerInterface.SetLabelText(nextLevelLabel, "--");
			GameLayerInterface.SetLabelText(nextAttackLabel, "--");
			GameLayerInterface.SetLabelText(nextHPLabel, "--");
			GameLayerInterface.SetLabelText(nextDefLabel, "--");
		}
		else
		{
			string rechargeName = string.Empty;
			uint money = 0;
			
			// Maps the card type to its display name and the matching card count; an unlisted type
			// leaves an empty name and 0 cards.
			switch(cardData.type)
			{
			case CARD_TYPE.LOW:
				rechargeName = Localization.Localize("UI_CARDLVUP_LOW");
				money = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_JUNIOR_CARD);
				break;
			case CARD_TYPE.NORMAL:
				rechargeName = Localization.Localize("UI_CARDLVUP_NORMAL");
				money = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_MEDIUM_CARD);
				break;
			case CARD_TYPE.HIGH:
				rechargeName = Localization.Localize("UI_CARDLVUP_HIGH");
				money = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_SENIOR_CARD);
				break;
			default:break;
			}
			
			GameLayerInterface.SetLabelText(nameLabel, string.Format("LV{0} {1}", hero._Level, hero._ActorData.RoleName));
			// The localized format takes the card name as {0} and the required count as {1}.
			GameLayerInterface.SetLabelText(conditionLabel, string.Format(Localization.Localize("UI_CARDLVUP_NEED"), rechargeName, cardData.needNum));
			GameLayerInterface.SetLabelText(currentCardLabel, string.Format(Localization.Localize("UI_CARDLVUP_CURRENT"), money));
			
			// Next-level stats use level + 1 with the same strengthen level, e.g. a level 12 hero
			// shows the formula results for level 13.
			uint level = hero._Level + 1;
			
			int hp = Formula.CalculateHP(hero, level, hero._StrengthenLevel);
			int attack = Formula.CalculateAttack(hero, level, hero._StrengthenLevel);
			int defence = Formula.CalculateDefence(hero, level, hero._StrengthenLevel);
			
			GameLayerInterface.SetLabelText(nextLevelLabel, level.ToString());
			GameLayerInterface.SetLabelText(nextAttackLabel, attack.ToString());
			GameLayerInterface.SetLabelText(nextHPLabel, hp.ToString());
			GameLayerInterface.SetLabelText(nextDefLabel, defence.ToString());
		}
	}
	
	private void OnLevelUp()
	{
		// Same cap as OnShowInterface, but here the page stays open after the OK box.
		if(hero._Level == 30)
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_CARDLVUP_MAXLEVEL"), MESSAGE_BOX_TYPE.OK, (result) =>
			{
				return true;
			});
		}
		else
		{
			// Item IDs the shop focuses on when cards are short; an unlisted type leaves the list
			// empty and the currency at the junior default.
			List<uint> itemIDs = new List<uint>();
			MONEY_TYPE money = MONEY_TYPE.MT_JUNIOR_CARD;
			switch(cardData.type)
			{
			case CARD_TYPE.LOW:
				itemIDs.Add(12);
				itemIDs.Add(53);
				itemIDs.Add(54);
				
				break;
			case CARD_TYPE.NORMAL:
				itemIDs.Add(13);
				itemIDs.Add(56);
				itemIDs.Add(57);
				
				money = MONEY_TYPE.MT_MEDIUM_CARD;
				break;
			case CARD_TYPE.HIGH:
				itemIDs.Add(14);
				itemIDs.Add(59);
				itemIDs.Add(60);
				
				money = MONEY_TYPE.MT_SENIOR_CARD;
				break;
			default:break;
			}
			
			uint curMoney = FriendManager._Get.userData.GetMoney(money);
			// Only the card currency is checked, e.g. holding 3 against a needNum of 5 opens the
			// box, while holding 5 sends the request.
			if(curMoney < cardData.needNum)
			{
				InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_CARDLVUP_NOTENOUGH"), MESSAGE_BOX_TYPE.OKCANCEL, (result) =>
				{
					// Only the confirming button opens the shop on the item category, focused on
					// itemIDs and carrying the hero as context.
					if(result)
					{
						InterfaceManager.ToggleInterface<ShopInterface>(true);
						InterfaceManager.DispatchEvent("Activate.Shop", HashParameters.Build(
							"category", SHOP_ITEM_CATEGORY.ITEM, 
							"focusOnList", itemIDs, 
							"userContext", this.hero)
						);
					}
					return true;
				});
			}
			else
			{
				DataCommunicationManager._Get.SendCardLevelUp(HashParameters.Build(
					"heroUniqueID", hero._UniqueID,
					"onSuccess", (System.Action<Hashtable>)ReceiveCardLevelUp
				));
			}
		}
	}
	
	private void ReceiveCardLevelUp(Hashtable message)
	{
		// A reply without a "data" table is ignored, with no sound, effect or state change.
		Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
		if(data == null)
			return;
		
		AudioClip buildSfx = UnityUtils.Load<AudioClip>("Audio/SFX/LevelUp");
		GlobalMonoSingleton<AudioManager>._Get.PlaySfx(0, buildSfx);
		viewer.AttachEffect("CommonFx", "ShengJi");
		
		UserData userData = FriendManager._Get.userData;
		MONEY_TYPE money = MONEY_TYPE.MT_JUNIOR_CARD;
		// Same type-to-currency mapping as OnLevelUp; LOW and any unlisted type keep the junior
		// currency.
		switch(cardData.type)
		{
		case CARD_TYPE.NORMAL:
			money = MONEY_TYPE.MT_MEDIUM_CARD;
			break;
		case CARD_TYPE.HIGH:
			money = MONEY_TYPE.MT_SENIOR_CARD;
			break;
		default:break;
		}
		// Missing keys fall back to the current values, so an absent field leaves that value
		// unchanged when it is written back below.
		uint curMoney = HashParameters.Get<uint>(data, "LevelCard", userData.GetMoney(money));
		uint curExp = HashParameters.Get<uint>(data, "HeroCurExp", hero._Exp);
		
		uint heroUID = HashParameters.Get<uint>(data, "HeroUID", (uint)0);
		// The reply must be for the hero shown here; a missing HeroUID reads as 0.
		GeneralUtils.Assert(heroUID == hero._UniqueID);
		
		// Shared data is written before RefreshHeroInfo, so the redraw and the two dispatched
		// events see the new values.
		FriendManager._Get.userData.SetMoney(money, curMoney);
		hero._Exp = curExp;
		
		RefreshHeroInfo();
		
		InterfaceManager.DispatchEvent("Refresh.Equipped");
		InterfaceManager.DispatchEvent("Refresh.CharacterProperties");
	}
}
