using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// Heroes and monsters (file DataSet_Actor), by RolePID.
	/// </summary>
	public class DataSet_Actor : DataSet<uint, ActorData>
	{
		protected override uint GetKey(ActorData row)
		{
			return row.RolePID;
		}

		/// <summary>
		/// countBy is a category (ACTOR_CATEGORY value); a negative one counts every actor.
		/// </summary>
		public int GetCount(int countBy)
		{
			if (countBy < 0)
				return _Rows.Count;

			return _Rows.FindAll(row => (int)row.category == countBy).Count;
		}

		public ActorData[] GetDataFromCategory(ACTOR_CATEGORY category)
		{
			return _Rows.FindAll(row => row.category == category).ToArray();
		}

		/// <summary>
		/// Up to count heroes (player actors) of the quality, in table order.
		/// </summary>
		public ActorData[] GetDataFromQuality(int quality, int count)
		{
			List<ActorData> actors = _Rows.FindAll(row => row.RoleType == ACTOR_TYPE.PLAYER && row.RoleQuality == quality);
			if (actors.Count > count)
				actors.RemoveRange(count, actors.Count - count);
			return actors.ToArray();
		}
	}
}
