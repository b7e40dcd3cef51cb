/*
 * 炼化界面控制脚本.
 */

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Context.Item;
using Game.Context.DataCommunication;
using Game.Context;
using Game.Context.Friend;
using Game.Data;
using Game.Extension.Time;
using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// Window that merges the target hero, read from the embattle screen's "selectedActor" variable,
/// with a material hero picked from a scrolling grid. It moves through three panels: composeMain
/// for picking, composeHouse for the animated merge, and composeResult for the outcome. Through
/// IGuideObject the tutorial can point at its controls and trigger the same handlers the player
/// would.
/// </summary>
public class ComposeWindow : InterfaceWindow, IGuideObject
{
    /// <summary>
    /// 列表项容器.
    /// </summary>
    public UIGridEx itemGrid = null;
    /// <summary>
    /// 滚动条容器.
    /// </summary>
    public UIScrollViewEx scrollView = null;
    /// <summary>
    /// 提示文字.
    /// </summary>
    public UILabel promptLabel = null;
    /// <summary>
    /// 最终确认文字.
    /// </summary>
    public UILabel ensureComposeLabel = null;
    /// <summary>
    /// 主角名字.
    /// </summary>
    public UILabel composeActorLabel = null;
    /// <summary>
    /// 材料名字.
    /// </summary>
    public UILabel composeSourceLabel = null;
    /// <summary>
    /// 炼化按钮.
    /// </summary>
    public GameObject composeButton = null;
    /// <summary>
    /// 炼化主界面.
    /// </summary>
    public GameObject composeMain = null;
    /// <summary>
    /// 炼化互动界面.
    /// </summary>
    public GameObject composeHouse = null;
    /// <summary>
    /// 炼化消费金钻.
    /// </summary>
    public UILabel composeCostLabel = null;
    /// <summary>
    /// 提交炼化碰撞盒.
    /// </summary>
    public BoxCollider submitComposeCollider = null;
    /// <summary>
    /// 取消炼化碰撞盒.
    /// </summary>
    public BoxCollider cancelComposeCollider = null;
    /// <summary>
    /// 炼化效果.
    /// </summary>
    public GameObject composeEffect = null;
    /// <summary>
    /// 炼化结果.
    /// </summary>
    public GameObject composeResult = null;
    /// <summary>
    /// 炼化结果文字.
    /// </summary>
    public UILabel composeResultLabel = null;
    /// <summary>
    /// 炼化前的属性.
    /// </summary>
    public UILabel[] prevAttributesLabel = null;
    /// <summary>
    /// 炼化后的属性.
    /// </summary>
    public UILabel[] currentAttributesLabel = null;
    /// <summary>
    /// 炼化结果界面 - 展示角色.
    /// </summary>
    public CharacterViewer composeResultViewer = null;
    /// <summary>
    /// 伙伴挂载点.
    /// </summary>
    public Transform composeTargetPivot = null;
    /// <summary>
    /// 材料挂载点.
    /// </summary>
    public Transform composeSourcePivot = null;
    /// <summary>
    /// 添加材料按钮.
    /// </summary>
    public GameObject composeSourceAddObject = null;
    /// <summary>
    /// 重修有缘的标志.
    /// </summary>
    public GameObject rechangeSatisfyObject = null;
    /// <summary>
    /// 重修无缘的标志.
    /// </summary>
    public GameObject rechangeUnSatisfyObject = null;
    /// <summary>
    /// 重修预览碰撞盒.
    /// </summary>
    public BoxCollider viewMaterialCollider = null;
    /// <summary>
    /// 重修预览按钮.
    /// </summary>
    public UISprite viewMaterialSprite = null;
    /// <summary>
    /// 互动界面.
    /// </summary>
    public MultipleCharacterViewer composeViewer = null;
    /// <summary>
    /// 伙伴显示对象.
    /// </summary>
    private CharacterGridItem composeTarget = null;
    /// <summary>
    /// 材料显示对象.
    /// </summary>
    private CharacterGridItem composeSource = null;
    /// <summary>
    /// 伙伴数据.
    /// </summary>
    private HeroDataBase composeTargetActor = null;
    /// <summary>
    /// 材料数据.
    /// </summary>
    private HeroDataBase composeSourceActor = null;
    /// <summary>
    /// 伙伴排序条件.
    /// </summary>
    private SORT_CHARACTER_TYPE sortCharacterType;
    /// <summary>
    /// 理论上每个角色都可以被用作炼化.
    /// </summary>
    private List<HeroDataBase> composeSourceCharacters = null;

