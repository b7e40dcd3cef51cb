using System.Collections.Generic;

using LitJson;

namespace Game.Data
{
	/// <summary>
	/// Experience curves (file DataSet_EXP), by id (an actor's RoleExpID). expTable holds for each
	/// level the experience at which that level ends: a hero is at level L while
	/// expTable[L - 1] &lt;= exp &lt; expTable[L] (from 0 at level 1), and stays at the top level.
	/// </summary>
	public class DataSet_LevelUp : DataSet<string, LevelUpData>
	{
		protected override string GetKey(LevelUpData row)
		{
			return row.id;
		}

		/// <summary>
		/// LitJson can't key a dictionary by int, so expTable ({"1": 100, ...}) is read here.
		/// </summary>
		protected override List<LevelUpData> Read(string json)
		{
			List<LevelUpData> rows = new List<LevelUpData>();
			JsonData array = JsonMapper.ToObject(json);
			for (int i = 0; i < array.Count; ++i)
			{
				JsonData item = array[i];
				LevelUpData row = new LevelUpData();
				row.id = item.ContainsKey("id") ? item["id"].ToString() : null;
				row.quality = item.ContainsKey("quality") ? (int)item["quality"] : 0;
				row.expTable = new Dictionary<int, int>();
				if (item.ContainsKey("expTable"))
				{
					foreach (string level in item["expTable"].Keys)
					{
						row.expTable[int.Parse(level)] = (int)item["expTable"][level];
					}
				}
				rows.Add(row);
			}
			return rows;
		}

		/// <summary>
		/// The experience at which the level ends; 0 for a level the curve lacks.
		/// </summary>
		public int GetExpFromLevel(string id, int level)
		{
			LevelUpData row = GetData(id);
			int exp = 0;
			if (null != row.expTable)
				row.expTable.TryGetValue(level, out exp);
			return exp;
		}

		/// <summary>
		/// 1 plus the number of levels whose end the experience has reached, at most the top level.
		/// </summary>
		public int GetLevelFromExp(string id, int exp)
		{
			LevelUpData row = GetData(id);
			if (null == row.expTable || 0 == row.expTable.Count)
				return 1;

			List<int> levels = new List<int>(row.expTable.Keys);
			levels.Sort();

			int level = 1;
			for (int i = 0; i < levels.Count; ++i)
			{
				if (exp < row.expTable[levels[i]])
					break;
				level = levels[i] + 1;
			}
			return System.Math.Min(level, levels[levels.Count - 1]);
		}
	}
}
