/*
 * Drives the lobby page, which shows either the signed-in player or another player. The player
 * being viewed is kept as an interface variable named "character". RefreshLobbyInfo resolves that
 * variable on each show or refresh event, switches between the own and others' menus, updates the
 * badges and then calls UpdateCharacters to draw the battle team. Another player's team may have
 * to be fetched from the server before it can be drawn. For the own player, drawing is followed by
 * the sign-in window on first login or by the tutorial guide check. As the guide object, the
 * page's DoGuideStepStart and DoGuideStepEnd point at and press lobby buttons.
 */
using System;
using UnityEngine;
using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Item;
using Game.Context.Friend;
using Game.Context.Mail;
using Game.Context.Mission;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

public sealed class LobbyInterface : InterfacePage, IGuideObject
{
    public UILabel nameLabel;

    /// <summary>
    /// Indexed by team slot, like characterNameLabels and characterGradeGroupers, so each array
    /// needs at least Constant._Max_TeamHerosCount entries.
    /// </summary>
    public CharacterViewer[] characterViewers;

    public WWWTexture profilerTexture;

    public UISprite qualitySprite;
    public UISprite heroSprite;

    public UILabel nickLabel;

    public UILabel[] characterNameLabels;

    public ImageGrouper[] characterGradeGroupers;

    public InterfaceWindow missionWindow;

    public InterfaceWindow otherHerosWindow;

    public InterfaceWindow signInWindow;

    /// <summary>
    /// Shown only in the own lobby and refreshed again on the top-of-the-hour event.
    /// </summary>
    public LoginRewards loginRewards;

    public GameObject mySelfFuncMenu;

    public GameObject othersFuncMenu;

    public UISprite addFriendSprite;

    public GameObject addFriendPrompt;

    public GameObject mailNewObject;

    public GameObject missionNewObject;

    public GameObject shopNewObject;

    /// <summary>
    /// Tip source whose title and text BindTipsSource fills in; PrepareTipsSource handles it itself
    /// rather than passing it to the base class.
    /// </summary>
    public TipsSource vipTips;

    /// <summary>
    /// The player whose lobby is shown. It is compared by reference with FriendManager's user data
    /// to decide whether this is the own lobby, and it is assigned only in RefreshLobbyInfo and
    /// UpdateCharacters.
    /// </summary>
    private CharacterData character = null;

    protected override void BeforeStart()
    {
        base.BeforeStart();

        // Maps broadcast event names to handlers. RefreshMailNew and RefreshShopNew read a bool
        // "value" from the event parameters, so those events must carry it.
        RegisterEventHandler("Refresh.MailNew", RefreshMailNew);
        RegisterEventHandler("Refresh.MissionNew", RefreshMissionNew);
        RegisterEventHandler("Refresh.ShopNew", RefreshShopNew);
        RegisterEventHandler("Refresh.TopOfTheHour", RefreshTopOfTheHour);
        RegisterEventHandler("Refresh.Lobby", RefreshLobby);
        RegisterEventHandler("Refresh.VIPIcon", RefreshVIPIcon);

        RegisterEventHandler("Activate.Notice", ActivateNotice);
        RegisterEventHandler("Activate.MissionWindow", ActivateMission);

        // Declares the pages that can be reached from the lobby.
        AddLinkPage<FriendInterface>();
        AddLinkPage<IllustrationInterface>();
        AddLinkPage<EmbattleInterface>();
        AddLinkPage<ShopInterface>();
        AddLinkPage<PrebattleInterface>();
        AddLinkPage<PrePVPInterface>();
        AddLinkPage<PVPSelectionInterface>();
        AddLinkPage<LobbyDungeonInterface>();
        AddLinkPage<BountyHunterInterface>();
    }

    /// <summary>
    /// The VIP tip is built here rather than by the base class. It is shown as modal when
    /// BindTipsSource fills it, and this returns false when the player has no VIP status; any other
    /// tip source goes to the base implementation.
    /// </summary>
    protected override bool PrepareTipsSource(TipsSource tipSource, out bool modal)
    {
        modal = false;

        if (tipSource == vipTips)
        {
            var result = BindTipsSource();
            if (result)
            {
                modal = true;
                return true;
            }

            return false;
        }
        else
            return base.PrepareTipsSource(tipSource, out modal);
    }