	/// <summary>
	/// Puts the window back into its picking state every time it is shown: only the main panel is
	/// visible, the add-material button replaces the material display, the compose button is
	/// hidden, and the material preview button is grey and inactive until OnSelectSource enables
	/// it. It relies on composeTarget and composeSource, which are created in BeforeStart.
	/// </summary>
	public override void OnShowInterface()
    {
        base.OnShowInterface();
        NGUITools.SetActive(promptLabel.cachedGameObject, true);
        NGUITools.SetActiveSelf(composeSourceAddObject, true);
        NGUITools.SetActive(composeButton, false);
        NGUITools.SetActive(ensureComposeLabel.cachedGameObject, false);
        NGUITools.SetActive(composeSource._CachedGameObject, false);
        NGUITools.SetActive(composeMain, true);
        NGUITools.SetActive(composeHouse, false);
        NGUITools.SetActive(composeEffect, false);
        NGUITools.SetActive(composeResult, false);
        NGUITools.SetActiveSelf(rechangeSatisfyObject, false);
        NGUITools.SetActiveSelf(rechangeUnSatisfyObject, true);
        // The target is read from the embattle screen's variable. ReceiveComposeSuccessfully
        // overwrites that variable with the merged hero, so showing the window again displays the
        // new card.
        composeTargetActor = InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor") as HeroDataBase;
        composeTarget.SetCharacter(composeTargetActor);
        composeActorLabel.text = composeTargetActor._ActorData.RoleName;
        viewMaterialCollider.enabled = false;
        viewMaterialSprite.color = Color.gray;
        // Rebuilds the grid from scratch (reCreate defaults to true) using the last sort type,
        // which BeforeStart initialises to level.
        UpdateCharacters(sortCharacterType);
        CheckGuide();
    }

    public override void OnHideInterface()
    {
        base.OnHideInterface();
        // The check keeps GetInterface from being called when the guide interface has not been
        // loaded.
        if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
        {
            GuideInterface giface = InterfaceManager.GetInterface<GuideInterface>();
            giface.RemoveGuideListener(this);
        }
    }

    protected override void BeforeStart()
    {
        base.BeforeStart();
        // Slot 0 sits at x -1.85 on the left and slot 1 at x 1.56 on the right. OnCompose loads
        // the target into slot 0 and the material into slot 1, and OnSubmitCompose reads their
        // avatars back by those same indices.
        List<Vector3> modelOffset = new List<Vector3>();
        modelOffset.Add(new Vector3(-1.85F, -0.83F, 4F));
        modelOffset.Add(new Vector3(1.56F, -0.83F, 4F));
        composeViewer.modelOffset = modelOffset.ToArray();
        CharacterViewData avatarTarget = new CharacterViewData();
        avatarTarget.rotateY = 180F;
        CharacterViewData avatarSource = new CharacterViewData();
        avatarSource.rotateY = 180F;
        composeViewer.viewData = new CharacterViewData[] {
            avatarTarget, avatarSource
        };
        sortCharacterType = SORT_CHARACTER_TYPE.SORTBY_LEVEL;
        composeSourceCharacters = new List<HeroDataBase>();
        // The grid builds its items from this prefab path and calls OnFillGridItem for each one,
        // so item data is bound by index into composeSourceCharacters.
        itemGrid._GridItemPrefab = "GUI/Widget/CharacterGridItem";
        itemGrid._OnFillGridItem = OnFillGridItem;
        // The fixed target and material displays are created under their pivots. The material
        // display stays hidden until a material is chosen.
        composeTarget = CreateCharacterGridItem(composeTargetPivot);
        composeSource = CreateCharacterGridItem(composeSourcePivot);
        NGUITools.SetActive(composeSource._CachedGameObject, false);
    }

