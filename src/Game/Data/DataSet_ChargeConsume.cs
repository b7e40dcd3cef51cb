namespace Game.Data
{
	/// <summary>
	/// Charge and consume rebate steps (file DataSet_ChargeConsume), by ID; type is the activity.
	/// </summary>
	public class DataSet_ChargeConsume : DataSet<uint, ChargeConsumeData>
	{
		protected override uint GetKey(ChargeConsumeData row)
		{
			return row.ID;
		}

		public ChargeConsumeData GetDataByID(uint id)
		{
			return GetData(id);
		}

		public ChargeConsumeData[] GetDataFromType(uint type)
		{
			return _Rows.FindAll(row => row.type == type).ToArray();
		}
	}
}
