namespace Game.Data
{
	/// <summary>
	/// Equipment sell prices (file DataSet_EquipSell), by id.
	/// </summary>
	public class DataSet_EquipSell : DataSet<string, EquipSellData>
	{
		protected override string GetKey(EquipSellData row)
		{
			return row.id;
		}
	}
}