    /// <summary>
    /// 加载列表项.
    /// </summary>
    /// <param name="sortType">列表项排列顺序.</param>
    /// <param name="reCreate">是否重置滚动条复位.</param>
    private void UpdateCharacters(SORT_CHARACTER_TYPE sortType, bool reCreate = true)
    {
        // In the merge tutorial the player's roster is replaced by a single built-in hero with ID
        // 372. DoGuideStepStart and DoGuideStepEnd search the grid for that same ID when they
        // point at the material and select it.
        if (CoreContext._Get._TutorialId == TUTORIAL_ID.COMPOSITE)
        {
            // 嵌入特殊的材料,强制播放一段对话.
            composeSourceCharacters.Clear();
            // The hero is added to the list before its fields are filled in. The list holds the
            // same reference, so the values set afterwards are still what the grid shows.
            HeroDataBase tempItem = new HeroDataBase();
            composeSourceCharacters.Add(tempItem);
            tempItem._ID = 372U;
            tempItem._Level = 30U;
            tempItem._Owner = FriendManager._Get.userData;
            tempItem._StrengthenLevel = 5U;
        }
        else
        {
            // Outside the tutorial, owned heroes are gathered and handed to CopyCharacters with
            // the target and a minimum level of 7, which fills composeSourceCharacters.
            List<HeroDataBase> packages = new List<HeroDataBase>();
            FriendManager._Get.GetMyCharacters(packages);
            int minLevel = 7;
            CopyCharacters(composeTargetActor, packages, composeSourceCharacters, minLevel);
            Debug.Log("#Compose want to remove target: " + composeTargetActor._UniqueID);
            // Removes the target so it is not offered as material for itself. Remove drops the
            // first matching entry and does nothing if the target is absent.
            composeSourceCharacters.Remove(composeTargetActor);
            SortCharacters(composeSourceCharacters, sortType);
        }
        // A successful merge calls this with reCreate false, so only the item count is refreshed
        // and, per the parameter note, the scroll position is not reset.
        if (reCreate)
        {
            itemGrid.Create(scrollView, composeSourceCharacters.Count);
        }
        else
        {
            itemGrid.RefreshGridItems(composeSourceCharacters.Count);
        }
    }

    /// <summary>
    /// Fills one grid item: item.index indexes composeSourceCharacters, so the list must already
    /// hold at least Count entries from the last Create or RefreshGridItems. The hero is stored as
    /// userData, and that is the value OnSelectSource receives.
    /// </summary>
    private void OnFillGridItem(UIGridItem item)
    {
        int index = item.index;
        HeroDataBase character = composeSourceCharacters[index];
        item.userData = character;
        item._OnSelect = OnSelectSource;
        CharacterGridItem gridItem = item.GetComponent<CharacterGridItem>();
        gridItem.SetCharacter(character);
        // Gives the item a ComposeComponent that knows both the target and this candidate.
        ComposeComponent composeComponent = UnityUtils.AddComponent<ComposeComponent>(gridItem._CachedGameObject, false);
        composeComponent.SetCharacter(composeTargetActor, character);
    }

    /// <summary>
    /// 确认一个可以作为炼化材料.
    /// </summary>
    /// <param name="val">选中的角色.</param>
    private void OnSelectSource(object val)
    {
        // Runs when a grid item is selected. It records the material, shows it in place of the add
        // button, and then checks the target's rechange entries.
        composeSourceActor = val as HeroDataBase;
        composeSource.SetCharacter(composeSourceActor);
        composeSourceLabel.text = composeSourceActor._ActorData.RoleName;
        NGUITools.SetActiveSelf(composeSourceAddObject, false);
        bool matchRechange = false;
        // The preview button becomes active only when the target has rechange data at all. The
        // matched and unmatched flags change only in that case; otherwise they keep the unmatched
        // state set in OnShowInterface.
        List<RechangeData> rechanges = DataManager._Get.GetRechangeData(composeTargetActor._ID);
        bool hasRechange = (null != rechanges);
        viewMaterialCollider.enabled = hasRechange;
        viewMaterialSprite.color = hasRechange ? Color.white : Color.gray;
        if (null != rechanges)
        {
            // Example: if one of the target's entries has secondCommander equal to the material's
            // ID, FindIndex returns that entry's index and the matched flag is shown. If none
            // matches, it returns -1 and the unmatched flag stays visible.
            int id = rechanges.FindIndex((RechangeData data) => { return composeSourceActor._ID == data.secondCommander; });
            matchRechange = (id != -1);
            NGUITools.SetActiveSelf(rechangeSatisfyObject, matchRechange);
            NGUITools.SetActiveSelf(rechangeUnSatisfyObject, !matchRechange);
        }
        // The compose button only becomes visible from here, so OnCompose cannot be reached from
        // the panel before composeSourceActor is set.
        NGUITools.SetActive(promptLabel.cachedGameObject, false);
        NGUITools.SetActive(composeButton, true);
    }

