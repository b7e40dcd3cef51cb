using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// Enhance bonuses of the heroes (file DataSet_EnhanceStatus), by id (an actor's RoleEnhanceStatusID).
	/// properties is written as rows [attack, defence, hp], one per enhance level from level 1.
	/// </summary>
	public class DataSet_EnhanceStatus : DataSet<uint, EnhanceStatusData>
	{
		private struct Row
		{
			public uint id;
			public int maxLevel;
			public int[][] properties;
		}

		protected override uint GetKey(EnhanceStatusData row)
		{
			return row.id;
		}

		/// <summary>
		/// LitJson can't fill an int[,]: the rows are read as int[][] and copied, with at least
		/// maxLevel rows and a column for each PROPERTY_TYPE up to MAX.
		/// </summary>
		protected override List<EnhanceStatusData> Read(string json)
		{
			List<Row> rows = ReadRows<Row>(json);
			return rows.ConvertAll(row =>
			{
				EnhanceStatusData data = new EnhanceStatusData();
				data.id = row.id;
				data.maxLevel = row.maxLevel;
				data.properties = ToTable(row.properties, row.maxLevel, (int)PROPERTY_TYPE.MAX);
				return data;
			});
		}
	}
}
