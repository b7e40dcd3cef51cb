/*
 * Shows an equipment reward, either directly or after a short random slot-machine display.
 * Translate picks the mode and the actual item from the server content. OnShowInterface either
 * finishes at once or starts RandomRoutine, which flips through preloaded equipment every 0.15 s
 * while random is true, together with a 2 s TimeEvent. OnRandomComplete, reached from that timer,
 * from OnStopRandom or directly, clears random to end the loop and shows the real item with its
 * description. Hiding the window closes the whole RewardInterface.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Extension.Utils;
using Game.Extension.Time;
using Game.Data;
using Game.Context;
using Game.Extension;

public class RewardEquipmentWindow : InterfaceWindow
{
    private const int MAX_RANDOM_COUNT = 20;

    public UISprite equipmentSprite = null;

    public UISprite rewardSourceSprite = null;

    public ImageGrouper gradesGrouper = null;

    public UILabel resultLabel = null;

    public GameObject submitObject = null;

    public GameObject randomStopObject = null;

    /// <summary>
    /// Pool for the random display, filled once in BeforeStart with at most MAX_RANDOM_COUNT
    /// entries.
    /// </summary>
    private List<EquipData> randomEquipments = new List<EquipData>();

    private bool random = false;

    private EquipData actualEquipment;

    private TimeEvent randomEvent = null;

    protected override void BeforeStart()
    {
        base.BeforeStart();

        // MoveNext in the condition advances the enumerator, so the loop needs no increment; it
        // also ends at the first null entry.
        for (IEnumerator enumerator = TSingleton<DataManager>._Get.GetEquipEnumerator();
             null != enumerator && enumerator.MoveNext(); )
        {
            if (randomEquipments.Count >= MAX_RANDOM_COUNT)
                break;

            if (null == enumerator.Current)
                break;

            randomEquipments.Add((EquipData)enumerator.Current);
        }
    }

    public override void Translate(HashParameters parameters)
    {
        base.Translate(parameters);

        System.Collections.Hashtable content = parameters.Get<System.Collections.Hashtable>("content");
        if (null != content)
        {
            this.random = false;
            System.Collections.Hashtable randomEquipInfo = HashParameters.Get<System.Collections.Hashtable>(content, "EquipMentInfo");
            REWARD_SOURCE_TYPE rewardSourceType = HashParameters.Get<REWARD_SOURCE_TYPE>(content, "source", REWARD_SOURCE_TYPE.NONE);

            // EquipMentInfo marks a random draw: the whole content is stored into the player's
            // equipment, and the first EquipMentID is the item actually won.
            if (null != randomEquipInfo)
            {
                this.random = true;
                GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData._MyEquipments.ReadEquipmentsFromOthers(content);

                System.Collections.ArrayList uniqueIDList = HashParameters.Get<System.Collections.ArrayList>(randomEquipInfo, "UniqueID");
                GeneralUtils.Assert(null != uniqueIDList);

                System.Collections.ArrayList equipmentIDlist = HashParameters.Get<System.Collections.ArrayList>(randomEquipInfo, "EquipMentID");
                uint actualEquipmentID = HashParameters.Get<uint>(equipmentIDlist, 0, 0);
                this.actualEquipment = TSingleton<Game.Data.DataManager>._Get
                    .GetEquipData(actualEquipmentID);
            }
            else
            {
                System.Collections.Hashtable randomEquipment = HashParameters.Get<System.Collections.Hashtable>(content, "EquipMent");
                Game.Context.Item.EquipmentDataBase equipment = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get
                    .userData._MyEquipments.ReadOneEquipmentInfo(randomEquipment);

                // When ReadOneEquipmentInfo yields null, the actual item falls back to
                // default(EquipData).
                this.actualEquipment = null != equipment ? TSingleton<Game.Data.DataManager>._Get
                    .GetEquipData(equipment._ID) : default(EquipData);
            }
        }
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();

        // The stop control is hidden first and shown again only in random mode.
        NGUITools.SetActiveSelf(this.randomStopObject, false);
        if (this.random)
        {
            NGUITools.SetActiveSelf(this.resultLabel.cachedGameObject, false);
            NGUITools.SetActiveSelf(this.submitObject, false);
            NGUITools.SetActiveSelf(this.randomStopObject, true);
            base.StartCoroutine(this.RandomRoutine());
            // The draw ends by itself after 2 s unless OnStopRandom unregisters this event first.
            this.randomEvent = new TimeEvent(2.0f, this.OnRandomComplete);
            TimeEventController.RegisterTimeEvent(this.randomEvent);
        }
        else
        {
            this.OnRandomComplete(null);
        }
    }

    public override void OnHideInterface()
    {
        base.OnHideInterface();

        InterfaceManager.CloseInterface(InterfaceManager.GetInterface<RewardInterface>());
    }

    private void OnRandomComplete(object parameter)
    {
        // Clearing random ends RandomRoutine at its next wake-up, before it draws again, so the
        // real item set below is not overwritten.
        this.random = false;
        NGUITools.SetActiveSelf(this.submitObject, true);
        NGUITools.SetActiveSelf(this.resultLabel.cachedGameObject, true);
        this.gradesGrouper.SetEnabledCount(this.actualEquipment.quality);
        GameLayerInterface.SetLabelText(resultLabel, string.Format(Localization.Localize("UI_REWARD_EQUIP_DESC"), this.actualEquipment.name));

        Interface.ChangeSprite(this.equipmentSprite, this.actualEquipment.atlasName, this.actualEquipment.spriteName);
    }

    private void OnStopRandom()
    {
        // Unregistering first keeps the 2 s event from calling OnRandomComplete a second time.
        TimeEventController.UnregisterTimeEvent(this.randomEvent);
        this.randomEvent = null;
        this.OnRandomComplete(null);
    }

    private IEnumerator RandomRoutine()
    {
        while (this.random)
        {
            // The int overload of Random.Range excludes its upper bound, so index runs from 0 to
            // Count - 1.
            int index = Random.Range(0, this.randomEquipments.Count);
            EquipData equipment = this.randomEquipments[index];

            this.gradesGrouper.SetEnabledCount(equipment.quality);
            Interface.ChangeSprite(this.equipmentSprite, equipment.atlasName, equipment.spriteName);

            yield return new WaitForSeconds(0.15f);
        }
    }
}
