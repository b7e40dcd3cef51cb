using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// Hero compose recipes (file DataSet_Rechange): the recipes of a hero are the rows whose
	/// mainCommander is that hero.
	/// </summary>
	public class DataSet_Rechange : DataSet
	{
		private Dictionary<uint, List<RechangeData>> _Recipes;

		public override void Init(string json)
		{
			List<RechangeData> rows = ReadRows<RechangeData>(json);
			_Recipes = new Dictionary<uint, List<RechangeData>>();
			for (int i = 0; i < rows.Count; ++i)
			{
				if (!_Recipes.ContainsKey(rows[i].mainCommander))
					_Recipes.Add(rows[i].mainCommander, new List<RechangeData>());
				_Recipes[rows[i].mainCommander].Add(rows[i]);
			}
		}

		/// <summary>
		/// Null when the hero has no recipe.
		/// </summary>
		public List<RechangeData> GetData(uint id)
		{
			List<RechangeData> recipes;
			return _Recipes.TryGetValue(id, out recipes) ? recipes : null;
		}
	}
}
