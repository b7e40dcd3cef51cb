namespace Game.Data
{
	/// <summary>
	/// Boss levels (file DataSet_BossLevel), by the boss's actor id or by boss type.
	/// </summary>
	public class DataSet_BossLevel : DataSet<uint, BossLevelData>
	{
		protected override uint GetKey(BossLevelData row)
		{
			return row.bossId;
		}

		/// <summary>
		/// The first level of the boss type.
		/// </summary>
		public BossLevelData GetData(BOSS_TYPE type)
		{
			return _Rows.Find(row => row.bossType == type);
		}
	}
}
