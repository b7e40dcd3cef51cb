/*
 * Shows a hero reward in one of three modes that Translate picks from the server content: a direct
 * result, a single random draw or a ten-hero draw. The single draw fills a grid from a weighted
 * shuffle of actors in a quality range. It shifts that grid by one every 0.5 s through a
 * self-renewing TimeEvent until the player takes the result, which ShowResultWindow shows in the
 * character viewer. The ten draw gives each of ten prebuilt RewardCards its real actor and starts
 * their reveals 0.6 s apart. The shop tutorial drives the same handlers through the guide hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Data;
using Game.Context;
using Game.Extension.Utils;
using Game.Context.Friend;
using Game.Extension.Time;
using Game.Extension;

public class RewardHeroWindow : InterfaceWindow, IGuideObject
{
    /// <summary>
    /// Total size of the single-draw candidate list, split evenly over the quality range, and also
    /// the length of the shuffle weight table.
    /// </summary>
    private static int MAX_RANDOM_ACTORS = 30;

    public GameObject heroResultObject = null;

    public CharacterViewer resultViewer = null;

    public ImageGrouper gradesGrouper = null;

    public UILabel nameLabel = null;

    public UILabel randomRangeLabel = null;

    /// <summary>
    /// Ten cards built once in BeforeStart and reused for every ten draw; OnShowInterface indexes
    /// actualActors by the same positions, so a ten draw needs at least ten hero ids.
    /// </summary>
    private RewardCard[] rewardCards;

    public GameObject randomHeroObject = null;

    public UIScrollViewEx scrollView = null;

    public UIGridEx itemGrid = null;

    public GameObject randomTenHerosObject = null;

    public GameObject stopRandomTenHeroObject = null;

    public GameObject receiveRandomTenObject = null;

    public Transform tenTable = null;

    private bool random = false;

    private bool ten = false;

    /// <summary>
    /// Scroll offset for the grid, raised by one on every 0.5 s tick.
    /// </summary>
    private int currentIndex = 0;

    /// <summary>
    /// Shared source for every card's spinning faces, filled once from qualities 2 to 5.
    /// </summary>
    private List<ActorData> randomActorsForTen;

    private List<ActorData> randomActors = null;

    /// <summary>
    /// Real hero ids of a ten draw, in card order.
    /// </summary>
    private List<uint> actualActors = null;

    private uint actualActorID = 0;

    private TimeEvent randomEvent = null;

    /// <summary>
    /// Quality range of a single draw, read from param1 and param2, each defaulting to 1.
    /// </summary>
    private int randomStart = 0;

    private int randomEnd = 0;

    protected override void BeforeStart()
    {
        base.BeforeStart();

        this.randomActors = new List<ActorData>();
        this.randomActorsForTen = new List<ActorData>();
        this.actualActors = new List<uint>();

        // Each call passes 5 as the second argument, the same slot that the single draw fills with
        // its per-quality share.
        this.randomActorsForTen.AddRange(TSingleton<DataManager>._Get.GetActorDataFromQuality(2, 5));
        this.randomActorsForTen.AddRange(TSingleton<DataManager>._Get.GetActorDataFromQuality(3, 5));
        this.randomActorsForTen.AddRange(TSingleton<DataManager>._Get.GetActorDataFromQuality(4, 5));
        this.randomActorsForTen.AddRange(TSingleton<DataManager>._Get.GetActorDataFromQuality(5, 5));

        // The grid creates its items from this prefab and fills each one through OnFillGridItem.
        this.itemGrid._GridItemPrefab = "GUI/Widget/CharacterGridItem";
        this.itemGrid._OnFillGridItem = OnFillGridItem;

        this.rewardCards = new RewardCard[10];

        for (int i = 0; i < 10; i++)
        {
            RewardCard rewardCard = UnityUtils.LoadGenerate<RewardCard>("GUI/Widget/RandomHeroItem");

            // Local position and scale are reset after parenting, so each card sits at tenTable's
            // origin with unit scale.
            rewardCard._CachedTransform.parent = tenTable;
            rewardCard._CachedTransform.localPosition = Vector3.zero;
            rewardCard._CachedTransform.localScale = Vector3.one;

            rewardCards[i] = rewardCard;
        }
    }

    public override void Translate(HashParameters parameters)
    {
        base.Translate(parameters);

        System.Collections.Hashtable content = parameters.Get<System.Collections.Hashtable>("content");
        if (null != content)
        {
            this.ten = HashParameters.Get<bool>(content, "ten", false);
            System.Collections.Hashtable randomHeroInfo = HashParameters.Get<System.Collections.Hashtable>(content, "HeroInfo");

            this.random = false;
            // The stop button of the ten draw is shown only for a ten draw.
            NGUITools.SetActiveSelf(this.stopRandomTenHeroObject, this.ten);

            if (null != randomHeroInfo)
            {
                this.random = true;
                // The received heroes are written into the player's data before any animation
                // plays.
                GlobalMonoSingleton<FriendManager>._Get.userData.ReadOwnedHerosInfo(content, true);

                System.Collections.ArrayList actualActorIDList = HashParameters.Get<System.Collections.ArrayList>(randomHeroInfo, "HeroID");
                System.Collections.ArrayList uniqueIDList = HashParameters.Get<System.Collections.ArrayList>(randomHeroInfo, "UniqueID");

                if (this.ten)
                {
                    NGUITools.SetActiveSelf(this.receiveRandomTenObject, false);
                    this.actualActors.Clear();

                    // Every HeroID entry is kept in order; uniqueIDList is only logged.
                    for (int i=0; i<actualActorIDList.Count; i++)
                    {
                        Debug.Log("#Receive hero uniqueID: " + HashParameters.Get<uint>(uniqueIDList, i) + ", ID: " + HashParameters.Get<uint>(actualActorIDList, i));
                        this.actualActors.Add(HashParameters.Get<uint>(actualActorIDList, i));
                    }
                }
                else
                {
                    Debug.Log("#Receive hero uniqueID: " + HashParameters.Get<uint>(uniqueIDList, 0) + ", ID: " + HashParameters.Get<uint>(actualActorIDList, 0));
                    this.randomStart = HashParameters.Get<int>(content, "param1", 1);
                    this.randomEnd = HashParameters.Get<int>(content, "param2", 1);
                    this.actualActorID = HashParameters.Get<uint>(actualActorIDList, 0);

                    int totalActorCount = MAX_RANDOM_ACTORS;
                    // Per-quality share of the candidates: param1 3 and param2 5 give 30 / 3 = 10
                    // per quality, and a single quality gets all 30.
                    int average = totalActorCount / (this.randomEnd - this.randomStart + 1);
                    this.randomActors.Clear();

                    for (int i = this.randomStart; i <= this.randomEnd; i++)
                    {
                        this.randomActors.AddRange(TSingleton<DataManager>._Get
                            .GetActorDataFromQuality(i, average));
                    }

                    // One random weight from 1 to 1999 per table slot, because Range(1, 2000)
                    // excludes 2000.
                    int[] randomWeight = new int[MAX_RANDOM_ACTORS];
                    for (int i = 0; i < MAX_RANDOM_ACTORS; i++)
                    {
                        randomWeight[i] = UnityEngine.Random.Range(1, 2000);
                    }

                    // Sorting by these weights shuffles the candidates, heaviest first; an actor's
                    // weight is the slot at RolePID modulo 30, so RolePID 47 uses slot 17, and
                    // actors that share a remainder share a weight.
                    randomActors.Sort((x, y)
                        =>
                        {
                            if (x.RolePID == y.RolePID)
                                return 0;
                            else
                                return randomWeight[x.RolePID % randomWeight.Length] > randomWeight[y.RolePID % randomWeight.Length] ? -1 : 1;
                        });
                }
            }
            else
            {
                // Without HeroInfo the content describes one hero directly, and no animation is
                // played.
                Game.Context.Item.HeroDataBase hero = GlobalMonoSingleton<FriendManager>._Get.userData.ReadOneHeroInfo(content);
                GeneralUtils.Assert(null != hero);
                this.actualActorID = hero._ID;
            }
        }
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();

        if (this.random)
        {
            if (this.ten)
            {
                NGUITools.SetActiveSelf(this.randomHeroObject, false);
                NGUITools.SetActiveSelf(this.randomTenHerosObject, true);
                NGUITools.SetActiveSelf(this.heroResultObject, false);


                // Card i starts after 0.6 * i s, so the last card (i = 9) starts at 5.4 s and
                // shows its actor at 6.7 s, once the card's own 1.3 s is added.
                for (int i = 0; i < this.rewardCards.Length; i++)
                {
                    this.rewardCards[i].rewardCardType = REWARD_CARD_TYPE.HERO;
                    this.rewardCards[i].actorSource = this.randomActorsForTen;
                    this.rewardCards[i].actualActor = TSingleton<DataManager>._Get.GetActorData(this.actualActors[i]);

                    this.rewardCards[i].ShowCard(0.6f * i);
                }
            }
            else
            {
                NGUITools.SetActiveSelf(this.heroResultObject, false);
                NGUITools.SetActiveSelf(randomTenHerosObject, false);
                NGUITools.SetActiveSelf(this.randomHeroObject, true);

                this.itemGrid.Create(this.scrollView, 3);

                string rangeQuality = string.Empty;
                // The range label reads "3" for a single quality and "3~5" for a range.
                if (this.randomStart == this.randomEnd)
                {
                    rangeQuality = string.Format("{0}", this.randomStart);
                }
                else
                {
                    rangeQuality = string.Format("{0}~{1}", this.randomStart, this.randomEnd);
                }

                GameLayerInterface.SetLabelText(randomRangeLabel, string.Format(Localization.Localize("UI_REWARD_RANDHERO"), rangeQuality));

                // Starts the 0.5 s tick chain, which runs until OnGetRandomHero or OnHideInterface
                // unregisters it.
                this.StartRandomEvent(null);
            }
        }
        else
        {
            this.ShowResultWindow();
        }

        // Runs in every mode, so the tutorial can attach to whichever screen is up.
        this.CheckGuide();
    }

    public override void OnHideInterface()
    {
        // The tick chain registers itself again on each tick, so it is stopped here before the
        // window hides.
        TimeEventController.UnregisterTimeEvent(this.randomEvent);
        this.randomEvent = null;

        base.OnHideInterface();

        if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
        {
            GuideInterface guidewindow = InterfaceManager.GetInterface<GuideInterface>();
            guidewindow.RemoveGuideListener(this);
        }
    }

    private void OnStopRandomTenHero()
    {
        // Skips every card to its final face and swaps the stop button for the receive button.
        for (int i = 0; i < this.rewardCards.Length; i++)
        {
            this.rewardCards[i].ShowCardImmediately();
        }

        NGUITools.SetActiveSelf(this.stopRandomTenHeroObject, false);
        NGUITools.SetActiveSelf(this.receiveRandomTenObject, true);
    }

    private void OnGetRandomHero()
    {
        // A ten draw has no result window, so taking it closes the whole reward page.
        if (this.ten)
        {
            this.OnAcceptHeroResult();
        }
        else
        {
            // Unregistering stops the grid ticking before the result replaces it.
            TimeEventController.UnregisterTimeEvent(this.randomEvent);
            this.randomEvent = null;
            this.ShowResultWindow();
        }
    }

    private void OnAcceptHeroResult()
    {
        // Closes the parent RewardInterface, whose hide handler also hides its reward windows.
        InterfaceManager.CloseInterface(InterfaceManager.GetInterface<RewardInterface>());
    }

    private void ShowResultWindow()
    {
        NGUITools.SetActiveSelf(this.randomHeroObject, false);
        NGUITools.SetActiveSelf(this.randomTenHerosObject, false);
        NGUITools.SetActiveSelf(this.heroResultObject, true);

        this.resultViewer.LoadCharacter(this.actualActorID, true);
        ActorData actor = TSingleton<DataManager>._Get.GetActorData(this.actualActorID);
        GameLayerInterface.SetLabelText(this.nameLabel, actor.RoleName);
        this.gradesGrouper.SetEnabledCount(actor.RoleQuality);
    }

    private void OnFillGridItem(UIGridItem gridItem)
    {
        // Adding currentIndex rotates the list, so each refresh shifts every item by one; with 30
        // actors, item 2 at currentIndex 29 shows actor (2 + 29) % 30 = 1.
        int actualIndex = (gridItem.index + this.currentIndex) % this.randomActors.Count;

        CharacterGridItem characterItem = gridItem.GetComponent<CharacterGridItem>();
        // Without the drag script and the collider, the items can neither scroll the view nor take
        // clicks.
        UnityUtils.RemoveComponents<UIDragScrollView>(characterItem._CachedGameObject);
        UnityUtils.RemoveComponents<BoxCollider>(characterItem._CachedGameObject);

        GameLayerInterface.SetLabelText(characterItem.characterLevelLabel, string.Empty);
        GameLayerInterface.SetLabelText(characterItem.characterEnhanceLevelLabel, string.Empty);
        NGUITools.SetActiveSelf(characterItem.statusSprite.cachedGameObject, false);

        characterItem.SetActor(this.randomActors[actualIndex]);
    }

    private void StartRandomEvent(object parameter)
    {
        this.currentIndex++;
        this.itemGrid.RefreshGridItems();

        // Each tick schedules the next one 0.5 s later and keeps it in randomEvent, so only the
        // newest event has to be unregistered to end the chain.
        this.randomEvent = new TimeEvent(0.5f, (x) => { this.StartRandomEvent(null); }, parameter);
        TimeEventController.RegisterTimeEvent(this.randomEvent);
    }

    #region Delegation

    public void CheckGuide()
    {
        if (CoreContext._Get._TutorialId != TUTORIAL_ID.SHOP)
            return;

        GuideInterface guidewindow = InterfaceManager.GetInterface<GuideInterface>();
        guidewindow.MoveToFront();
        guidewindow.ShowNextGuide(this);
    }

    public void DoGuideStepStart(TutorialStep step)
    {
        switch (step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_RANDOM_HERO_BUTTON:
                {
                    // Buttons are found by the name of their handler method, so renaming
                    // OnGetRandomHero or OnAcceptHeroResult breaks these steps.
                    Transform randomButton = UnityUtils.GetButtonTransfom(this._CachedGameObject, "OnGetRandomHero", true);
                    GuideInterface guidewindow = InterfaceManager.GetInterface<GuideInterface>();
                    guidewindow.ShowPointer(false, randomButton.position);
                }
                break;

            case TUTORIAL_ACTION2.CLICK_RANDOM_HERO_CONFIRM:
                {
                    Transform confirmButton = UnityUtils.GetButtonTransfom(this._CachedGameObject, "OnAcceptHeroResult", true);
                    GuideInterface guidewindow = InterfaceManager.GetInterface<GuideInterface>();
                    guidewindow.ShowPointer(false, confirmButton.position);
                }
                break;
        }
    }

    public void DoGuideStepEnd(TutorialStep step)
    {
        switch (step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_RANDOM_HERO_BUTTON:
                {
                    // Ending the step runs the button's handler directly, then moves the guide to
                    // its next step.
                    this.OnGetRandomHero();

                    GuideInterface guidewindow = InterfaceManager.GetInterface<GuideInterface>();
                    guidewindow.ShowNextGuide();
                }
                break;

            case TUTORIAL_ACTION2.CLICK_RANDOM_HERO_CONFIRM:
                {
                    this.OnAcceptHeroResult();

                    GuideInterface guidewindow = InterfaceManager.GetInterface<GuideInterface>();
                    guidewindow.ShowNextGuide();
                }
                break;

            default:
                break;
        }
    }

    #endregion
}
