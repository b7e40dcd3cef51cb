namespace Game.Data
{
	/// <summary>
	/// Endless mode runs (file DataSet_Endless), by id; a run is picked at random.
	/// </summary>
	public class DataSet_Endless : DataSet<string, EndlessData>
	{
		protected override string GetKey(EndlessData row)
		{
			return row.id;
		}

		public EndlessData RandomEndless()
		{
			if (0 == _Rows.Count)
				return default(EndlessData);

			return _Rows[UnityEngine.Random.Range(0, _Rows.Count)];
		}
	}
}