    /// <summary>
    /// Opens the material window for the target's ID. Its collider is enabled only when
    /// OnSelectSource found rechange data for the target.
    /// </summary>
    private void OnPreviewMaterial()
    {
        // 预览.
        InterfaceManager.DispatchEvent("Activate.MaterialWindow", HashParameters.Build("ID", composeTargetActor._ID));
    }

    /// <summary>
    /// Switches to the merge panel and loads the two models into the slots arranged in BeforeStart:
    /// target in 0, material in 1.
    /// </summary>
    private void OnCompose()
    {
        NGUITools.SetActive(composeMain, false);
        NGUITools.SetActive(composeHouse, true);
        NGUITools.SetActive(ensureComposeLabel.cachedGameObject, true);
        composeViewer.LoadCharacter(composeTargetActor._ActorData.RolePID, 0U, true);
        composeViewer.LoadCharacter(composeSourceActor._ActorData.RolePID, 1U, true);
    }

    /// <summary>
    /// Returns to the main panel without clearing the chosen material, so the selection and compose
    /// button remain.
    /// </summary>
    private void OnCancelCompose()
    {
        NGUITools.SetActive(composeMain, true);
        NGUITools.SetActive(composeHouse, false);
    }

    /// <summary>
    /// Both colliders are disabled so the request cannot be sent twice. They are re-enabled only in
    /// the failure callback below or in ReceiveComposeSuccessfully.
    /// </summary>
    private void OnSubmitCompose()
    {
        // 等待服务器
        submitComposeCollider.enabled = false;
        cancelComposeCollider.enabled = false;
        GameObject effect1 = composeViewer.AddEffect("UIFx", "hecheng_1");
        GameObject effect2 = composeViewer.AddEffect("UIFx", "hecheng_1");
        GeneralUtils.Assert(null != effect1);
        GeneralUtils.Assert(null != effect2);
        TweenPath path1 = effect1.AddComponent<TweenPath>();
        TweenPath path2 = effect2.AddComponent<TweenPath>();
        path1._LastTime = 1.5F;
        path2._LastTime = 1.5F;
        // Midpoint of the two avatars. Example: a target at (-1,0,4) and a material at (1,0,4)
        // give (0,0,4). Each effect then travels from one avatar to the midpoint, both 0.5 below,
        // over 1.5 seconds.
        Vector3 middle = composeViewer.GetViewData(1U).avatar._CachedTransform.position + composeViewer.GetViewData(0U).avatar._CachedTransform.position;
        middle *= 0.5F;
        path1.AddPath(composeViewer.GetViewData(1U).avatar._CachedTransform.position + Vector3.down * 0.5F);
        path1.AddPath(middle + Vector3.down * 0.5F);
        path2.AddPath(composeViewer.GetViewData(0U).avatar._CachedTransform.position + Vector3.down * 0.5F);
        path2.AddPath(middle + Vector3.down * 0.5F);
        // Both models are hidden while the effects fly toward each other.
        composeViewer.ShowCharacter(0U, false);
        composeViewer.ShowCharacter(1U, false);
        // Only path2's callback continues the sequence. Both paths last 1.5 seconds, so they
        // finish together. The first two effects are replaced by a single merge effect 0.7 above
        // the midpoint.
        path2._TweenPathFinished = () => {
            UnityUtils.Destroy(effect1);
            UnityUtils.Destroy(effect2);
            effect1 = composeViewer.AddEffect("UIFx", "hecheng_2");
            effect1.transform.position = middle + Vector3.up * 0.7F;
            GeneralUtils.Assert(null != effect1);
            // The tutorial switches the play mode to TUTORIAL here. ReceiveComposeSuccessfully
            // restores the previous mode when the tutorial completes.
            if (CoreContext._Get._TutorialId == TUTORIAL_ID.COMPOSITE)
            {
                GlobalConfigs._GamePlayMode = GAME_PLAY_MODE.TUTORIAL;
            }
            // The server request is delayed by 0.8 seconds. The target is sent as hero A and the
            // material as hero B, which is the pairing the success handler reads back.
            TimeEvent formatEvent = new TimeEvent(0.8F, (obj) => {
                Debug.Log("#Compose target: " + composeTargetActor._UniqueID + ", compose source: " + composeSourceActor._UniqueID);
                DataCommunicationManager._Get.SendComposeActor(HashParameters.Build(
                    "heroAUniqueID", composeTargetActor._UniqueID,
                    "heroBUniqueID", composeSourceActor._UniqueID,
                    "onSuccess", new Action<Hashtable>(ReceiveComposeSuccessfully),
                    "onFailed", new Action<Hashtable>((Hashtable message) => {
                        // On failure a fail sound plays and both buttons work again, so the player
                        // can resubmit or cancel from the same panel.
                        AudioClip clip = UnityUtils.Load<AudioClip>("Audio/SFX/SFX_Fail", false);
                        AudioManager._Get.PlaySfx(0, clip);
                        submitComposeCollider.enabled = true;
                        cancelComposeCollider.enabled = true;
                    })
                ));
            });
            TimeEventController.RegisterTimeEvent(formatEvent);
        };
    }

