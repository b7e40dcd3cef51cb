using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// Points of the boss level areas (file DataSet_BossBoatPoint); a row's id is its area, and an
	/// area has several points.
	/// </summary>
	public class DataSet_BossAreaPoint : DataSet
	{
		private Dictionary<int, BossAreaPoint[]> _Points;

		public override void Init(string json)
		{
			List<BossAreaPoint> rows = ReadRows<BossAreaPoint>(json);
			_Points = new Dictionary<int, BossAreaPoint[]>();
			for (int i = 0; i < rows.Count; ++i)
			{
				int area = rows[i].id;
				if (!_Points.ContainsKey(area))
					_Points.Add(area, rows.FindAll(row => row.id == area).ToArray());
			}
		}

		/// <summary>
		/// The points of the area; an empty array for an area the file lacks.
		/// </summary>
		public BossAreaPoint[] GetData(int area)
		{
			BossAreaPoint[] points;
			return _Points.TryGetValue(area, out points) ? points : new BossAreaPoint[0];
		}
	}
}
