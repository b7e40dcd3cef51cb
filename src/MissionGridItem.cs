/*
 * Shows one mission row: name, description, reward amount and progress text, with completion
 * markers set from the mission's status. COMPLETE and REWARD_RECEIVED both count as complete.
 * SetMissionItemSprite picks the reward icon by reward type and hides the amount label for rewards
 * that are an equipment or a hero, fixed or random.
 */
using UnityEngine;
using Game.Context.Mission;
using Game.Data;
using Game.Extension;

public class MissionGridItem : MonoExtension
{
    /// <summary>
    /// 任务图标
    /// </summary>
    public UISprite missionTypeSprite;
    /// <summary>
    /// 任务奖励图标
    /// </summary>
    public UISprite missionRewardSprite;
    /// <summary>
    /// 任务名称
    /// </summary>
    public UILabel missionNameLabel;
    /// <summary>
    /// 任务描述
    /// </summary>
    public UILabel missionDescLabel;
    /// <summary>
    /// 任务进度
    /// </summary>
    public UILabel missionProgressLabel;
    /// <summary>
    /// 任务奖励
    /// </summary>
    public UILabel missionRewardLabel;
    /// <summary>
    /// 已经领取完任务奖励的Mask
    /// </summary>
    public GameObject completeReceiveRewardMask;
    /// <summary>
    /// 任务已完成的标记
    /// </summary>
    public GameObject completeObject;
    /// <summary>
    /// 任务已完成的打钩
    /// </summary>
    public GameObject completeCheckedObject;

    public void SetMissionItem(Mission mission)
    {
        MISSION_STATUS status = mission._Status;
        // The three flags give: COMPLETE shows the done mark and the check with no mask;
        // REWARD_RECEIVED hides the done mark and shows the check and the mask; any other status
        // hides all three.
        bool complete = (status == MISSION_STATUS.COMPLETE || status == MISSION_STATUS.REWARD_RECEIVED);
        bool receiveKeyReward = (status == MISSION_STATUS.REWARD_RECEIVED);

        NGUITools.SetActiveSelf(completeObject, complete && !receiveKeyReward);
        NGUITools.SetActiveSelf(completeCheckedObject, complete);
        NGUITools.SetActiveSelf(completeReceiveRewardMask, receiveKeyReward);

        SetMissionItemSprite(mission);
        GameLayerInterface.SetLabelText(missionNameLabel, mission._Data.name);
        GameLayerInterface.SetLabelText(missionDescLabel, mission._Data.desc);
        // param1 is shown as the reward amount; for equipment and hero rewards
        // SetMissionItemSprite hides this label, since there param1 is the id used for the icon
        // lookup.
        GameLayerInterface.SetLabelText(missionRewardLabel, mission._Data.param1.ToString());
        // An incomplete mission's progress text gets the current step as {0} and condition1 as the
        // target {1}.
        GameLayerInterface.SetLabelText(missionProgressLabel, complete ? Localization.Localize("UI_MISSION_COMPLETED") :
            string.Format(Localization.Localize("UI_MISSION_REWARD"), mission._Step, mission._Data.condition1));
    }

    private void SetMissionItemSprite(Mission mission)
    {
        // The label is turned back on first, because a branch that hides it leaves it hidden until
        // this method runs again.
        NGUITools.SetActiveSelf(missionRewardLabel.cachedGameObject, true);

        // A reward type with no case keeps the sprite that was set before.
        switch (mission._Data.rewardType)
        {
            case MISSION_REWARD.DIAMONDS:
                Interface.ChangeSprite(missionRewardSprite, "CommonAtlas", "zuanshi1");
                break;
            case MISSION_REWARD.EQUIPMENT:
                EquipData equipData = DataManager._Get.GetEquipData(mission._Data.param1);
                Interface.ChangeSprite(missionRewardSprite, equipData.atlasName, equipData.spriteName);
                NGUITools.SetActiveSelf(missionRewardLabel.cachedGameObject, false);
                break;
            case MISSION_REWARD.GOLD:
                Interface.ChangeSprite(missionRewardSprite, "CommonAtlas", "jinbi1");
                break;
            case MISSION_REWARD.KNIFE_MONEY:
                Interface.ChangeSprite(missionRewardSprite, "BountyHunterAtlas", "gouyu");
                break;
            case MISSION_REWARD.HERO:
                ActorData actorData = DataManager._Get.GetActorData(mission._Data.param1);
                Interface.ChangeSprite(missionRewardSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
                NGUITools.SetActiveSelf(missionRewardLabel.cachedGameObject, false);
                break;
            case MISSION_REWARD.KEY:
                Interface.ChangeSprite(missionRewardSprite, "CommonAtlas", "yaoshi1");
                break;
            case MISSION_REWARD.RAND_EQUIPMENT:
                Interface.ChangeSprite(missionRewardSprite, "CommonAtlas", "zhuangbei");
                NGUITools.SetActiveSelf(missionRewardLabel.cachedGameObject, false);
                break;
            case MISSION_REWARD.RAND_HERO:
                Interface.ChangeSprite(missionRewardSprite, "CommonAtlas", "wujiang");
                NGUITools.SetActiveSelf(missionRewardLabel.cachedGameObject, false);
                break;
        }
    }
}