    /// <summary>
    /// Every showing resolves again which player to display, so coming back from another page
    /// redraws the lobby.
    /// </summary>
    public override void OnShowInterface()
    {
        base.OnShowInterface();

        SetLeafMaterials();

        RefreshLobbyInfo();
    }

    public override void OnHideInterface()
    {
        base.OnHideInterface();

        // Stops this page from receiving guide callbacks while it is hidden; the listener is
        // removed only when the guide interface is loaded.
        if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
        {
            var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
            guideInterface.RemoveGuideListener(this);
        }
    }

    void SetLeafMaterials()
    {
    }

    void RefreshLobbyInfo()
    {
        var userData = GlobalMonoSingleton<FriendManager>._Get.userData;
        // Reads the stored "character" variable. A null result, as on first entry or after
        // OnReturnToMyLobby stores null, is replaced below by the own user data, which is also
        // stored back.
        var requestChar = (CharacterData)InterfaceManager.RequestVariable<LobbyInterface>("character", userData);
        if (requestChar == null)
        {
            // the very first time when we enter lobby interface.
            InterfaceManager.RegisterVariable<LobbyInterface>("character", userData);
            requestChar = userData;
        }

        character = requestChar;

        // This is a reference comparison, so a different CharacterData object for the same account
        // counts as someone else here. UpdateCharacters later swaps such an object for the user
        // data.
        bool isMySelf = character == userData;
        NGUITools.SetActive(mySelfFuncMenu, isMySelf);
        NGUITools.SetActive(othersFuncMenu, !isMySelf);
        // Login rewards belong only to the own player.
        NGUITools.SetActiveSelf(loginRewards._CachedGameObject, isMySelf);

        // This validation runs on the signed-in user's records, whichever lobby is shown.
        GlobalMonoSingleton<FriendManager>._Get.userData._Records.ValidateShopItemsFree();

        // Badges are refreshed directly on each lobby refresh. Mail passes its flag in the "value"
        // shape that RefreshMailNew expects, while RefreshMissionNew and RefreshVIPIcon accept
        // null.
        RefreshMissionNew(null);
        RefreshMailNew(HashParameters.Build("value", TSingleton<MailManager>._Get.ContainsMails()));
        RefreshVIPIcon(null);

        if (!isMySelf)
        {
            // The prompt is hidden first and shown again only when the viewed player is not yet a
            // friend. For a friend, the button is greyed and its collider disabled so it cannot be
            // pressed.
            NGUITools.SetActiveSelf(addFriendPrompt, false);
            var isMyFriend = GlobalMonoSingleton<FriendManager>._Get.IsMyFriend(character);
            addFriendSprite.color = isMyFriend ? Color.gray : Color.white;
            addFriendSprite.collider.enabled = !isMyFriend;
            if (!isMyFriend)
            {
                NGUITools.SetActiveSelf(addFriendPrompt, true);
                // Pulses the add-friend button between scale 1 and 1.1 in an endless ping-pong,
                // with a duration value of 0.8.
                Interface.AddEffect<TweenScaleShowEffect>(addFriendSprite.cachedGameObject, true, null, (obj) =>
                {
                    ((TweenScaleShowEffect)obj)._LastTime = 0.8f;
                    ((TweenScaleShowEffect)obj)._EaseType = iTween.EaseType.linear;
                    ((TweenScaleShowEffect)obj)._TweenFrom = Vector3.one;
                    ((TweenScaleShowEffect)obj)._TweenTo = new Vector3(1.1f, 1.1f, 1f);
                    ((TweenScaleShowEffect)obj)._Loop = true;
                    ((TweenScaleShowEffect)obj)._LoopType = "pingPong";
                });
            }
        }

        SetLabelText(nameLabel, character.roleName);

        // The team is drawn last, after the menus and badges have been set for the resolved
        // character.
        UpdateCharacters();
    }

