namespace Game.Data
{
	/// <summary>
	/// Skills (file DataSet_Skill), by Skill_ID.
	/// </summary>
	public class DataSet_Skill : DataSet<uint, SkillData>
	{
		protected override uint GetKey(SkillData row)
		{
			return row.Skill_ID;
		}
	}
}
