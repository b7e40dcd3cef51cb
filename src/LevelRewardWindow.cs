/*
 * Runs the end-of-level reward pick: reward entries arrive as hashtables, fly into one box, and
 * that box is then split into one closed box per entry for the player to choose from. A chosen box
 * triggers a server request; on success the first remaining entry is shown in the chosen box, the
 * rest in the other boxes, and that entry moves from rewardDataList into rewardReceived. While at
 * least two entries remain and one is not showOnly, a gold-priced retry gathers the boxes and
 * spreads them again for another pick. selectedBoxIndex and rewardDataList carry state between
 * these steps.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Extension;
using Game.Extension.Utils;
using UnityEngine;

public class LevelRewardWindow : InterfaceWindow
{
	public LevelResultRewardItem[] levelRewardItems;

	public LevelResultRewardBox[] levelRewardBoxes;

	public LevelResultPlayerRewardInfo playerInfo;

	public UILabel retryCostLabel;

	public GameObject promptText;

	public GameObject nextButton;

	public GameObject retryButton;

	private int selectedBoxIndex;

	/// <summary>
	/// Entries still to be won; entry i is bound to levelRewardItems[i] and keeps that widget after
	/// earlier entries are removed, so the item array must be at least as long as the first list.
	/// </summary>
	private List<LevelResultRewardData> rewardDataList = new List<LevelResultRewardData>();

	private List<LevelResultRewardData> rewardReceived = new List<LevelResultRewardData>();

	/// <summary>
	/// Shared y for the box row; items tween to just above it.
	/// </summary>
	private float boxStartY = -140f;

	/// <summary>
	/// Gold amount shown on the retry label and checked in OnRetry.
	/// </summary>
	private static uint RETRY_COST = 45u;

	protected override void BeforeStart()
	{
		base.BeforeStart();
		// Hands this same list to LevelInterface by name; it is only ever added to here, never
		// replaced.
		InterfaceManager.RegisterVariable<LevelInterface, LevelRewardWindow>("rewardReceived", rewardReceived);
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();
		promptText.SetActive(false);
		nextButton.SetActive(false);
		retryButton.SetActive(false);
		NGUITools.SetActiveSelf(playerInfo._CachedGameObject, false);
		for (int i = 0; i < levelRewardItems.Length; i++)
		{
			NGUITools.SetActiveSelf(levelRewardItems[i]._CachedGameObject, false);
		}
		// Box 0 starts alone at (0, -140) as the single box the items drop into.
		levelRewardBoxes[0].transform.localPosition = Vector3.up * boxStartY;
		for (int j = 0; j < levelRewardBoxes.Length; j++)
		{
			levelRewardBoxes[j].EnableSelect(false);
			NGUITools.SetActiveSelf(levelRewardBoxes[j]._CachedGameObject, j == 0);
		}
	}

	public void SetRewardData(ArrayList rewardList)
	{
		// A null list skips this window and shows the summary directly.
		if (rewardList == null)
		{
			InterfaceManager.ShowInterface<LevelSummaryInterface>(true);
			return;
		}
		Show(true);
		Hashtable hashtable = null;
		LevelResultRewardData levelResultRewardData = null;
		rewardDataList.Clear();
		for (int i = 0; i < rewardList.Count; i++)
		{
			hashtable = rewardList[i] as Hashtable;
			levelResultRewardData = new LevelResultRewardData();
			levelResultRewardData.type = (LOOT_TYPE)HashParameters.Get(hashtable, "LootType", (byte)0);
			levelResultRewardData.param1 = HashParameters.Get(hashtable, "Param1", 0u);
			levelResultRewardData.param2 = HashParameters.Get(hashtable, "Param2", 0u);
			levelResultRewardData.showOnly = HashParameters.Get(hashtable, "ShowOnly", false);
			rewardDataList.Add(levelResultRewardData);
		}
		ShowRewardItems();
	}

	/// <summary>
	/// Records which box was clicked and locks every box before asking the server; the request
	/// carries no box index, so the chosen box only decides where the result is drawn.
	/// </summary>
	private void SelectBox(LevelResultRewardBox box)
	{
		for (int i = 0; i < levelRewardBoxes.Length; i++)
		{
			if (levelRewardBoxes[i] == box)
			{
				selectedBoxIndex = i;
			}
			levelRewardBoxes[i].EnableSelect(false);
		}
		TSingleton<DataCommunicationManager>._Get.SendGetBoxItem(HashParameters.Build("onSuccess", new System.Action<Hashtable>(OnGetItemSuccessfully), "onFailed", new System.Action<Hashtable>(OnGetItemFailed)));
	}

	private void OnGetItemSuccessfully(Hashtable message)
	{
		// The equipment and hero info in the reply are read into the player's data; equipment
		// properties are stored on entry 0 for its display.
		Hashtable h = HashParameters.Get<Hashtable>(message, "data", null);
		int wonIndex = 0;
		Hashtable hashtable = HashParameters.Get<Hashtable>(h, "EquipMent", null);
		if (hashtable != null)
		{
			GlobalMonoSingleton<FriendManager>._Get.userData._MyEquipments.ReadOneEquipmentInfo(hashtable);
			rewardDataList[wonIndex].extra1 = HashParameters.Get(hashtable, "Property_1", (ushort)0);
			rewardDataList[wonIndex].extra2 = HashParameters.Get(hashtable, "Property_2", (ushort)0);
		}
		GlobalMonoSingleton<FriendManager>._Get.userData.ReadOneHeroInfo(h);
		OpenBox(wonIndex, selectedBoxIndex, true);
		OpenRemainedBoxes(wonIndex);
		rewardReceived.Add(rewardDataList[wonIndex]);
		// The win always comes from entry 0 (wonIndex is fixed at 0). That entry goes into the box
		// the player chose, and every other entry is revealed in the remaining boxes.
		if (Game.Data.TUTORIAL_ID.ENHANCE_MATERIAL == TSingleton<CoreContext>._Get._TutorialId || !GlobalMonoSingleton<FriendManager>._Get.userData._MyHeros.ContainsCharacterWithConfigId(367u))
		{
			// Scans every entry, not just the won one, for the hero reward.
			for (int i = 0; i < rewardDataList.Count; i++)
			{
				if (rewardDataList[i].type == LOOT_TYPE.LT_HERO && rewardDataList[i].param1 == 367u)
				{
					TSingleton<CoreContext>._Get.SendTutorialCompleted();
					break;
				}
			}
		}
		if (Game.Data.TUTORIAL_ID.ENHANCE_DUNGEON == TSingleton<CoreContext>._Get._TutorialId)
		{
			for (int j = 0; j < rewardDataList.Count; j++)
			{
				if (rewardDataList[j].type == LOOT_TYPE.LT_EQUIPMENT && rewardDataList[j].param1 == 7u)
				{
					TSingleton<CoreContext>._Get.SendTutorialCompleted();
					break;
				}
			}
		}
		// Removed only after the boxes are opened, because OpenRemainedBoxes indexes the list with
		// the won entry still at 0; what is left is the pool for a retry.
		rewardDataList.RemoveAt(wonIndex);
		NGUITools.SetActiveSelf(promptText, false);
		NGUITools.SetActiveSelf(retryButton, false);
	}

	private void OnGetItemFailed(Hashtable message)
	{
		// Any failure ends the reward flow by returning to the lobby.
		OnReturnToLobbyFromOtherScenes();
	}

	private void OpenBox(int dataIndex, int boxIndex, bool selected)
	{
		NGUITools.SetActiveSelf(rewardDataList[dataIndex].rewardItem._CachedGameObject, true);
		// The item is moved to the box's world position; the flag tells it whether it is the
		// chosen one.
		rewardDataList[dataIndex].rewardItem.SetPosition(levelRewardBoxes[boxIndex].transform.position, selected);
		if (selected)
		{
			levelRewardBoxes[boxIndex].Open(true);
			AudioClip clip = UnityUtils.Load<AudioClip>("Audio/SFX/SFX_UI_DropBoxOpen", false);
			GlobalMonoSingleton<AudioManager>._Get.PlaySfx(0, clip);
		}
		else
		{
			levelRewardBoxes[boxIndex].OpenDisabled();
		}
	}

	private void OpenRemainedBoxes(int selectedDataIndex)
	{
		int boxIndex = 0;
		for (int i = 0; i < rewardDataList.Count; i++)
		{
			if (i != selectedDataIndex)
			{
				// Advances to the next box that is not the chosen one, continuing from the last
				// used box so each entry gets its own. With three entries and box 1 chosen: entry
				// 1 gets box 0, then box 1 is skipped and entry 2 gets box 2.
				for (; boxIndex < levelRewardBoxes.Length; boxIndex++)
				{
					if (boxIndex != selectedBoxIndex)
					{
						break;
					}
				}
				OpenBox(i, boxIndex++, false);
			}
		}
		// Calls ItemMoveDoneHandler by name after 0.5 s.
		UnityUtils.Invoke(this, "ItemMoveDoneHandler", 0.5f, 0f);
	}

	private void ItemMoveDoneHandler()
	{
		// Runs after the won entry is removed: three starting entries leave two, so retry can be
		// offered; after a second pick one is left and it cannot.
		if (rewardDataList.Count > 1)
		{
			for (int i = 0; i < rewardDataList.Count; i++)
			{
				if (!rewardDataList[i].showOnly)
				{
					NGUITools.SetActiveSelf(retryButton, true);
					GameLayerInterface.SetLabelText(retryCostLabel, RETRY_COST.ToString());
					break;
				}
			}
		}
		NGUITools.SetActiveSelf(nextButton, true);
		// On the tutorial level, the guide is brought forward to its next step and completion is
		// reported.
		if (Constant._TutorialLevelId == LevelManager._CurrentId)
		{
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.MoveToFront();
			guideInterface.ShowNextGuide();
			TSingleton<CoreContext>._Get.SendTutorialCompleted();
		}
	}

	private void ShowRewardItems()
	{
		for (int i = 0; i < rewardDataList.Count; i++)
		{
			rewardDataList[i].rewardItem = levelRewardItems[i];
			levelRewardItems[i].Init(rewardDataList[i]);
			LevelResultRewardItem rewardItem = levelRewardItems[i];
			// Start slots spread right to left: item 0 at x 192, item 1 at 0, item 2 at -192.
			Vector3 moveFrom = new Vector3(192 - i * 192, 150f, -1f);
			// Each item moves to just above the box and fades from 1 to 0 in the same 0.2 s
			// window; the move effect's first callback hides the item.
			TweenMoveShowEffect hideEffect = Interface.AddEffect<TweenMoveShowEffect>(levelRewardItems[i]._CachedGameObject, true, delegate
			{
				rewardItem.Hide();
			}, delegate(object obj)
			{
				TweenMoveShowEffect tweenMoveShowEffect = (TweenMoveShowEffect)obj;
				tweenMoveShowEffect._MoveFrom = moveFrom;
				tweenMoveShowEffect._MoveTo = new Vector3(0f, boxStartY + 3f, -1f);
				tweenMoveShowEffect._LastTime = 0.2f;
				tweenMoveShowEffect._DelayTime = 2.3f + (float)i * 0.2f;
			});
			Interface.AddEffect<TweenAlphaEffect>(levelRewardItems[i]._CachedGameObject, true, null, delegate(object obj)
			{
				TweenAlphaEffect tweenAlphaEffect = (TweenAlphaEffect)obj;
				tweenAlphaEffect._AlphaFrom = 1f;
				tweenAlphaEffect._AlphaTo = 0f;
				tweenAlphaEffect._LastTime = 0.2f;
				tweenAlphaEffect._DelayTime = 2.3f + (float)i * 0.2f;
			}, hideEffect);
		}
		StartCoroutine(ShowRewardBoxesCoroutine());
	}

	private void ShowRewardBoxes()
	{
		promptText.SetActive(true);
		// Centres the row on x 0 with 200 spacing: three entries give -200, 0, 200; one entry
		// gives 0.
		float boxX = -(float)(rewardDataList.Count - 1) * 200f * 0.5f;
		Vector3 moveFrom = Vector3.up * boxStartY;
		for (int i = 0; i < levelRewardBoxes.Length; i++)
		{
			NGUITools.SetActiveSelf(levelRewardBoxes[i]._CachedGameObject, false);
			levelRewardBoxes[i].Close();
			// Boxes beyond the entry count stay hidden, and all are closed first so a retry starts
			// from closed boxes.
			if (i < rewardDataList.Count)
			{
				NGUITools.SetActiveSelf(levelRewardBoxes[i]._CachedGameObject, true);
				Interface.AddEffect<TweenMoveShowEffect>(levelRewardBoxes[i]._CachedGameObject, true, delegate(object obj)
				{
					ShowInterfaceEffect showInterfaceEffect = (ShowInterfaceEffect)obj;
				}, delegate(object obj)
				{
					TweenMoveShowEffect tweenMoveShowEffect = (TweenMoveShowEffect)obj;
					tweenMoveShowEffect._MoveFrom = moveFrom;
					tweenMoveShowEffect._MoveTo = new Vector3(boxX, boxStartY, 0f);
					tweenMoveShowEffect._LastTime = 0.2f;
				});
				boxX += 200f;
			}
		}
	}

	private void OnRetry()
	{
		uint money = GlobalMonoSingleton<FriendManager>._Get.userData.GetMoney(MONEY_TYPE.MT_GOLD);
		// With too little gold only a message is shown and the pick results stay as they are.
		if (money < RETRY_COST)
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("MSG_ERROR_MONEY_GOLD"), MESSAGE_BOX_TYPE.OK, null);
			return;
		}
		// Next stays hidden until ItemMoveDoneHandler shows it after the following pick.
		NGUITools.SetActiveSelf(nextButton, false);
		StartCoroutine(RetryRoutine());
	}

	private void OnSkip()
	{
		// The tutorial level leaves for the lobby instead of going to the summary.
		if (LevelManager._CurrentId == Constant._TutorialLevelId)
		{
			OnReturnToLobbyFromOtherScenes();
		}
		else
		{
			InterfaceManager.DispatchEvent("Activate.Summary", null);
		}
	}

	/// <summary>
	/// Hides the results, slides every box back to the centre, waits out that 0.2 s tween, spreads
	/// the boxes for the remaining entries, and unlocks selection once the spread has had time to
	/// finish.
	/// </summary>
	private IEnumerator RetryRoutine()
	{
		NGUITools.SetActiveSelf(retryButton, false);
		NGUITools.SetActiveSelf(playerInfo._CachedGameObject, false);
		for (int i = 0; i < levelRewardItems.Length; i++)
		{
			NGUITools.SetActiveSelf(levelRewardItems[i]._CachedGameObject, false);
		}
		for (int i = 0; i < levelRewardBoxes.Length; i++)
		{
			NGUITools.SetActiveSelf(levelRewardBoxes[i]._CachedGameObject, true);
			Interface.AddEffect<TweenMoveShowEffect>(levelRewardBoxes[i]._CachedGameObject, true, null, delegate(object obj)
			{
				TweenMoveShowEffect tweenMoveShowEffect = (TweenMoveShowEffect)obj;
				tweenMoveShowEffect._MoveFrom = levelRewardBoxes[i]._CachedTransform.localPosition;
				tweenMoveShowEffect._MoveTo = new Vector3(0f, boxStartY, 0f);
				tweenMoveShowEffect._LastTime = 0.2f;
			});
		}
		yield return new WaitForSeconds(0.2f);
		ShowRewardBoxes();
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < levelRewardBoxes.Length; i++)
		{
			levelRewardBoxes[i].EnableSelect(true);
		}
	}

	/// <summary>
	/// Box 0 stays open for 3 s while the items drop in: with three items the last move starts at
	/// 2.3 + 2 × 0.2 = 2.7 s and ends at 2.9 s. It then closes, is split into the row, and
	/// selection is unlocked 0.5 s later.
	/// </summary>
	private IEnumerator ShowRewardBoxesCoroutine()
	{
		levelRewardBoxes[0].Open(false);
		yield return new WaitForSeconds(3f);
		levelRewardBoxes[0].Close();
		yield return new WaitForSeconds(0.5f);
		ShowRewardBoxes();
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < levelRewardBoxes.Length; i++)
		{
			levelRewardBoxes[i].EnableSelect(true);
		}
	}
}