    /// <summary>
    /// Only the own lobby shows the VIP icon. The default sprite is set first and then replaced by
    /// tier; extreme VIP is checked before advanced, so a player with both gets the extreme icon.
    /// MakePixelPerfect then resizes the sprite to its native size.
    /// </summary>
    void RefreshVIPIcon(HashParameters parameters)
    {
        bool isMySelf = character == GlobalMonoSingleton<FriendManager>._Get.userData;
        NGUITools.SetActiveSelf(vipTips._CachedGameObject, isMySelf);
        if (!isMySelf)
            return;

        UserData friendUserData = GlobalMonoSingleton<FriendManager>._Get.userData;
        UISprite vipIcon = vipTips.GetComponent<UISprite>();
        ChangeSprite(vipIcon, "putong");

        if (friendUserData.IsExtremeVIP())
        {
            ChangeSprite(vipIcon, "zhizun");
        }
        else if (friendUserData.IsAdvancedVIP())
        {
            ChangeSprite(vipIcon, "gaoji");
        }

        vipIcon.MakePixelPerfect();
    }

    /// <summary>
    /// Clearing the stored variable makes RefreshLobbyInfo fall back to the own user data and store
    /// it again.
    /// </summary>
    void OnReturnToMyLobby()
    {
        InterfaceManager.RegisterVariable<LobbyInterface>("character", null);
        RefreshLobbyInfo();
    }

