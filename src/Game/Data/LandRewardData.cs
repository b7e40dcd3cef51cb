/*
 * Holds one reward row: ID, two integer conditions, and separate lists of LAND_REWARD_TYPE values
 * and their parameters.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// 匿名登陆奖品数据
	/// </summary>
	public struct LandRewardData
	{
		public int							ID;
		public List<LAND_REWARD_TYPE>		rewardType;
		public List<uint>					rewardParam;
		public int							condition1;
		public int							condition2;
	}
}