    private void OnAcceptCompose()
    {
        // Hides the result and toggles the window off and then on, returning it to its picking
        // state around the newly selected hero.
        NGUITools.SetActive(composeResult, false);
        Show(false);
        Show(true);
    }

    private void ReceiveComposeSuccessfully(Hashtable message)
    {
        // Handles the server's success reply. The "data" table's keys default to 0 when missing.
        AudioClip clip = UnityUtils.Load<AudioClip>("Audio/SFX/SFX_Suc", false);
        AudioManager._Get.PlaySfx(0, clip);
        DelayHide(composeHouse);
        NGUITools.SetActive(composeResult, true);
        submitComposeCollider.enabled = true;
        cancelComposeCollider.enabled = true;
        Hashtable table = HashParameters.Get<Hashtable>(message, "data", null);

        GeneralUtils.Assert(null != table);
        uint heroAUID = HashParameters.Get<uint>(table, "HeroAUniqueID", 0U);
        uint heroBUID = HashParameters.Get<uint>(table, "HeroBUniqueID", 0U);
        uint resultUID = HashParameters.Get<uint>(table, "NewHeroUID", 0U);
        uint resultID = HashParameters.Get<uint>(table, "NewHeroID", 0U);

        // Updates the local roster to match the server: the material hero is removed, and the
        // target's entry is replaced by the new unique ID and hero ID.
        FriendManager._Get.userData._MyHeros.RemoveCharacter(heroBUID);
        FriendManager._Get.userData._MyHeros.ReplaceCharacter(heroAUID, resultUID, resultID);
        // The new card takes the target's place as the embattle screen's selected hero.
        InterfaceManager.RegisterVariable<EmbattleInterface>("selectedActor", FriendManager._Get.userData._MyHeros.GetCharacter(resultUID));

        // The result panel shows the new hero's name in the localized message and loads its model
        // into the result viewer.
        ActorData targetData = DataManager._Get.GetActorData(resultID);

        Debug.Log("#Compose target: " + heroAUID);
        Debug.Log("#Compose source: " + heroBUID);
        Debug.Log("#Compose new: " + resultUID);
        composeResultLabel.text = string.Format(
            Localization.Localize("UI_COMPOSE_RETRIEVE"),
            targetData.RoleName
        );
        composeResultViewer.LoadCharacter(targetData.RolePID, true);

        // Tells other character lists to refresh, then refreshes this grid in place so the
        // consumed material disappears from it.
        InterfaceManager.DispatchEvent("Refresh.CharacterList", null);
        UpdateCharacters(sortCharacterType, false);

        // Ending the merge tutorial: the embattle selection is set back to "prevActor", overriding
        // the new hero registered above. The play mode is then restored, completion is reported,
        // and guide 5 is shown.
        if (CoreContext._Get._TutorialId == TUTORIAL_ID.COMPOSITE)
        {
            HeroDataBase heroData = InterfaceManager.RequestVariable<EmbattleInterface>("prevActor", null) as HeroDataBase;
            InterfaceManager.RegisterVariable<EmbattleInterface>("selectedActor", heroData);
            GlobalConfigs._GamePlayMode = GlobalConfigs._PrevGamePlayMode;
            CoreContext._Get.SendTutorialCompleted();
            GuideInterface giface = InterfaceManager.GetInterface<GuideInterface>();
            giface.ShowGuide(5);
        }
    }

