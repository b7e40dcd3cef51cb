namespace Game.Data
{
	/// <summary>
	/// Bounty monsters (file DataSet_BountyMonsters), by ID.
	/// </summary>
	public class DataSet_BountyMonsters : DataSet<uint, BountyMonsterData>
	{
		protected override uint GetKey(BountyMonsterData row)
		{
			return row.ID;
		}
	}
}
