/*
 * Shows the rewards handed out after a challenge. Translate reads the RPID and JPID lists of the
 * "content" hashtable into the rank and join reward id lists. OnShowInterface then shows one slot
 * per id and hides the rest. The lists are filled only in Translate, so every slot stays hidden if
 * it has not run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Extension;
using Game.Data;
using Game.Context;
using Game.Extension.Utils;

public class ChallengeRewardResultWindow : InterfaceWindow
{
	public RewardSlot[] joinRewardSlots;

	public RewardSlot[] rankRewardSlots;

	private List<uint> rankRewards = new List<uint>();
	private List<uint> joinRewards = new List<uint>();

	public override void Translate(HashParameters parameters)
	{
		base.Translate(parameters);

		Hashtable content = parameters.Get<Hashtable>("content", null);
		GeneralUtils.Assert(content != null);
		ArrayList rpidList = HashParameters.Get<ArrayList>(content, "RPID");

		if (rpidList != null)
		{
			for (int i = 0; i < rpidList.Count; ++i)
			{
				uint rpid = HashParameters.Get<uint>(rpidList, i);
				// Zero ids are dropped, so a list of [5, 0, 7] fills two slots.
				if (rpid > 0)
				{
					rankRewards.Add(rpid);
				}
			}
		}

		ArrayList jpidList = HashParameters.Get<ArrayList>(content, "JPID");
		if (jpidList != null)
		{
			for (int i = 0; i < jpidList.Count; ++i)
			{
				uint jpid = HashParameters.Get<uint>(jpidList, i);
				if (jpid > 0)
				{
					joinRewards.Add(jpid);
				}
			}
		}
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();
		for (int i = 0; i < rankRewardSlots.Length; ++i)
		{
			// Slot i is active only when there is an i-th id, and ids beyond the number of slots
			// are not shown.
			NGUITools.SetActiveSelf(rankRewardSlots[i]._CachedGameObject, i < rankRewards.Count);

			if (i < rankRewards.Count)
			{
				rankRewardSlots[i].SetReward(i, rankRewards[i]);
			}
		}

		for (int i = 0; i < joinRewardSlots.Length; ++i)
		{
			NGUITools.SetActiveSelf(joinRewardSlots[i]._CachedGameObject, i < joinRewards.Count);
			if (i < joinRewards.Count)
			{
				joinRewardSlots[i].SetReward(i, joinRewards[i]);
			}
		}
	}
}
