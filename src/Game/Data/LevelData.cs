using UnityEngine;
using System.Collections.Generic;

namespace Game.Data
{
	public struct LevelData
	{
		public uint					levelId;			// 关卡ID
		/// <summary>
		/// LEVEL_TYPE starts at 1, so a zeroed levelType names no level kind.
		/// </summary>
		public LEVEL_TYPE 			levelType;			// 关卡类型
		public int					levelTheme;			// 关卡主题

		public string 				levelName;			// 关卡名称
		public string 				bundleName;			// 关卡包名
		public string 				nameIndex;			// 关卡索引名

		public int					levelLimit;			// 关卡等级限制
		public int					areaSize;			// 区域大小

		public List<AreaData>		areaData;			// 区域重要数据列表
		public string				completedDrop;		// 通关掉落组（关卡奖励组）
	}
}
