using System;

namespace Game.Data
{
	public struct EnhanceValue
	{ 
		/// <summary>
		/// All three are Int32 and zero in a default value.
		/// </summary>
		public	Int32	attack;		// 攻击
		public	Int32	defence;	// 防御
		public	Int32	hp;			// 生命
	}
}
