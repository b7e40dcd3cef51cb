using System;
using UnityEngine;

namespace Game.Data
{
	/// <summary>
	/// type is a plain uint; it is not typed as ACTIVITY_TYPE.
	/// </summary>
	public struct ActivityData
	{
		public uint ID;				// 活动编号
		public uint type;			// 活动类型
		public uint condition1;		// 条件参数1
		public uint condition2;		// 条件参数2
		public uint condition3;		// 条件参数3
		public String desc;			// 描述
	}
}
