/*
 * Holds one mission row: category, follow-up mission IDs, name and text, a MISSION_CONDITION
 * target with three conditions, and a MISSION_REWARD type with two parameters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// 任务
	/// </summary>
	public struct MissionData
	{
		public int							ID;						//ID
		public MISSION_CATEGORY				category;				//任务分类
		public List<int>					nextIDs;
		public string						name;
		public string						desc;
		public MISSION_CONDITION			target;
		public uint							condition1;
		public uint							condition2;
		public uint							condition3;
		public MISSION_REWARD				rewardType;
		public uint							param1;					//奖励参数1
		public uint							param2;					//奖励参数2
	}
}
