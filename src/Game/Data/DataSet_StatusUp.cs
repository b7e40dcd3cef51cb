using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// Level bonuses of the heroes (file DataSet_StatusUp), by id (an actor's RoleExpStatusID).
	/// properties is written as rows [attack, defence, hp], one per level from level 1.
	/// </summary>
	public class DataSet_StatusUp : DataSet<uint, StatusUpData>
	{
		private struct Row
		{
			public uint id;
			public int maxLevel;
			public int[][] properties;
		}

		protected override uint GetKey(StatusUpData row)
		{
			return row.id;
		}

		/// <summary>
		/// LitJson can't fill an int[,]: the rows are read as int[][] and copied, with at least
		/// maxLevel rows and a column for each PROPERTY_TYPE up to MAX.
		/// </summary>
		protected override List<StatusUpData> Read(string json)
		{
			List<Row> rows = ReadRows<Row>(json);
			return rows.ConvertAll(row =>
			{
				StatusUpData data = new StatusUpData();
				data.id = row.id;
				data.maxLevel = row.maxLevel;
				data.properties = ToTable(row.properties, row.maxLevel, (int)PROPERTY_TYPE.MAX);
				return data;
			});
		}
	}
}
