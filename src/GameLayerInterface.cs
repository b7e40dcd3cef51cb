using System;
using System.Collections.Generic;
using UnityEngine;

using Game.Context;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// The game's own layer over Interface: the helpers every screen uses to fill its widgets, and
/// the navigation handlers that buttons and events reach by name.
/// </summary>
public class GameLayerInterface : Interface
{
	/// <summary>
	/// Heroes reach their top level at 30; the exp bar is shown full there.
	/// </summary>
	private const int maxHeroLevel = 30;

	/// <summary>
	/// Every shown page gets a command event, so it is carried out once per frame.
	/// </summary>
	private static int commandFrame = -1;

	#region Widget helpers
	public static void SetLabelText(UILabel label, string text)
	{
		if (null != label)
		{
			label.text = text;
		}
	}

	public static void SetLevelLabelText(UILabel label, uint level)
	{
		SetLabelText(label, string.Format("LV{0}", level));
	}

	/// <summary>
	/// An enhance level of 0 is left blank unless showZero is set.
	/// </summary>
	public static void SetEnhanceLevelLabelText(UILabel label, uint level, bool showZero = true)
	{
		SetLabelText(label, (level > 0 || showZero) ? string.Format("+{0}", level) : string.Empty);
	}

	/// <summary>
	/// Exp within the current level, as LevelResultCharacterSlot shows it; the top level shows a
	/// full bar.
	/// </summary>
	public static void SetExpLabelText(UILabel label, UISlider slider, HeroDataBase hero)
	{
		float progress = 1;

		if (hero._Level < maxHeroLevel)
		{
			string expID = hero._ActorData.RoleExpID;
			int before = hero._Level > 1 ? TSingleton<DataManager>._Get.GetMaxExpByLevel(expID, (int)hero._Level - 1) : 0;
			int max = TSingleton<DataManager>._Get.GetMaxExpByLevel(expID, (int)hero._Level);
			progress = max > before ? Mathf.Clamp01((float)((int)hero._Exp - before) / (float)(max - before)) : 0;
		}

		if (null != slider)
		{
			slider.value = progress;
		}
		SetLabelText(label, string.Format("{0}%", Mathf.FloorToInt(progress * 100)));
	}