    /// <summary>
    /// Acts only during the merge tutorial. It brings the guide to the front and advances it with
    /// this window as the object that carries out the steps.
    /// </summary>
    public void CheckGuide()
    {
        if (CoreContext._Get._TutorialId ==  TUTORIAL_ID.COMPOSITE)
        {
            GuideInterface giface = InterfaceManager.GetInterface<GuideInterface>();
            giface.MoveToFront();
            giface.ShowNextGuide(this);
        }
    }

    /// <summary>
    /// Called when a guide step begins, to place the pointer. For the material step it scans the
    /// grid's items, including inactive ones, for the first one holding hero 372. Button steps
    /// locate their buttons through the handler names they invoke.
    /// </summary>
    public void DoGuideStepStart(TutorialStep step)
    {
        switch(step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_COMPOSE_MATERIAL:
                CharacterGridItem[] materials = itemGrid.GetComponentsInChildren<CharacterGridItem>(true);
                for (int i = 0; i < materials.Length; ++i)
                {
                    UIGridItem comp = materials[i].GetComponent<UIGridItem>();
                    if (null != comp && materials[i].characterData._ID == 372U)
                    {
                        Transform trans = materials[i]._CachedTransform;
                        GuideInterface giface = InterfaceManager.GetInterface<GuideInterface>();
                        giface.ShowPointer(false, trans.position);
                        break;
                    }
                }
                break;
            case TUTORIAL_ACTION2.CLICK_COMPOSE_BUTTON:
                Transform composeBtn = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnCompose");
                GuideInterface giface0 = InterfaceManager.GetInterface<GuideInterface>();
                giface0.ShowPointer(false, composeBtn.position);
                break;
            case TUTORIAL_ACTION2.CLICK_SUBMIT_COMPOSE_BUTTON:
                Transform submitComposeBtn = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnSubmitCompose");
                GuideInterface giface1 = InterfaceManager.GetInterface<GuideInterface>();
                giface1.ShowPointer(false, submitComposeBtn.position);
                break;
            case TUTORIAL_ACTION2.CLICK_ACCEPT_COMPOSE_BUTTON:
                Transform acceptComposeBtn = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnAcceptCompose");
                GuideInterface giface2 = InterfaceManager.GetInterface<GuideInterface>();
                giface2.ShowPointer(false, acceptComposeBtn.position);
                break;
        }
    }

    /// <summary>
    /// Called when a guide step ends, to perform the action the pointer asked for. Selecting the
    /// material sends OnSelectItem to that item and shows guide 3. The compose step runs OnCompose
    /// and shows guide 4. Submitting runs OnSubmitCompose, and guide 5 follows from
    /// ReceiveComposeSuccessfully.
    /// </summary>
    public void DoGuideStepEnd(TutorialStep step)
    {
        switch(step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_COMPOSE_MATERIAL:
                CharacterGridItem[] materials = GetComponentsInChildren<CharacterGridItem>(true);
                for (int i = 0; i < materials.Length; ++i)
                {
                    UIGridItem comp = materials[i].GetComponent<UIGridItem>();
                    if (null != comp && materials[i].characterData._ID == 372U)
                    {
                        UnityUtils.Call(materials[i]._CachedGameObject, "OnSelectItem");
                        GuideInterface giface0 = InterfaceManager.GetInterface<GuideInterface>();
                        giface0.ShowGuide(3);
                        break;
                    }
                }
                break;
            case TUTORIAL_ACTION2.CLICK_COMPOSE_BUTTON:
                OnCompose();
                GuideInterface giface = InterfaceManager.GetInterface<GuideInterface>();
                giface.ShowGuide(4);
                break;
            case TUTORIAL_ACTION2.CLICK_SUBMIT_COMPOSE_BUTTON:
                OnSubmitCompose();
                break;
            case TUTORIAL_ACTION2.CLICK_ACCEPT_COMPOSE_BUTTON:
                // Accepting the result in the tutorial toggles the lobby instead of calling
                // OnAcceptCompose.
                InterfaceManager.ToggleInterface<LobbyInterface>();
                break;
        }
    }
}
