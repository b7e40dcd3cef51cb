/*
 * Drives the hero enhancement screen. The hero chosen in EmbattleInterface is the target, and the
 * player picks another of their heroes from a sortable grid as the material. Picking a material
 * shows the success chance and enables the enhance button. OnEnhance checks silver and switches
 * from the main panel to the house view with both models, and OnSubmitEnhance plays a merge effect
 * before sending the request. ReceiveEnhanceSuccessfully applies the server's answer to the hero
 * data and fills the result panel, while the tutorial hooks point at the same steps and then
 * trigger them during the ENHANCE tutorial.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Game.Data;
using Game.Context;
using Game.Context.Item;
using Game.Context.Friend;
using Game.Context.DataCommunication;
using Game.Extension;
using Game.Extension.Utils;
using Game.Extension.Time;

public class EnhanceWindow : InterfaceWindow, IGuideObject
{
	public UIGridEx itemGrid;
	public UIScrollViewEx scrollView;

	public UILabel enhanceProbLabel;
	public UILabel enhancePointAddonLabel;
	public UILabel enhancePointLabel;

	public UILabel enhanceActorLabel;
	public UILabel enhanceSourceLabel;
	public UILabel enhanceSourceNameLabel;
	public UILabel enhanceActorNameLabel;

	public GameObject enhanceMain;
	public GameObject enhanceHouse;
	public UILabel enhanceHouseCostLabel;
	public GameObject enhanceButton;
	public BoxCollider submitEnhanceCollider;
	public BoxCollider cancelEnhanceCollider;
	public GameObject enhanceEffect;

	public GameObject enhanceResult;
	public UILabel enhanceResultLabel;
	public UILabel currentEnhancePoint;

	public UILabel prevNameLabel;
	public UILabel currentNameLabel;
	public UILabel prevEnhanceLevelLabel;
	public UILabel currentEnhanceLevelLabel;

	public UILabel[] prevAttributesLabel;
	public UILabel[] currentAttributesLabel;

	public GameObject enhanceResultSuccessObject;
	public GameObject enhanceResultFailedObject;
	public GameObject resultDetails;
	public GameObject resultFailedDetails;

	public CharacterViewer enhanceResultViewer;

	public UITabItem[] tabItems;

	public Transform enhanceTargetPivot;
	public Transform enhanceSourcePivot;
	public GameObject enhanceSourceAddObject;

	public MultipleCharacterViewer enhanceViewer;

	/// <summary>
	/// Grid items created at the target and source pivots in BeforeStart; the source item stays
	/// hidden until a material is picked.
	/// </summary>
	CharacterGridItem enhanceTarget;
	CharacterGridItem enhanceSource;

	/// <summary>
	/// The target is read again on every show, and the source is set by OnSelectSource;
	/// OnSubmitEnhance sends the unique IDs of both.
	/// </summary>
	HeroDataBase enhanceTargetActor;
	HeroDataBase enhanceSourceActor;
	/// <summary>
	/// Enhance row of the target, loaded on show; its costId selects the price list, and it is
	/// passed to GetEnhanceRate when a material is picked.
	/// </summary>
	EnhanceData targetEnhanceData;
	SORT_CHARACTER_TYPE sortCharacterType;
	/// <summary>
	/// Backs the grid: OnFillGridItem indexes it by grid item index, so the grid count must always
	/// come from this list.
	/// </summary>
	List<HeroDataBase> enhanceSourceCharacters;

	public override void OnShowInterface()
	{
		base.OnShowInterface();

        // Resets the source side on every show, so a material picked earlier is not shown, and the
        // enhance button stays off until OnSelectSource runs again.
        enhanceSourceNameLabel.text = string.Empty;
        NGUITools.SetActiveSelf(enhanceSourceAddObject, true);

		NGUITools.SetActive(enhanceButton, false);
		NGUITools.SetActive(enhanceSource._CachedGameObject, false);
		NGUITools.SetActive(enhanceMain, true);
		NGUITools.SetActive(enhanceHouse, false);
		NGUITools.SetActive(enhanceEffect, false);
		NGUITools.SetActive(enhanceResult, false);

		// Must be set before UpdateCharacters, which removes this actor from the material list.
		enhanceTargetActor = (HeroDataBase)(InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor"));
		enhanceTarget.SetCharacter(enhanceTargetActor);

		enhanceActorLabel.text = enhanceTargetActor._ActorData.RoleName;
        enhanceActorNameLabel.text = string.Format(Localization.Localize("UI_ENHANCE_ACTOR_NAME"), enhanceTargetActor._ActorData.RoleName);

		UpdateCharacters( sortCharacterType );

		ActorData actorData = enhanceTargetActor._ActorData;
		targetEnhanceData = DataManager._Get.GetEnhanceData( actorData.RoleEnhanceID );

		// The cost is the price list entry at the target's current strengthen level, e.g. level 2
		// reads prizeList[2]; OnEnhance checks silver against the same entry.
		EnhancePrizeData enhancePriceData = DataManager._Get.GetEnhancePriceData( targetEnhanceData.costId );
		enhanceHouseCostLabel.text = enhancePriceData.prizeList[(int)enhanceTargetActor._StrengthenLevel].ToString();

		// Runs before the labels below read _LuckyPoint.
		enhanceTargetActor.ValidateLuckyPoint( );

		// No chance is shown until a material is picked.
		enhanceProbLabel.text = "--";
		enhancePointAddonLabel.text = string.Format( "(+{0}%)", GetEnhanceAddonRate( enhanceTargetActor._LuckyPoint ) );
		enhancePointLabel.text = string.Format("{0}", enhanceTargetActor._LuckyPoint);

		CheckGuide( );
	}

	public override void OnHideInterface()
	{
		base.OnHideInterface();

		// The guide is touched only if it is already loaded; this detaches the window that
		// CheckGuide passed to it.
		if( InterfaceManager.IsInterfaceLoaded<GuideInterface>() )
		{
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.RemoveGuideListener( this );
		}
	}

	protected override void BeforeStart()
	{
		base.BeforeStart();

		// Slot 0 holds the target model on the left and slot 1 the material on the right, matching
		// the indices OnEnhance passes to LoadCharacter.
		List<Vector3> hideModelOffset = new List<Vector3>();
		hideModelOffset.Add( new Vector3(-1.85f, -0.83f, 4.0f) );
		hideModelOffset.Add( new Vector3(1.56f, -0.83f, 4.0f) );
		enhanceViewer.modelOffset = hideModelOffset.ToArray();

		CharacterViewData viewLeftData = new CharacterViewData();
		viewLeftData.rotateY = 180;
		CharacterViewData viewRightData = new CharacterViewData();
		viewRightData.rotateY = 180;
		enhanceViewer.viewData = new CharacterViewData[]{ viewLeftData, viewRightData };

		enhanceSourceCharacters = new List<HeroDataBase>();
		sortCharacterType = SORT_CHARACTER_TYPE.SORTBY_LEVEL;
        
		itemGrid._GridItemPrefab = "GUI/Widget/CharacterGridItem";
		itemGrid._OnFillGridItem = OnFillGridItem;

		enhanceTarget = CreateCharacterGridItem(enhanceTargetPivot);
		enhanceSource = CreateCharacterGridItem(enhanceSourcePivot);
		NGUITools.SetActive(enhanceSource._CachedGameObject, false);

		// Tab i is tagged with the sort type whose value is i, so the tab order must match the
		// enum order.
		for( int i = 0; i < tabItems.Length; i++)
		{
			tabItems[i].userData = (SORT_CHARACTER_TYPE)i;
			tabItems[i]._OnTabSelected = OnSelectSortTab;
		}
	}

	void OnSelectSortTab(object val)
	{
		// userData holds the enum boxed in BeforeStart; it is unboxed as int and cast back.
		sortCharacterType = (SORT_CHARACTER_TYPE)((int)val);
		UpdateCharacters( sortCharacterType );
	}

	void UpdateCharacters(SORT_CHARACTER_TYPE sortType, bool reCreate = true)
	{
		// The list is rebuilt from the player's current heroes on each call, so a material used up
		// by an enhancement drops out at the next refresh.
		List<HeroDataBase> heros = new List<HeroDataBase>();
		FriendManager._Get.GetMyCharacters(heros);
		CopyCharacters(heros, enhanceSourceCharacters, 1);
		// Keeps the target from being offered as its own material.
		enhanceSourceCharacters.Remove(enhanceTargetActor);
		SortCharacters(enhanceSourceCharacters, sortType);
		// When reCreate is true the grid is built again through the scroll view; otherwise the
		// existing items are refreshed with the new count.
		if(reCreate)
		{
			itemGrid.Create( scrollView, enhanceSourceCharacters.Count);
		}
		else
		{
			itemGrid.RefreshGridItems( enhanceSourceCharacters.Count);
		}
	}

	void OnFillGridItem(UIGridItem item)
	{
		int index = item.index;
		HeroDataBase character = enhanceSourceCharacters[index];
		// The hero is stored on the item so that OnSelectSource receives it as its argument.
		item.userData = character;
		item._OnSelect = OnSelectSource;
		
		CharacterGridItem characterItem = item.GetComponent<CharacterGridItem>();
		characterItem.SetCharacter(character);
	}

	void OnSelectSource(object val)
	{
		enhanceSourceActor = (HeroDataBase)val;
		NGUITools.SetActiveSelf(enhanceSourceAddObject, false);

		ActorData actorData = enhanceSourceActor._ActorData;
		enhanceSource.SetCharacter(enhanceSourceActor);

		enhanceSourceLabel.text = enhanceSourceActor._ActorData.RoleName;
        enhanceSourceNameLabel.text = string.Format(Localization.Localize("UI_ENHANCE_ACTOR_NAME"), enhanceSourceActor._ActorData.RoleName);
		// The chance depends on the material's quality and on the target's enhance data.
		enhanceProbLabel.text = string.Format("{0}%", GetEnhanceRate( actorData.RoleQuality, ref targetEnhanceData) );

		// The button is enabled only here, so OnEnhance always has a material to read.
		NGUITools.SetActive(enhanceButton, true);
	}
	
	void OnEnhance()
	{
		uint silver = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_SLIVER);

		EnhancePrizeData enhancePriceData = DataManager._Get.GetEnhancePriceData( targetEnhanceData.costId );
		uint needSilver = enhancePriceData.prizeList[(int)enhanceTargetActor._StrengthenLevel];
		// If the player has less silver than the listed cost, a message box is shown and the view
		// does not change.
		if( silver < needSilver )
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_ENHANCE_SILVER_NOT_ENOUGH"), MESSAGE_BOX_TYPE.OK, null);
			return;
		}

		// Only switches to the house view and loads both models; no request is sent until
		// OnSubmitEnhance.
		NGUITools.SetActive(enhanceMain, false);
		NGUITools.SetActive(enhanceHouse, true);
		enhanceViewer.LoadCharacter(enhanceTargetActor._ActorData.RolePID, 0);
		enhanceViewer.LoadCharacter(enhanceSourceActor._ActorData.RolePID, 1);
	}
	
	void OnCancelEnhance()
	{
		NGUITools.SetActive(enhanceMain, true);
		NGUITools.SetActive(enhanceHouse, false);
	}
	
	void OnSubmitEnhance()
	{
        // Both buttons stay disabled through the animation and the request, so the player can
        // neither submit twice nor cancel midway; the failure callback or
        // ReceiveEnhanceSuccessfully turns them back on.
        submitEnhanceCollider.enabled = false;
        cancelEnhanceCollider.enabled = false;

        GameObject effect = enhanceViewer.AddEffect("UIFx", "hecheng_1");
        GeneralUtils.Assert(null != effect);
        TweenPath tween = effect.AddComponent<TweenPath>();
        tween._LastTime = 1.5f;
        // The first effect travels from the material model in slot 1 to the target in slot 0, half
        // a unit below each avatar, with _LastTime set to 1.5.
        tween.AddPath(enhanceViewer.GetViewData(1).avatar._CachedTransform.position + Vector3.down * 0.5f);
        tween.AddPath(enhanceViewer.GetViewData(0).avatar._CachedTransform.position + Vector3.down * 0.5f);

        enhanceViewer.ShowCharacter(1, false);
        // When the path ends, the first effect is replaced by a second one above the target, and a
        // time event sends the request 0.8 later.
        tween._TweenPathFinished = delegate() {
            UnityUtils.Destroy(effect);
            effect = enhanceViewer.AddEffect("UIFx", "hecheng_2");
            effect.transform.position = enhanceViewer.GetViewData(0).avatar._CachedTransform.position + Vector3.up * 0.7f;
            GeneralUtils.Assert(null != effect);

            TimeEvent waitEvent = new TimeEvent(0.8f, delegate(object obj)
            {
                // onSuccess means the request was answered; whether the enhancement itself worked
                // comes from bSucceed in ReceiveEnhanceSuccessfully.
                DataCommunicationManager._Get.SendEnhanceActor(HashParameters.Build(
                    "heroAUniqueID", enhanceTargetActor._UniqueID,
                    "heroBUniqueID", enhanceSourceActor._UniqueID,
                    "onSuccess", (System.Action<System.Collections.Hashtable>)ReceiveEnhanceSuccessfully,
                    "onFailed", (System.Action<System.Collections.Hashtable>)delegate(System.Collections.Hashtable message)
                    {
                        AudioClip fail = UnityUtils.Load<AudioClip>("Audio/SFX/SFX_Fail", false);
                        GlobalMonoSingleton<AudioManager>._Get.PlaySfx(0, fail);

                        // The house view stays open, so re-enabling the buttons lets the player
                        // submit again or cancel.
                        submitEnhanceCollider.enabled = true;
                        cancelEnhanceCollider.enabled = true;
                        return;
                    }
                    ));
                return;
            }, null, 0);
            TimeEventController.RegisterTimeEvent(waitEvent);
        };
	}
	
	void OnAcceptEnhance()
	{
		// Hiding and showing the window runs OnShowInterface again, which resets the panels and
		// reloads the cost, lucky points and material list.
		NGUITools.SetActive(enhanceResult, false);
		Show( false );
		Show( true );
	}
	
	void ReceiveEnhanceSuccessfully( System.Collections.Hashtable message ) 
	{
		AudioClip success = UnityUtils.Load<AudioClip>("Audio/SFX/SFX_Suc", false);
		GlobalMonoSingleton<AudioManager>._Get.PlaySfx(0, success);

		DelayHide( enhanceHouse );

		NGUITools.SetActive(enhanceResult, true);
		submitEnhanceCollider.enabled = true;
		cancelEnhanceCollider.enabled = true;

        // The payload sits under data; the asserts require it and the target hero to be present.
        System.Collections.Hashtable rootMessage = HashParameters.Get(message, "data", (System.Collections.Hashtable)null);
        GeneralUtils.Assert(false == (null == rootMessage));

        uint targetId = HashParameters.Get(rootMessage, "HeroUID", (uint)0);
		uint sourceId = HashParameters.Get(rootMessage, "MaterialHeroUID", (uint)0);
        
		// The material is removed whether or not the enhancement worked, using the ID the server
		// returned.
		FriendManager._Get.userData._MyHeros.RemoveCharacter( sourceId );

		HeroDataBase target = FriendManager._Get.GetMyCharacterData(targetId);
		GeneralUtils.Assert(false == (null == target) , "Enhance target is null");

		bool bSucceed = HashParameters.Get(rootMessage, "bSucceed", false);
		// Taken before the update, so the result panel can show the values from before and after.
		uint prevPoint = target._LuckyPoint;
		uint prevLevel = target._StrengthenLevel;
		
		// A missing field keeps the hero's current value.
		target._LuckyPoint = HashParameters.Get(rootMessage, "CurSLucky", target._LuckyPoint);
		target._PrevLuckyTime = HashParameters.Get(rootMessage, "dwLuckyTime", target._PrevLuckyTime);
		// The strengthen level changes only on success; on failure only the lucky point display is
		// updated, as current/Constant._Max_EnhancePoint.
		if( bSucceed )
		{
			target._StrengthenLevel = HashParameters.Get(rootMessage, "CurSLevl", target._StrengthenLevel);
		}
		else
		{
			currentEnhancePoint.text = string.Format( "{0}/{1}", target._LuckyPoint, Constant._Max_EnhancePoint );
		}

		prevNameLabel.text = target._ActorData.RoleName;
		currentNameLabel.text = target._ActorData.RoleName;

		NGUITools.SetActiveSelf( enhanceResultSuccessObject, bSucceed );
		NGUITools.SetActiveSelf( enhanceResultFailedObject, !bSucceed );
		resultDetails.SetActive(bSucceed);
		resultFailedDetails.SetActive(!bSucceed);

		// On failure the message shows the lucky points gained, e.g. 20 before and 35 after gives
		// 15.
		enhanceResultLabel.text = bSucceed ? Localization.Localize("UI_ENHANCE_SUCCESS") : string.Format(Localization.Localize("UI_ENHANCE_FAILED"), target._LuckyPoint - prevPoint);

		ActorData actorData =  DataManager._Get.GetActorData( target._ID );
		EnhanceStatusData strengthenData =  DataManager._Get.GetEnhanceStatusData( actorData.RoleEnhanceStatusID );

		GeneralUtils.Assert( prevLevel <= strengthenData.maxLevel, "ReceiveEnhanceSuccessfully--Strengthen");
		GeneralUtils.Assert( target._StrengthenLevel <= strengthenData.maxLevel, "ReceiveEnhanceSuccessfully--Strengthen");

		GameLayerInterface.SetLabelText(prevEnhanceLevelLabel, prevLevel.ToString());
		GameLayerInterface.SetLabelText(currentEnhanceLevelLabel, target._StrengthenLevel.ToString());

		// Previous stats are recomputed from the old strengthen level, while current stats are
		// read from the hero as it now stands.
		prevAttributesLabel[0].text = Formula.CalculateHP(enhanceTargetActor, enhanceTargetActor._Level, prevLevel).ToString();
		prevAttributesLabel[1].text = Formula.CalculateAttack(enhanceTargetActor, enhanceTargetActor._Level, prevLevel).ToString();
		prevAttributesLabel[2].text = Formula.CalculateDefence(enhanceTargetActor, enhanceTargetActor._Level, prevLevel).ToString();

		currentAttributesLabel[0].text = enhanceTargetActor._HP.ToString();
		currentAttributesLabel[1].text = enhanceTargetActor._Attack.ToString();
		currentAttributesLabel[2].text = enhanceTargetActor._Defence.ToString();

		enhanceResultViewer.LoadCharacter(enhanceTargetActor._ActorData.RolePID, true);
		InterfaceManager.DispatchEvent("Refresh.CharacterList");
		InterfaceManager.DispatchEvent("Refresh.Equipped");

		// Only a successful enhancement during the ENHANCE tutorial moves the guide on, to step
		// 10; the submit step in DoGuideStepEnd does not move it itself.
		if(bSucceed && CoreContext._Get._TutorialId == TUTORIAL_ID.ENHANCE)
		{
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.ShowGuide(10);
		}
	}

	public void CheckGuide()
	{
		TUTORIAL_ID id = CoreContext._Get._TutorialId;
		if(id != TUTORIAL_ID.ENHANCE)
		{
			return;
		}
		
		{
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			// Passes this window, which implements the guide hooks below.
			guideInterface.ShowNextGuide( this );
			guideInterface.MoveToFront();
		}
	}

	public void DoGuideStepStart( TutorialStep step)
	{
		// Places the guide pointer on the control the step expects; nothing is clicked here.
		switch( step.action2 )
		{
		case TUTORIAL_ACTION2.SELECT_ENHANCE_MATERIAL:
		{
			// Inactive children are included. Only items that also carry a UIGridItem are checked,
			// and the first one whose character ID is 367 gets the pointer.
			CharacterGridItem[] childItems = GetComponentsInChildren<CharacterGridItem>(true);
			for(int i=0; i<childItems.Length; i++)
			{
				UIGridItem uiGridItem = childItems[i].GetComponent<UIGridItem>();
				if(null != uiGridItem)
				{
					if(childItems[i].characterData._ID == 367)
					{
						Transform target = childItems[i]._CachedTransform;
						GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
						guideInterface.ShowPointer( false, target.position);
						// Ends only the for loop; the break after it ends the case.
						break;
					}
				}
			}
			break;
		}
		case TUTORIAL_ACTION2.CLICK_ENHANCE_BUTTON:
		{
			Transform target = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnEnhance");
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.ShowPointer( false, target.position);
			break;
		}
		case TUTORIAL_ACTION2.CLICK_SUBMIT_ENHANCE_BUTTON:
		{
			Transform target = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnSubmitEnhance");
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.ShowPointer( false, target.position);
			break;
		}
		case TUTORIAL_ACTION2.CLICK_ACCEPT_ENHANCE:
		{
			Transform target = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnAcceptEnhance");
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.ShowPointer( false, target.position);
			break;
		}
		}
	}
	
	public void DoGuideStepEnd( TutorialStep step )
	{
		// action1 handles tutorial completion first, then action2 performs the action that the
		// pointer asked for.
		switch( step.action1 )
		{
		case TUTORIAL_ACTION1.ENHANCE_END:
		{
			TUTORIAL_ID id = CoreContext._Get._TutorialId;
			if(id == TUTORIAL_ID.ENHANCE)
			{
				CoreContext._Get.SendTutorialCompleted();
			}
			break;
		}
		}
		
		switch( step.action2 )
		{
		case TUTORIAL_ACTION2.SELECT_ENHANCE_MATERIAL:
		{
			CharacterGridItem[] childItems = GetComponentsInChildren<CharacterGridItem>(true);
			for(int i=0; i<childItems.Length; i++)
			{
				UIGridItem uiGridItem = childItems[i].GetComponent<UIGridItem>();
				if(null != uiGridItem)
				{
					if(childItems[i].characterData._ID == 367)
					{
						// Sends OnSelectItem to the matching grid item, as a tap would, before
						// moving the guide on.
						UnityUtils.Call(childItems[i]._CachedGameObject, "OnSelectItem");
						GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
						guideInterface.ShowNextGuide();
						break;
					}
				}
			}				
			break;
		}
		case TUTORIAL_ACTION2.CLICK_ENHANCE_BUTTON:
		{
			OnEnhance();
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.ShowNextGuide();
			break;
		}
		case TUTORIAL_ACTION2.CLICK_SUBMIT_ENHANCE_BUTTON:
		{
			// There is no ShowNextGuide here; the guide goes on from ReceiveEnhanceSuccessfully
			// once the result arrives.
			OnSubmitEnhance();
			break;
		}
		case TUTORIAL_ACTION2.CLICK_ACCEPT_ENHANCE:
		{
			InterfaceManager.ToggleInterface<LobbyInterface>();
			break;
		}
		}
	}
}
