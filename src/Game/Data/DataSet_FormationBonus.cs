namespace Game.Data
{
	/// <summary>
	/// Team formation bonuses (file DataSet_FormationBonus), by id.
	/// </summary>
	public class DataSet_FormationBonus : DataSet<uint, FormationBonusData>
	{
		protected override uint GetKey(FormationBonusData row)
		{
			return row.id;
		}

		public FormationBonusData[] GetDataSet()
		{
			return _Rows.ToArray();
		}

		/// <summary>
		/// The bonuses of a type in table order (Team takes the first whose condition is met).
		/// </summary>
		public FormationBonusData[] GetDataByType(FORMATION_BONUS_TYPE type)
		{
			return _Rows.FindAll(row => row.bonusType == type).ToArray();
		}
	}
}
