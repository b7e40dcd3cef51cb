using System;

namespace Game.Data
{
	/// <summary>
	/// 强化配置表
	/// </summary>
	public struct EnhanceStatusData
	{
		public UInt32 id;		//ID
		public int	  maxLevel;	//最高等级
		/// <summary>
		/// A rectangular int[,] array; copies of the struct share it.
		/// </summary>
		public int[,] properties;//属性
	}
}
