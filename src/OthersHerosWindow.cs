/*
 * Window that shows a player's heroes, either the local user's or another player's, from the
 * character data LobbyInterface provides: a sortable grid of heroes and a detail panel for the
 * selected one. Each sort tab carries its SORT_CHARACTER_TYPE; selecting a tab copies and sorts
 * the heroes, rebuilds the grid and asks it to select the first cell. For the local user, heroes
 * are requested from the server before the tab is selected and more are loaded at the grid's end;
 * for other players only the heroes already in the data are shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Data;
using Game.Context;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// 他人武将窗口
/// </summary>
public class OthersHerosWindow : InterfaceWindow
{
	public UILabel nameLevelLabel;
	public UISlider expSlider;
	public UILabel expLabel;
	public CharacterViewer characterViewer;
	public ImageGrouper starLevelGrouper;
	public UILabel enhanceLevelLabel;
	public UILabel attTypeLabel;
	public UILabel hpLabel;
	public UILabel attLabel;
	public UILabel defLabel;
	public ImageGrouper skillGrouper;
	public UISprite[] skillSprites;
	public UISprite[] equipmentSprites;
	public UISprite lightSprite;

	/// <summary>
	/// 武将选择区。
	/// </summary>
	public UIScrollViewEx scrollView;
	public UIGridEx itemGrid;
	public UITabItem[] tabSortCharacters;
	/// <summary>
	/// The last chosen sort, also used by the loading requests so newly loaded heroes arrive in the
	/// same order.
	/// </summary>
	private SORT_CHARACTER_TYPE sortCharacterType;
	private HeroDataBase selected = null;
	private CharacterData characterData = null;
	/// <summary>
	/// Filled by CopyCharacters and indexed by each cell's index, so its Count must match the grid.
	/// </summary>
	private List<HeroDataBase> characters = new List<HeroDataBase>();

	protected override void BeforeStart()
	{
		base.BeforeStart();

		itemGrid._GridItemPrefab = "GUI/Widget/CharacterGridItem";
		itemGrid._OnFillGridItem = OnFillItemGridItem;
		itemGrid._OnEndOfGridItem = OnEndOfGridItem;

		for(int i = 0; i < tabSortCharacters.Length; ++i)
		{
			// Tab i carries enum value i, so the tab order must follow the enum order.
			tabSortCharacters[i].userData = (SORT_CHARACTER_TYPE)i;
            tabSortCharacters[i]._OnTabSelected = OnSelectSortTab;
		}
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		characterData = (CharacterData)InterfaceManager.RequestVariable<LobbyInterface>(
			"character", null);
		GeneralUtils.Assert(null != characterData);
		// Tab 0 is cleared without firing, so selecting it below builds this player's list.
		tabSortCharacters[0].ForceInit(false);

		// A reference comparison decides whether the shown data is the local user's.
		if(characterData == FriendManager._Get.userData)
		{
			// The tab is selected only inside the callback, so the list is built after the heroes
			// have arrived.
			characterData._MyHeros.RequestHeroInfo((byte)sortCharacterType, (requestedCount) => {
				tabSortCharacters[0].SetSelected(true);
			});
		}
		else
		{
				// Another player's heroes are shown as they are, with no request.
				tabSortCharacters[0].SetSelected(true);
		}
	}

	private void OnSelectSortTab(object val)
	{
		sortCharacterType = (SORT_CHARACTER_TYPE)val;
		UpdateCharacterList(sortCharacterType);
	}

    private void OnFillItemGridItem(UIGridItem item)
    {
        int index = item.index;
        HeroDataBase element = characters[index];

        item.userData = element;
        item._OnSelect = OnSelectCharacter;

        CharacterGridItem characterItem = item.GetComponent<CharacterGridItem>();
        characterItem.showInTeam = true;
        characterItem.SetCharacter(element);
    }

    private void OnEndOfGridItem(int index)
    {
		// Loading more heroes applies only to the local user.
		if(characterData != FriendManager._Get.userData)
		{
			return;
		}

        characterData._MyHeros.RequestHeroInfo((byte)sortCharacterType, (requestedCount) => {
            if (requestedCount > 0)
            {
                // _StoredCount of 20 gives cell 19 to redraw before the grid grows by
                // requestedCount; a count of 0 gives -1, and no cell is redrawn.
                int lastIndex = characterData._MyHeros._StoredCount > 0 ? characterData._MyHeros._StoredCount - 1 : -1;
                CopyCharacters(sortCharacterType);
                if (lastIndex >= 0)
                {
                    itemGrid.RefreshGridItem(lastIndex);
                }
                itemGrid.Extends(requestedCount);
            }
        });
    }

    private void OnSelectCharacter(object val)
    {
        selected = (HeroDataBase)val;
        RefreshCharacterDetails();
    }

    private void CopyCharacters(SORT_CHARACTER_TYPE sortType)
    {
        // The whole list is copied and sorted again each time, so the sort covers newly loaded
        // heroes as well.
        characterData._MyHeros.CopyCharacters(characters);
        SortCharacters(characters, sortType);
    }

    private void UpdateCharacterList(SORT_CHARACTER_TYPE sortType)
    {
        CopyCharacters(sortType);
        itemGrid.Create(scrollView, characters.Count);
        itemGrid.NotifyItemSelected(0);
    }

    private void RefreshCharacterDetails()
    {
        // Reads the character data again and checks it, instead of using the field set in
        // OnShowInterface.
        CharacterData characterData = (CharacterData)InterfaceManager.RequestVariable<LobbyInterface>("character", null);
        GeneralUtils.Assert(null != characterData);

        characterViewer.LoadCharacter(selected._ID, true);

        GameLayerInterface.SetHeroLightSprite(lightSprite, selected._ActorData.RoleQuality);

        GameLayerInterface.SetLabelText(nameLevelLabel, string.Format("LV{0} {1}",
            selected._Level, selected._ActorData.RoleName));

        GameLayerInterface.SetExpLabelText(expLabel, expSlider, selected);

        // The number of lit stars equals the hero's RoleQuality.
        starLevelGrouper.SetEnabledCount(selected._ActorData.RoleQuality);
        // The localization key is "UI_ATTTYPE_" followed by the Professinal value's name.
        GameLayerInterface.SetLabelText(attTypeLabel, string.Format("{0}", Localization.Localize("UI_ATTTYPE_" + selected._ActorData.Professinal.ToString())));
        GameLayerInterface.SetLabelText(enhanceLevelLabel, string.Format("+{0}", selected._StrengthenLevel));

        GameLayerInterface.SetLabelText(hpLabel, string.Format("{0}", selected._HP));
        GameLayerInterface.SetLabelText(attLabel, string.Format("{0}", selected._Attack));
        GameLayerInterface.SetLabelText(defLabel, string.Format("{0}", selected._Defence));

        GameLayerInterface.SetSkillGrouper(skillGrouper, skillSprites, selected._ActorData);
        SetEquipments(characterData, equipmentSprites, selected);
    }
}
