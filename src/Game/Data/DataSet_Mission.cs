/*
 * Looks up missions by ID and picks out the missions of one category.
 */
using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// Missions (file DataSet_TaskData), by ID.
	/// </summary>
	public class DataSet_Mission : DataSet<int, MissionData>
	{
		protected override int GetKey(MissionData row)
		{
			return row.ID;
		}

		public List<MissionData> GetDataByCategory(MISSION_CATEGORY category)
		{
			// FindAll builds a new list in row order, which is empty when no mission has the
			// category.
			return _Rows.FindAll(row => row.category == category);
		}
	}
}
