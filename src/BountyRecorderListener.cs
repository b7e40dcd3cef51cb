/*
 * Watches recorded game actions and, when an action matches the MONEY hunter's current mission,
 * asks BountyHunters to complete that mission. OnRecord reads the mission ID, builds the handler
 * table on first use, looks up the mission record, and dispatches only when the recorded action
 * equals its arg1. Every registered handler sends the same completion request with no callback.
 */
using System;
using System.Collections.Generic;

using Game;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context;
using Game.Context.Friend;
using Game.Context.DataCommunication;

public class BountyRecorderListener : Recorder.RecorderListener
{
    private BountyMonsterData monsterData;
    private Dictionary<LOGIC_ACTION, Action<HashParameters>> handlers;

    protected override void DisposeManaged()
    {
        GeneralUtils.Destroy(ref handlers);
        base.DisposeManaged();
    }

    public override void OnRecord(HashParameters parameters)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        uint bountyID = userData._BountyHunters.GetID(BOUNTY_HUNTERS.MONEY);
        // An ID of 0 means the MONEY slot has no mission, so there is nothing to match.
        if (bountyID == 0) return;

        EnsureHandlers();

        monsterData = Game.Extension.TSingleton<DataManager>._Get.GetBountyMonsterData(bountyID);
        LOGIC_ACTION logic = parameters.Get<LOGIC_ACTION>("action", LOGIC_ACTION.NONE);
        // The action enum is compared numerically with arg1, so the mission record must store the
        // enum's numeric value; NONE counts as no action.
        if (logic == LOGIC_ACTION.NONE || (uint)logic != monsterData.arg1)
        {
            return;
        }

        // The indexer requires the matched action to be one registered in EnsureHandlers.
        handlers[logic](parameters);
    }

    private void EnsureHandlers()
    {
        if (null != handlers) return;

        handlers = new Dictionary<LOGIC_ACTION, Action<HashParameters>>();

        handlers.Add(LOGIC_ACTION.ENHANCE, HandleEnhanceRecord);
        handlers.Add(LOGIC_ACTION.SYNTHESIS, HandleSynthesisRecord);
        handlers.Add(LOGIC_ACTION.PVP, HandlePVPRecord);
    }

    private void HandleEnhanceRecord(HashParameters parameters)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
        userData._BountyHunters.AskCompleteBountyMission(BOUNTY_HUNTERS.MONEY, null);
    }

    private void HandleSynthesisRecord(HashParameters parameters)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
        userData._BountyHunters.AskCompleteBountyMission(BOUNTY_HUNTERS.MONEY, null);
    }

    private void HandlePVPRecord(HashParameters parameters)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
        userData._BountyHunters.AskCompleteBountyMission(BOUNTY_HUNTERS.MONEY, null);
    }
}
