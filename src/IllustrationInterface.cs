/*
 * Hero catalogue page with one tab per actor category. BeforeStart tags each tab with its category
 * and sets the grid fill callback. OnShowInterface resets the first tab, requests the user's
 * fragments, and selects that tab once they arrive. Selecting a tab runs UpdateIllustrationList,
 * which keeps the visible, active actors of that category, rebuilds the grid, and updates the
 * label, owned count and icon. Picking a character either exchanges its hero fragments through the
 * server or opens the hero preview.
 */
using System.Collections;
using System.Collections.Generic;

public class IllustrationInterface : InterfacePage {

    public UIGridEx itemGrid;
    public UIScrollViewEx scrollView;
    public UISprite[] skillIcons;
    public UITabItem[] tabItems;
    public UILabel selectedLabel;
    public UILabel ownedNumLabel;
    public UISprite selectedIcon;

    private Game.Data.ActorData[] currentActors;

    protected override void BeforeStart() {
        base.BeforeStart();
        this.itemGrid._GridItemPrefab = "GUI/Widget/IllustrationGridItem";
        this.itemGrid._OnFillGridItem = new System.Action<UIGridItem>(this.OnFillGridItem);
        for (int i = 0; i < this.tabItems.Length; i++) {
            // Tab i is given category i + 1, so the first tab is category 1. UpdateSelectedInfo
            // relies on this numbering to pick the label key and icon.
            this.tabItems[i].userData = (Game.Data.ACTOR_CATEGORY)(i + 1);
            this.tabItems[i]._OnTabSelected = new System.Action<object>(this.OnSelectTab);
        }
    }

    public override void OnShowInterface() {
        base.OnShowInterface();
        this.tabItems[0].ForceInit(false);
        // The first tab is selected only after the fragments arrive, so its list and the later
        // exchange checks use current fragment data.
        GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData._MyFragments.RequestFragments(delegate
        {
            this.tabItems[0].SetSelected(true);
        });
    }

    public override void OnHideInterface() {
        this.tabItems[0].ForceInit(false);
        base.OnHideInterface();
    }

    private void UpdateIllustrationList(Game.Data.ACTOR_CATEGORY category) {
        int actorCount = 0;
        this.currentActors = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetActorDataFromCategory(category);
        this.currentActors = this.FilterOutInvisible(this.currentActors);
        if (this.currentActors != null) {
            actorCount = this.currentActors.Length;
        }
        this.itemGrid.Create(this.scrollView, actorCount);
        this.UpdateSelectedInfo((int)category);
    }

    private void UpdateSelectedInfo(int category) {
        GameLayerInterface.SetLabelText(this.selectedLabel, Localization.Localize("UI_ILLUSTRATION_TAB" + category.ToString()));
        int ownedCount = 0;
        // Counts the actors the user holds or has held. For example, 12 of 30 shows "12/30".
        for (int i = 0; i < this.currentActors.Length; i++) {
            if (GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData.ContainsOrHadHero(this.currentActors[i].RolePID)) {
                ownedCount++;
            }
        }
        GameLayerInterface.SetLabelText(this.ownedNumLabel, string.Format("{0}/{1}", ownedCount, this.currentActors.Length.ToString()));
        string[] array = new string[]
        {
            "shuguo",
            "weiguo",
            "wuguo",
            "qunxiong"
        };
        // Only categories 1 to 4 have an icon here; category 1 maps to index 0.
        this.selectedIcon.spriteName = array[category - 1];
    }

    private Game.Data.ActorData[] FilterOutInvisible(Game.Data.ActorData[] actors) {
        List<Game.Data.ActorData> list = new List<Game.Data.ActorData>();
        for (int i = 0; i < actors.Length; i++) {
            // An actor is kept only if its visible value is nonzero and isActivity is true.
            if (actors[i].visible != 0 && actors[i].isActivity) {
                list.Add(actors[i]);
            }
        }
        return list.ToArray();
    }

    private void OnFillGridItem(UIGridItem item) {
        item._OnSelect = new System.Action<object>(this.OnSelectCharacter);
        Game.Data.ActorData actorData = this.currentActors[item.index];
        // The actor is stored on the grid item so that OnSelectCharacter receives it as val.
        item.userData = actorData;
        IllustrationGridItem component = item.GetComponent<IllustrationGridItem>();
        component.SetActor(actorData);
    }

    private void OnSelectTab(object val) {
        // The value arriving here is the category that BeforeStart stored on the tab.
        Game.Data.ACTOR_CATEGORY category = (Game.Data.ACTOR_CATEGORY)(int)val;
        this.UpdateIllustrationList(category);
    }

    private void OnSelectCharacter(object val) {
        Game.Data.ActorData actorData = (Game.Data.ActorData)val;
        uint rolePID = actorData.RolePID;
        Game.Context.Friend.UserData userData = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData;
        // If the hero's fragments can be exchanged, the fragment's unique ID is sent for exchange.
        // Otherwise the hero preview opens.
        if (userData._MyFragments.CanExchange(Game.Context.Item.FRAGMENT_TYPE.HERO, rolePID)) {
            Game.Context.Item.FragmentDataBase fragment = userData._MyFragments.GetFragment(Game.Context.Item.FRAGMENT_TYPE.HERO, actorData.RolePID);
            Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendExchangeItem(HashParameters.Build(new object[]
            {
                "fragmentID",
                fragment._UniqueID,
                "onSuccess",
                new System.Action<System.Collections.Hashtable>(delegate(Hashtable message)
                {
                    Hashtable hashtable = HashParameters.Get<Hashtable>(message, "data", null);
                    if (hashtable != null) {
                        // The returned hero data updates the user data before the delayed refresh
                        // below.
                        userData.ReadOneHeroInfo(hashtable);
                        // The refresh is delayed by one step so the grid and the owned count redraw
                        // after ReadOneHeroInfo has updated the owned state.
                        this.DelayAction(new System.Action(delegate
                        {
                            this.itemGrid.RefreshGridItems();
                            this.UpdateSelectedInfo((int)actorData.category);
                        }), 1);
                    }
                })
            }));
        }
        else {
            this.OnPreviewItem(rolePID);
        }
    }

    private void OnPreviewItem(uint itemID) {
        InterfaceManager.ShowInterface<ItemPreviewInterface>(true);
        InterfaceManager.DispatchEvent("Activate.Preview", HashParameters.Build(new object[]
        {
            "type",
            ITEM_PREVIEW_TYPE.HERO,
            "ID",
            itemID
        }));
    }
}