	/// <summary>
	/// Clear time in minutes and seconds; ushort.MaxValue means never cleared.
	/// </summary>
	public static void SetDungeonTimeLabel(UILabel label, ushort seconds)
	{
		if (seconds == ushort.MaxValue)
		{
			SetLabelText(label, "--");
			return;
		}

		TimeSpan t = TimeSpan.FromSeconds(seconds);
		SetLabelText(label, string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds));
	}

	public static void SetMoney(UILabel label, uint money)
	{
		SetLabelText(label, money.ToString());
	}

	public static void SetFriendpoint(UILabel label, uint friendpoint)
	{
		SetLabelText(label, string.Format("{0}/{1}", friendpoint, Constant._Max_FriendPoint));
	}

	/// <summary>
	/// How long ago a friend last logged in, against the client clock.
	/// </summary>
	public static void SetLastLoginTimeLabel(UILabel label, uint lastLoginTime)
	{
		uint now = GlobalMonoSingleton<FriendManager>._Get.userData._ClientTime;
		TimeSpan span = TimeSpan.FromSeconds(now > lastLoginTime ? now - lastLoginTime : 0);

		if (span.Days > 0)
			SetLabelText(label, string.Format(Localization.Localize("UI_FRIEND_LOGIN_DAYS"), span.Days));
		else if (span.Hours > 0)
			SetLabelText(label, string.Format(Localization.Localize("UI_FRIEND_LOGIN_HOURS"), span.Hours));
		else
			SetLabelText(label, string.Format(Localization.Localize("UI_FRIEND_LOGIN_MINUTES"), span.Minutes));
	}

	/// <summary>
	/// The frame behind a hero icon, one per star level.
	/// </summary>
	public static void SetHeroQualitySprite(UISprite sprite, int quality)
	{
		ChangeSprite(sprite, "CommonAtlas", string.Format("pinzhikuang{0}", quality));
	}

	/// <summary>
	/// The light behind a hero's portrait, one per star level.
	/// </summary>
	public static void SetHeroLightSprite(UISprite sprite, int quality)
	{
		ChangeSprite(sprite, string.Format("pinzhiguang{0}", quality));
	}

	public static void SetThemeSprite(UISprite sprite, int theme)
	{
		ChangeSprite(sprite, string.Format("zhangjie{0}", theme));
	}

	/// <summary>
	/// The profession icons, as PVPInfoSlot names them.
	/// </summary>
	public static void SetActorProfessionalSprite(UISprite sprite, PROFESSIONAL professional, bool pixelPerfect = false)
	{
		switch (professional)
		{
			case PROFESSIONAL.ATTACK:		ChangeSprite(sprite, "gongjixing"); break;
			case PROFESSIONAL.DEFENCE:		ChangeSprite(sprite, "fangyuxing"); break;
			case PROFESSIONAL.TREATMENT:	ChangeSprite(sprite, "fuzhuxing"); break;
			case PROFESSIONAL.COMPLEX:		ChangeSprite(sprite, "zonghexing"); break;
		}

		if (pixelPerfect)
		{
			sprite.MakePixelPerfect();
		}
	}

	/// <summary>
	/// The currency icons, as BlackMarketGoods and MailGridItem name them; currencies without an
	/// icon keep the sprite they had.
	/// </summary>
	public static void SetMoneySprite(UISprite sprite, SHOP_MONEY_TYPE moneyType)
	{
		switch (moneyType)
		{
			case SHOP_MONEY_TYPE.RAIDSKEY:		ChangeSprite(sprite, "CommonAtlas", "yaoshi1"); break;
			case SHOP_MONEY_TYPE.COIN:			ChangeSprite(sprite, "CommonAtlas", "jinbi2"); break;
			case SHOP_MONEY_TYPE.DIAMOND:		ChangeSprite(sprite, "CommonAtlas", "zuanshi1"); break;
			case SHOP_MONEY_TYPE.FRIENDPOINT:	ChangeSprite(sprite, "CommonAtlas", "xinxing"); break;
			case SHOP_MONEY_TYPE.HONOR:			ChangeSprite(sprite, "CommonAtlas", "rongyu2"); break;
			case SHOP_MONEY_TYPE.LVCARD1:		ChangeSprite(sprite, "ShopAtlas", "shengjika1"); break;
			case SHOP_MONEY_TYPE.LVCARD2:		ChangeSprite(sprite, "ShopAtlas", "shengjika2"); break;
			case SHOP_MONEY_TYPE.LVCARD3:		ChangeSprite(sprite, "ShopAtlas", "shengjika3"); break;
		}
	}

	/// <summary>
	/// Shows one sprite per hero the bonus asks for (condition2); an empty bonus shows none.
	/// </summary>
	public static void SetBonusSprites(UISprite[] sprites, ref FormationBonusData bonus)
	{
		for (int i = 0; i < sprites.Length; ++i)
		{
			NGUITools.SetActiveSelf(sprites[i].cachedGameObject, i < bonus.condition2);
		}
	}

	/// <summary>
	/// The skills shown for an actor leave out its normal attack, as CharacterHead lists them.
	/// </summary>
	public static void SetSkillGrouper(ImageGrouper grouper, UISprite[] sprites, ActorData actor)
	{
		List<uint> skillIDs = new List<uint>();

		if (null != actor.skills)
		{
			for (int i = 0; i < actor.skills.Count; ++i)
			{
				if (actor.skills[i] != actor.normalSkill)
				{
					skillIDs.Add(actor.skills[i]);
				}
			}
		}

		SetSkillGrouper(grouper, sprites, skillIDs);
	}

	public static void SetSkillGrouper(ImageGrouper grouper, UISprite[] sprites, List<uint> skillIDs)
	{
		int count = Mathf.Min(skillIDs.Count, sprites.Length);
		grouper.SetEnabledCount(count);

		for (int i = 0; i < count; ++i)
		{
			SkillData skill = TSingleton<DataManager>._Get.GetSkillData(skillIDs[i]);
			ChangeSprite(sprites[i], skill.uiAtlasName, skill.uiSpriteName);
		}
	}

	/// <summary>
	/// Tips for an equipment from the table: its name, and the range of each fixed property.
	/// </summary>
	public static void SetEquipmentTips(TipsSource tips, ref EquipData equipData)
	{
		if (null == tips)
		{
			return;
		}

		tips._TipsTitle = equipData.name;
		tips._Tips = GetStatusText(equipData.statusType1, -1, string.Empty);
		tips._Tips = GetStatusText(equipData.statusType2, -1, tips._Tips);
	}

	/// <summary>
	/// Tips for an owned equipment: its name, and the values it rolled.
	/// </summary>
	public static void SetEquipmentTips(CharacterData owner, HeroDataBase hero, TipsSource tips, EquipmentDataBase equipment)
	{
		if (null == tips || null == equipment)
		{
			return;
		}

		EquipData equipData = equipment._Data;
		tips._TipsTitle = equipData.name;
		tips._Tips = GetStatusText(equipData.statusType1, equipment._Properties[0], string.Empty);
		tips._Tips = GetStatusText(equipData.statusType2, equipment._Properties[1], tips._Tips);
	}

	/// <summary>
	/// Appends one property line; a value of -1 shows the table's range instead of a value.
	/// </summary>
	private static string GetStatusText(int statusType, int value, string text)
	{
		EquipStatusData status = TSingleton<DataManager>._Get.GetEquipStatusData((uint)statusType);

		if (string.IsNullOrEmpty(status.desc) || value == 0)
		{
			return text;
		}

		string line = string.Format(status.desc, value < 0 ? string.Format("{0}~{1}", status.minValue, status.maxValue) : value.ToString());
		return string.IsNullOrEmpty(text) ? line : text + "\n" + line;
	}
	#endregion

	#region Heroes and equipments
	/// <summary>
	/// A character grid item made from the shared prefab and placed on the pivot, outside a grid:
	/// without the grid row and scroll parts, a tap reaches only the item's own handler.
	/// </summary>
	protected CharacterGridItem CreateCharacterGridItem(Transform pivot)
	{
		CharacterGridItem item = UnityUtils.LoadGenerate<CharacterGridItem>("GUI/Widget/CharacterGridItem");
		DestroyImmediate(item.GetComponent<UIGridItem>());
		DestroyImmediate(item.GetComponent<UIDragScrollView>());
		item.transform.parent = pivot;
		UnityUtils.NormalizeLocalNode(item.transform);
		return item;
	}

	/// <summary>
	/// Highest first by level or by star level, the other key and the id breaking ties; null
	/// entries go last.
	/// </summary>
	public static void SortCharacters(List<HeroDataBase> characters, SORT_CHARACTER_TYPE sortType)
	{
		characters.Sort((a, b) =>
		{
			if (a == b) return 0;
			if (null == a) return 1;
			if (null == b) return -1;

			int level = b._Level.CompareTo(a._Level);
			int star = b._ActorData.RoleQuality.CompareTo(a._ActorData.RoleQuality);
			int result = (sortType == SORT_CHARACTER_TYPE.SORTBY_STARLEVEL) ? (star != 0 ? star : level) : (level != 0 ? level : star);

			if (result == 0) result = b._StrengthenLevel.CompareTo(a._StrengthenLevel);
			if (result == 0) result = a._ID.CompareTo(b._ID);
			if (result == 0) result = a._UniqueID.CompareTo(b._UniqueID);
			return result;
		});
	}

	/// <summary>
	/// Copies the heroes of at least minLevel that no team holds into result.
	/// </summary>
	public static void CopyCharacters(List<HeroDataBase> source, List<HeroDataBase> result, int minLevel)
	{
		result.Clear();

		for (int i = 0; i < source.Count; ++i)
		{
			if (null != source[i] && source[i]._Level >= minLevel && !source[i]._Owner._MyTeams.InTeam(source[i]._UniqueID))
			{
				result.Add(source[i]);
			}
		}
	}

	/// <summary>
	/// The compose materials for target: the heroes of at least minLevel but target.
	/// </summary>
	public static void CopyCharacters(HeroDataBase target, List<HeroDataBase> source, List<HeroDataBase> result, int minLevel)
	{
		CopyCharacters(source, result, minLevel);
		result.Remove(target);
	}

	/// <summary>
	/// Copies the equipments that lie in the bag, i.e. that no hero wears.
	/// </summary>
	public static void CopyEquipments(List<EquipmentDataBase> source, List<EquipmentDataBase> result)
	{
		result.Clear();

		for (int i = 0; i < source.Count; ++i)
		{
			EquipmentDataBase equipment = source[i];

			if (null == equipment._Owner || !equipment._Owner._MyEquipments.IsInventoryEquipped(equipment._UniqueID))
			{
				result.Add(equipment);
			}
		}
	}

	/// <summary>
	/// Shows what the hero wears, one sprite per slot in slot order; an empty slot hides its
	/// sprite.
	/// </summary>
	public static void SetEquipments(CharacterData owner, UISprite[] sprites, HeroDataBase hero)
	{
		for (int i = 0; i < sprites.Length; ++i)
		{
			EquipmentDataBase equipment = (null != hero && i < hero._Equipments.Length) ? owner._MyEquipments.GetEquipment(hero._Equipments[i]) : null;
			NGUITools.SetActiveSelf(sprites[i].cachedGameObject, null != equipment);

			if (null != equipment)
			{
				EquipData equipData = equipment._Data;
				ChangeSprite(sprites[i], equipData.atlasName, equipData.spriteName);
				SetEquipmentTips(owner, hero, sprites[i].GetComponent<TipsSource>(), equipment);
			}
		}
	}

	/// <summary>
	/// The enhance chance in percent for a material of this star level; succRates holds one
	/// chance (0..1) per star level, star 1 first.
	/// </summary>
	public static int GetEnhanceRate(int quality, ref EnhanceData enhanceData)
	{
		if (null == enhanceData.succRates || quality < 1 || quality > enhanceData.succRates.Count)
		{
			return 0;
		}

		return Mathf.RoundToInt(enhanceData.succRates[quality - 1] * 100);
	}

	/// <summary>
	/// The chance the lucky point adds, in percent of a full lucky bar (_Max_EnhancePoint).
	/// </summary>
	public static int GetEnhanceAddonRate(uint luckyPoint)
	{
		uint point = Math.Min(luckyPoint, (uint)Constant._Max_EnhancePoint);
		return (int)(point * 100 / (uint)Constant._Max_EnhancePoint);
	}

	/// <summary>
	/// True when the hero can't be composed: it isn't composable, or already at the top star
	/// level, or not yet at its top level and enhance level.
	/// </summary>
	public static bool IsComposeIncondition(HeroDataBase hero)
	{
		return !hero._ActorData.canCompose
			|| hero._ActorData.RoleQuality >= Constant._Constraint_Synthesis_Quality
			|| hero._Level < maxHeroLevel
			|| hero._StrengthenLevel < Constant._Max_EnhanceLevel;
	}
	#endregion

	#region Navigation
	/// <summary>
	/// The game modes that clearing a dungeon opens, with the dungeon (theme, index) that opens
	/// each, as PVPSelectionInterface checks them.
	/// </summary>
	private static readonly int[,] gameModeUnlocks = { { 1, 4 }, { 1, 7 }, { 1, 9 }, { 2, 14 } };

	/// <summary>
	/// Shows the function-unlock page for a game mode that the latest clear opened, then calls
	/// onComplete (at once when none opened).
	/// </summary>
	protected void CheckGameModeUnlock(Action onComplete)
	{
		for (int i = 0; i < gameModeUnlocks.GetLength(0); ++i)
		{
			if (CoreContext._Get.IsDungeonFirstUnlocked(gameModeUnlocks[i, 0], gameModeUnlocks[i, 1]))
			{
				InterfaceManager.ShowInterface<FunctionUnlockInterface>(true);
				InterfaceManager.DispatchEvent("Activate.Content", HashParameters.Build(
					"title", Localization.Localize("UI_FUNCTIONUNLOCK_TITLE"),
					"content", Localization.Localize("UI_FUNCTIONUNLOCK_CONTENT" + (i + 1)),
					"atlas", "CommonAtlas",
					"onComplete", onComplete));
				return;
			}
		}

		GeneralUtils.Invoke(onComplete);
	}

	/// <summary>
	/// Fades the screen out, then calls onComplete.
	/// </summary>
	protected void FadeOutFromScene(Action onComplete)
	{
		GlobalMonoSingleton<ScreenEffectController>._Get.AddEffect(HashParameters.Build(
			"effect", "ScreenFade",
			"fade", TextureFadeInOutScreenEffect.FadeType.FadeOut,
			"time", 0.5f,
			"onEffectEnd", new Action<object>((obj) => GeneralUtils.Invoke(onComplete))));
	}

	public void OnReturnToLobby()
	{
		InterfaceManager.ToggleInterface<LobbyInterface>();
	}

	/// <summary>
	/// Leaves a battle scene for the lobby.
	/// </summary>
	public void OnReturnToLobbyFromOtherScenes()
	{
		CoreContext._Get.ExitLevel(HashParameters.Build("state", "LOBBY"));
	}

	/// <summary>
	/// Back to the title (the LAUNCH state), as a lost connection does.
	/// </summary>
	public void OnReturnToTitle()
	{
		CoreContext._Get.ExitLevel(HashParameters.Build("state", "LAUNCH"));
	}

	protected void OnShop()
	{
		InterfaceManager.ToggleInterface<ShopInterface>(true);
	}

	protected void OnEmbattle()
	{
		InterfaceManager.ToggleInterface<EmbattleInterface>(true);
	}

	protected void OnPVP()
	{
		InterfaceManager.ToggleInterface<PVPSelectionInterface>(true);
	}

	protected void OnMail()
	{
		InterfaceManager.ToggleInterface<MailInterface>(true);
	}

	protected void OnSystemConfig()
	{
		InterfaceManager.ToggleInterface<SystemConfigInterface>(true);
	}

	/// <summary>
	/// "Command.ReturnToTitle": the server asks for a new login.
	/// </summary>
	protected void OnFailedToTitle(HashParameters parameters)
	{
		if (commandFrame == Time.frameCount)
		{
			return;
		}

		commandFrame = Time.frameCount;
		OnReturnToTitle();
	}

	/// <summary>
	/// "Command.ReturnToLobby": the server left the battle state.
	/// </summary>
	protected void OnFailedToLobby(HashParameters parameters)
	{
		if (commandFrame == Time.frameCount)
		{
			return;
		}

		commandFrame = Time.frameCount;
		OnReturnToLobbyFromOtherScenes();
	}
	#endregion

	#region Tips
	/// <summary>
	/// A click on an enabled TipsSource shows its tip through the page that holds it; the
	/// innermost interface around the source takes it, so it shows once.
	/// </summary>
	public override bool HandleNotifyEvent(GameObject go, string funcName, object obj)
	{
		TipsSource tips = ("OnClick" == funcName && null != go) ? go.GetComponent<TipsSource>() : null;
		if (null != tips && tips.enabled && this == NGUITools.FindInParents<Interface>(go))
		{
			NGUITools.FindInParents<InterfacePage>(go).ShowTips(tips, go.transform);
		}
		return base.HandleNotifyEvent(go, funcName, obj);
	}
	#endregion
}