    void UpdateCharacters()
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        // Own lobby: the team is drawn, then either the sign-in window opens on first login or
        // game-mode unlocks are checked before the guide check runs.
        if (character == userData)
        {
            UpdateCharactersInternal();

            if (userData._Records._FirstLogin == true)
                OnSignIn();
            else
                CheckGameModeUnlock(() =>
                {
                    CheckGuide();
                });
        }
        else if (userData.account.IsStringEqual(character.account))
        {
            // Same account but a different object: switch to the user data and store it, so later
            // refreshes see a reference match and treat the lobby as the own one.
            character = userData;
            InterfaceManager.RegisterVariable<LobbyInterface>("character", character);
            UpdateCharactersInternal();
        }
        else if (character._MyTeams._BattleTeam == null)
        {
            // Captured so the response fills the player it was asked for. The team is drawn only
            // if that player is still the one shown, since the lobby may have switched to someone
            // else in the meantime.
            var requestedCharacter = character;
            TSingleton<DataCommunicationManager>._Get.SendAskPlayerInfo(HashParameters.Build("param", 2
                                                                                               , "account", character.account
                                                                                               , "onSuccess", new System.Action<System.Collections.Hashtable>((message) =>
                                                                                                                                                              {
                var characterInfo = HashParameters.Get(message, "data", (System.Collections.Hashtable)null);
                GeneralUtils.Assert(characterInfo != null);
                requestedCharacter.ReadTeamHerosInfo(characterInfo);
                if (character == requestedCharacter)
                    UpdateCharactersInternal();
            })));
        }
        else
        {
            // The team is already loaded, so it is drawn straight away.
            UpdateCharactersInternal();
        }
    }

    /// <summary>
    /// Builds the VIP tip text from localized strings and reports whether there is anything to
    /// show. The tip title holds the extreme-VIP line. The body lists the extreme-VIP benefits,
    /// then the advanced-VIP line and its benefits. Each block is wrapped in an NGUI colour tag,
    /// and the tag differs between an active and an inactive tier.
    /// </summary>
    bool BindTipsSource()
    {
        UserData friendUserData = GlobalMonoSingleton<FriendManager>._Get.userData;
        if (friendUserData.IsVIP() == false)
            return false;

        string tips = string.Empty;
        string title = string.Empty;
        // Card index 1 is read for the extreme tier here, and index 0 is read below for the
        // advanced tier.
        VIPCardItem vipCardItem = friendUserData._VIPCards[1];
        string textColor = friendUserData.IsExtremeVIP() == true ? "[3b1702]" : "[000000]";

        DateTime date = DateTime.Now;
        if (friendUserData.IsExtremeVIP())
        {

            tips = textColor + Localization.Localize("UI_HOME_EVIP_TITLE") + "[-]";
            // The expiry is now plus the card's _ExpireTime read as seconds; for example, 86400
            // seconds moves the date forward one day. Its year, month and day then fill the
            // placeholders of the localized title.
            date = date.Add(TimeSpan.FromSeconds(vipCardItem._ExpireTime));
            tips = string.Format(tips, date.Year, date.Month, date.Day);
        }
        else
        {
            tips = textColor + Localization.Localize("UI_HOME_EVIP_EXPIRED") + "[-]";
        }

        int max = 0;
        // The number of benefit lines is itself a localized string. If it does not parse, max
        // stays 0 and no lines are added; with a value of 3, the keys ending in _DETAILS_0 to
        // _DETAILS_2 are appended, one per line.
        int.TryParse(Localization.Localize("UI_SHOP_EVIP_MAX"), out max);
        title += textColor;
        for (int i = 0; i < max; i++)
        {
            title += Localization.Localize("UI_SHOP_EVIP_DETAILS_" + i) + "\n";
        }
        title += "[-] \n";

        vipCardItem = friendUserData._VIPCards[0];
        textColor = friendUserData.IsAdvancedVIP() == true ? "[3b1702]" : "[000000]";

        if (friendUserData.IsAdvancedVIP())
        {
            date = DateTime.Now;
            date = date.Add(TimeSpan.FromSeconds(vipCardItem._ExpireTime));
            title += textColor + Localization.Localize("UI_HOME_SVIP_TITLE") + "\n";
            // The advanced card's expiry date fills the placeholders of the advanced-VIP line just
            // appended to the body.
            title = string.Format(title, date.Year, date.Month, date.Day);
        }
        else
        {
            title = title + textColor + Localization.Localize("UI_HOME_SVIP_EXPIRED") + "[-]\n";
        }
        max = 0;
        int.TryParse(Localization.Localize("UI_SHOP_SVIP_MAX"), out max);

        title += textColor;
        for (int i = 0; i < max; i++)
        {
            title += Localization.Localize("UI_SHOP_SVIP_DETAILS_" + i) + "\n";
        }
        title += "[-]";

        // The title receives only the extreme-VIP line, and the body receives everything else.
        vipTips._TipsTitle = tips;
        vipTips._Tips = title;
        return true;
    }

    /// <summary>
    /// Draws each team slot from the viewed character's battle team, which must be non-null by this
    /// point. An empty slot yields a null hero, and UpdateCharacter hides that slot. The slot-0
    /// leader also sets the quality and hero sprites, which keep their previous look when slot 0 is
    /// empty.
    /// </summary>
    void UpdateCharactersInternal()
    {
        for (int i = 0; i < Constant._Max_TeamHerosCount; ++i)
        {
            HeroDataBase characterData = character._MyHeros.GetCharacter(character._MyTeams._BattleTeam.GetTeamMember(i));
            UpdateCharacter(characterData, i);
        }

        HeroDataBase heroData = character._MyHeros.GetCharacter(character._MyTeams._BattleTeam.GetTeamMember(0));
        if (heroData != null)
        {
            SetHeroQualitySprite(qualitySprite, heroData._ActorData.RoleQuality);
            ChangeSprite(heroSprite, heroData._ActorData.RoleUIAtlas, heroData._ActorData.RoleUISprite);
        }
    }

    void UpdateCharacter(HeroDataBase characterData, int index)
    {
        if (characterData != null)
        {
            var actorData = characterData._ActorData;

            NGUITools.SetActive(characterNameLabels[index].cachedGameObject, true);
            // Uses NGUI colour tags: level 12 with the name X gives "[ffc600]LV12[-]
            // [FFFFFF]X[-]". The grade grouper then enables as many images as the role quality.
            characterNameLabels[index].text = "[ffc600]LV" + characterData._Level + "[-] [FFFFFF]" + actorData.RoleName + "[-]";
            characterGradeGroupers[index].SetEnabledCount(actorData.RoleQuality);

            characterViewers[index].LoadCharacter(characterData._ActorData.RolePID, false);
        }
        else
        {
            NGUITools.SetActive(characterNameLabels[index].cachedGameObject, false);
        }
    }

    void OnIllustration()
    {
        InterfaceManager.ToggleInterface<IllustrationInterface>();
    }

    void OnFriend()
    {
        InterfaceManager.ToggleInterface<FriendInterface>();
    }

    void OnOpenMission()
    {
        missionWindow.Show(true, HashParameters.Build("delay", false));
    }

    void OnEnterDungeon()
    {
        InterfaceManager.ToggleInterface<LobbyDungeonInterface>(true);
    }

    void OnOthersHeros()
    {
        otherHerosWindow.Show(true);
    }

    void OnSignIn()
    {
        signInWindow.Show(true);
    }

    void OnActivity()
    {
        InterfaceManager.ToggleInterface<ActivityInterface>(true);
    }

    void OnBountyHunter()
    {
        InterfaceManager.ToggleInterface<BountyHunterInterface>(true);
    }

    /// <summary>
    /// Asks for confirmation, then sends a friend request for the viewed player's account. On
    /// server success it shows a message that the request was submitted. The dialog callback
    /// returns true for both OK and Cancel.
    /// </summary>
    void OnAddFriend()
    {
        var message = string.Format(Localization.Localize("UI_HOME_SURE_ADD_FRIEND"), character.roleName);
        InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(message, MESSAGE_BOX_TYPE.OKCANCEL, (result) =>
        {
            if (result == true)
            {
                TSingleton<DataCommunicationManager>._Get.SendRequestGameFriend(HashParameters.Build("account", character.account, "onSuccess", new System.Action<System.Collections.Hashtable>((Message) =>
                {
                    message = string.Format(Localization.Localize("UI_HOME_INVITE_SUBMIT"), character.roleName);
                    InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(message, MESSAGE_BOX_TYPE.OK);
                })));
            }

            return true;
        });
    }

    /// <summary>
    /// Needs non-null parameters carrying a bool "value".
    /// </summary>
    void RefreshMailNew(HashParameters parameters)
    {
        NGUITools.SetActiveSelf(mailNewObject, parameters.Get<bool>("value"));
    }

    /// <summary>
    /// Ignores its parameters and asks MissionManager for unclaimed rewards, so it can be called
    /// with null.
    /// </summary>
    void RefreshMissionNew(HashParameters parameters)
    {
        NGUITools.SetActiveSelf(missionNewObject, TSingleton<MissionManager>._Get.HasRewardsNotReceived());
    }

    /// <summary>
    /// Needs non-null parameters carrying a bool "value".
    /// </summary>
    void RefreshShopNew(HashParameters parameters)
    {
        NGUITools.SetActiveSelf(shopNewObject, parameters.Get<bool>("value"));
    }

    /// <summary>
    /// Hourly event; LoginRewards recomputes its day count and reward state.
    /// </summary>
    void RefreshTopOfTheHour(HashParameters parameters)
    {
        loginRewards.RefreshRewardItems();
    }

    void RefreshLobby(HashParameters parameters)
    {
        RefreshLobbyInfo();
    }

    void ActivateNotice(HashParameters parameters)
    {
        // The notice opens a frame later through the DelayActivateNotice coroutine, which is
        // started by name.
        StartCoroutine("DelayActivateNotice", 1);
    }

    void ActivateMission(HashParameters parameters)
    {
        // Passes the event parameters straight through to the mission window.
        missionWindow.Show(true, parameters);
    }

    /// <summary>
    /// Waits until the frame count reaches the start frame plus frame. Started on frame 100 with a
    /// value of 1, the first check fails, the coroutine yields once and leaves the loop on frame
    /// 101. The notice is then shown only when the guide interface is not showing.
    /// </summary>
    System.Collections.IEnumerator DelayActivateNotice(int frame)
    {
        int tempFrame = Time.frameCount;

        while (true)
        {
            if (Time.frameCount == tempFrame + frame)
            {
                break;
            }
            yield return null;
        }

        if (InterfaceManager.IsInterfaceShown<GuideInterface>() == false)
        {
            InterfaceManager.ShowInterface<NoticeInterface>(true);
        }
    }
    /// <summary>
    /// Runs after a yield and resumes the tutorial recorded in CoreContext. Most cases open the
    /// guide interface and choose where it continues. Several first check a progress condition and
    /// then either report the current tutorial completed and start the next one, or restart the
    /// current guide at index 0. Tutorials gated on a passed dungeon close the guide instead when
    /// that dungeon is not passed yet.
    /// </summary>
    System.Collections.IEnumerator DelayCheckGuide(int frame)
    {
        yield return frame;

        var tutorId = TSingleton<CoreContext>._Get._TutorialId;

        switch (tutorId)
        {
            case TUTORIAL_ID.DUNGEON:
            {
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.Show(true);
                guideInterface.ShowGuide(this, TUTORIAL_ID.DUNGEON, 0);
            }
                break;

            case TUTORIAL_ID.MISSION:
            {
                // Mission: if dungeon (1, 0) is not passed, go back to the dungeon guide at step
                // 1. If no accomplishment rewards are left unclaimed, complete the tutorial and
                // start the shop guide. Otherwise restart at index 0.
                if (!TSingleton<CoreContext>._Get.IsDungeonPassed(1, 0))
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuide(this, TUTORIAL_ID.DUNGEON, 1);
                }
                else if (!TSingleton<MissionManager>._Get.HasRewardsNotReceived(MISSION_CATEGORY.ACCOMPLISHMENT))
                {
                    TSingleton<CoreContext>._Get.SendTutorialCompleted();
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuideFromId(this, TUTORIAL_ID.SHOP);
                }
                else
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuideFromIndex(this, 0);
                }
            }
                break;

            case TUTORIAL_ID.SHOP:
            {
                // Owning either of these heroes completes the shop tutorial and starts the team
                // guide.
                if (GlobalMonoSingleton<FriendManager>._Get.userData._MyHeros.ContainsCharacterWithConfigId(164) || GlobalMonoSingleton<FriendManager>._Get.userData._MyHeros.ContainsCharacterWithConfigId(178))
                {
                    TSingleton<CoreContext>._Get.SendTutorialCompleted();
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuideFromId(this, TUTORIAL_ID.TEAM);
                }
                else
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuideFromIndex(this, 0);
                }
            }
                break;

            case TUTORIAL_ID.TEAM:
            {
                HeroDataBase heroData = GlobalMonoSingleton<FriendManager>._Get.GetMyCharacterDataBySlotIndex(1);
                // A hero from the tutorial shop in slot 1 completes the team tutorial and moves on
                // to the next-dungeon guide.
                if (heroData != null && TSingleton<DataManager>._Get.IsHeroFromTutorialShop((int)heroData._ID))
                {
                    TSingleton<CoreContext>._Get.SendTutorialCompleted();
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuideFromId(this, TUTORIAL_ID.NEXT_DUNGEON);
                }
                else
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuideFromIndex(this, 0);
                }
            }
                break;

            case TUTORIAL_ID.NEXT_DUNGEON:
            {
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.Show(true);
                guideInterface.ShowGuideFromIndex(this, 0);
            }
                break;

            case TUTORIAL_ID.FRIEND:
            {
                // The friend guide waits behind the next-dungeon guide until dungeon (1, 1) is
                // passed.
                if (!TSingleton<CoreContext>._Get.IsDungeonPassed(1, 1))
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuideFromId(this, TUTORIAL_ID.NEXT_DUNGEON);
                }
                else
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuideFromIndex(this, 0);
                }
            }
                break;

            case TUTORIAL_ID.FRIEND_DUNGEON:
            {
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.Show(true);
                guideInterface.ShowGuideFromIndex(this, 0);
            }
                break;

            case TUTORIAL_ID.ENHANCE_MATERIAL:
            {
                // Completion is reported only when this hero is owned, but the guide restarts at
                // index 0 either way.
                if (GlobalMonoSingleton<FriendManager>._Get.userData._MyHeros.ContainsCharacterWithConfigId(367))
                {
                    TSingleton<CoreContext>._Get.SendTutorialCompleted();
                }
                
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.Show(true);
                guideInterface.ShowGuideFromIndex(this, 0);
            }
                break;
            case TUTORIAL_ID.ENHANCE:
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuideFromIndex(this, 0);
                }
                break;
            case TUTORIAL_ID.ENHANCE_DUNGEON:
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuideFromIndex(this, 0);
                }
                break;
            case TUTORIAL_ID.EQUIP:
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuideFromIndex(this, 0);
                }
                break;

            case TUTORIAL_ID.CHALLENGE:
            {
                // Challenge, PVP, boss and master each need a dungeon passed before their guide
                // opens at step 2: (1, 4), (1, 7), (1, 9) and (2, 14) respectively.
                var endlessCondition = TSingleton<CoreContext>._Get.IsDungeonPassed(1, 4);
                if (endlessCondition)
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuide(this, TUTORIAL_ID.CHALLENGE, 2);
                }
                else
                {
                    InterfaceManager.CloseInterface<GuideInterface>();
                }
            }
                break;

            case TUTORIAL_ID.COMPOSITE:
            {
                // Composite opens the equip guide at step 0.
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.Show(true);
                guideInterface.ShowGuide(this, TUTORIAL_ID.EQUIP, 0);
            }
                break;

            case TUTORIAL_ID.PVP:
            {
                var pvpCondition = TSingleton<CoreContext>._Get.IsDungeonPassed(1, 7);
                if (pvpCondition)
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuide(this, TUTORIAL_ID.PVP, 2);
                }
                else
                {
                    InterfaceManager.CloseInterface<GuideInterface>();
                }
            }
                break;

            case TUTORIAL_ID.BOSS:
            {
                var bossCondition = TSingleton<CoreContext>._Get.IsDungeonPassed(1, 9);
                if (bossCondition)
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuide(this, TUTORIAL_ID.BOSS, 2);
                }
                else
                {
                    InterfaceManager.CloseInterface<GuideInterface>();
                }
            }
                break;

            case TUTORIAL_ID.MASTER:
            {
                var bossCondition = TSingleton<CoreContext>._Get.IsDungeonPassed(2, 14);
                if (bossCondition)
                {
                    var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.Show(true);
                    guideInterface.ShowGuide(this, TUTORIAL_ID.MASTER, 2);
                }
                else
                {
                    InterfaceManager.CloseInterface<GuideInterface>();
                }
            }
                break;

            default:
                break;
        }
    }

    public void CheckGuide()
    {
        // Started by name, so StopCoroutine with the same string can find it.
        StartCoroutine("DelayCheckGuide", 2);
    }

    /// <summary>
    /// Points the guide at the lobby button for the step's action. Each button is looked up by the
    /// name of the handler it sends, and DoGuideStepEnd calls that same handler, so renaming a
    /// handler means changing both places. Actions not listed here show no pointer.
    /// </summary>
    public void DoGuideStepStart(TutorialStep step)
    {
        GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();

        switch (step.action2)
        {
            case Game.Data.TUTORIAL_ACTION2.CLICK_ENTER_DUNGEON_BUTTON:
                Transform dungeonButtonTransform = _CachedGameObject.GetButtonTransfom("OnEnterDungeon");
                guideInterface.ShowPointer(false, dungeonButtonTransform.position);
            break;
            case Game.Data.TUTORIAL_ACTION2.CLICK_MISSION_BUTTON:
                Transform missionButtonTransform = _CachedGameObject.GetButtonTransfom("OnOpenMission");
                guideInterface.ShowPointer(false, missionButtonTransform.position);
            break;
            case Game.Data.TUTORIAL_ACTION2.CLICK_SHOP_BUTTON:
                Transform shopButtonTransform = _CachedGameObject.GetButtonTransfom("OnShop");
                guideInterface.ShowPointer(false, shopButtonTransform.position);
            break;
            case Game.Data.TUTORIAL_ACTION2.CLICK_TEAM_BUTTON:
                Transform teamButtonTransform = _CachedGameObject.GetButtonTransfom("OnEmbattle");
                guideInterface.ShowPointer(false, teamButtonTransform.position);
            break;
            case Game.Data.TUTORIAL_ACTION2.CLICK_FRIEND_BUTTON:
                Transform friendButtonTransform = _CachedGameObject.GetButtonTransfom("OnFriend");
                guideInterface.ShowPointer(false, friendButtonTransform.position);
            break;
            case Game.Data.TUTORIAL_ACTION2.CLICK_CHALLENGE_BUTTON:
                Transform challengeButtonTransform = _CachedGameObject.GetButtonTransfom("OnPVP");
                guideInterface.ShowPointer(false, challengeButtonTransform.position);
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Performs the click the pointer asked for by calling the matching handler directly; actions
    /// not listed do nothing.
    /// </summary>
    public void DoGuideStepEnd(TutorialStep step)
    {
        switch (step.action2)
        {
            case Game.Data.TUTORIAL_ACTION2.CLICK_ENTER_DUNGEON_BUTTON:
                OnEnterDungeon();
            break;
            case Game.Data.TUTORIAL_ACTION2.CLICK_MISSION_BUTTON:
                OnOpenMission();
            break;
            case Game.Data.TUTORIAL_ACTION2.CLICK_SHOP_BUTTON:
                OnShop();
            break;
            case Game.Data.TUTORIAL_ACTION2.CLICK_TEAM_BUTTON:
                OnEmbattle();
            break;
            case Game.Data.TUTORIAL_ACTION2.CLICK_FRIEND_BUTTON:
                OnFriend();
            break;
            case Game.Data.TUTORIAL_ACTION2.CLICK_CHALLENGE_BUTTON:
                OnPVP();
            break;
            default:
            break;
        }
    }
}
