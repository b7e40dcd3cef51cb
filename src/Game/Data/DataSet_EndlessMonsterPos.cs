using System.Collections.Generic;

using UnityEngine;
using LitJson;

namespace Game.Data
{
	/// <summary>
	/// Spawn offsets of the endless monsters (file DataSet_MonsterPosData: one EndlessMonsterPosList),
	/// grouped by areaIndex, the quarter around the player (1 to 4).
	/// </summary>
	public class DataSet_EndlessMonsterPos : DataSet
	{
		private Dictionary<int, Vector2[]> _Positions;

		public override void Init(string json)
		{
			EndlessMonsterPosList list = JsonMapper.ToObject<EndlessMonsterPosList>(json);
			Dictionary<int, List<Vector2>> positions = new Dictionary<int, List<Vector2>>();
			for (int i = 0; null != list.monsterDataList && i < list.monsterDataList.Count; ++i)
			{
				EndlessMonsterPosData pos = list.monsterDataList[i];
				if (!positions.ContainsKey(pos.areaIndex))
					positions.Add(pos.areaIndex, new List<Vector2>());
				positions[pos.areaIndex].Add(new Vector2(pos.x, pos.z));
			}

			_Positions = new Dictionary<int, Vector2[]>();
			foreach (KeyValuePair<int, List<Vector2>> pair in positions)
				_Positions.Add(pair.Key, pair.Value.ToArray());
		}

		/// <summary>
		/// The (x, z) offsets of the area; an empty array for an area the file lacks.
		/// </summary>
		public Vector2[] GetMonsterPosWithIndex(int index)
		{
			Vector2[] positions;
			return _Positions.TryGetValue(index, out positions) ? positions : new Vector2[0];
		}
	}
}
