/*
 * Plain value structs. Two carry bounty reward and monster data, and one records the actor IDs and
 * elapsed time when a dungeon ends.
 */
using System.Collections.Generic;
using Game.Data;

/// <summary>
/// 奖励信息结构
/// </summary>
public struct BountyMonsterInfo
{
    public uint missionQuality;
    public BOUNTY_HUNTERS hunterType;
    public BountyMissionData rewardData;
    public BountyMonsterData monsterData;
}

/// <summary>
/// 宝箱信息结构
/// </summary>
public struct BountyBoxInfo
{
    public BOUNTY_HUNTERS hunterType;
    public BountyMissionData rewardData;
}

/// <summary>
/// 地下城记录（保存结束时的一些数据）
/// </summary>
public struct DungeonRecord
{
    public List<uint> _ActorIDs;
    /// <summary>
    /// A ushort caps this value at 65535.
    /// </summary>
    public ushort _UseTime;
}
