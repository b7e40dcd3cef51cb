namespace Game.Data
{
	/// <summary>
	/// Hero and equipment fragments (file DataSet_PieceOfSome), by id.
	/// </summary>
	public class DataSet_Fragment : DataSet<int, FragmentItemData>
	{
		protected override int GetKey(FragmentItemData row)
		{
			return row.id;
		}
	}
}
