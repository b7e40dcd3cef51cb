using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// Weekly activity schedules (file DataSet_Weekly): an array of weeks, each an array of days.
	/// </summary>
	public class DataSet_Weekly : DataSet
	{
		private List<List<WeeklyData>> _Weeks;

		public override void Init(string json)
		{
			_Weeks = ReadRows<List<WeeklyData>>(json);
		}

		/// <summary>
		/// The days of the week, or null for a week the file lacks.
		/// </summary>
		public WeeklyData[] GetDataFromWeek(byte week)
		{
			return (week < _Weeks.Count && null != _Weeks[week]) ? _Weeks[week].ToArray() : null;
		}
	}
}
