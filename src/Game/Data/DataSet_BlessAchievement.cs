using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// Blessing achievements (file DataSet_BlessAchievement), in table order.
	/// </summary>
	public class DataSet_BlessAchievement : DataSet
	{
		private List<BlessAchievementData> _Rows;

		public override void Init(string json)
		{
			_Rows = ReadRows<BlessAchievementData>(json);
		}

		public BlessAchievementData[] GetDataArray()
		{
			return _Rows.ToArray();
		}
	}
}
