using System.Collections.Generic;

using Game.Extension;

namespace Game.Data
{
	/// <summary>
	/// Levels (file DataSet_Level), by levelId. The monsters of a level are the monster groups
	/// (DataSet_Monster) its areas name.
	/// </summary>
	public class DataSet_Level : DataSet<uint, LevelData>
	{
		protected override uint GetKey(LevelData row)
		{
			return row.levelId;
		}

		/// <summary>
		/// The levels of a theme in table order, or null when the theme has none.
		/// </summary>
		public List<LevelData> GetLevelFromTheme(uint theme)
		{
			List<LevelData> levels = _Rows.FindAll(row => row.levelTheme == theme);
			return (levels.Count > 0) ? levels : null;
		}

		/// <summary>
		/// The monster group of each area of the level, in area order; null for an unknown level.
		/// </summary>
		public MonsterData[] GetMonsterDataInLevel(uint levelId)
		{
			LevelData level = GetData(levelId);
			if (null == level.areaData)
				return null;

			MonsterData[] groups = new MonsterData[level.areaData.Count];
			for (int i = 0; i < groups.Length; ++i)
			{
				groups[i] = TSingleton<DataManager>._Get.GetMonsterData(level.areaData[i].monsterGroupId);
			}
			return groups;
		}

		/// <summary>
		/// Each actor id met in the level once, in the order the groups place them; null for an
		/// unknown level.
		/// </summary>
		public uint[] GetActorIdInLevel(uint levelId)
		{
			MonsterData[] groups = GetMonsterDataInLevel(levelId);
			if (null == groups)
				return null;

			List<uint> actors = new List<uint>();
			for (int i = 0; i < groups.Length; ++i)
			{
				for (int j = 0; null != groups[i].groupData && j < groups[i].groupData.Count; ++j)
				{
					uint id = groups[i].groupData[j].MID;
					if (!actors.Contains(id))
						actors.Add(id);
				}
			}
			return actors.ToArray();
		}
	}
}
