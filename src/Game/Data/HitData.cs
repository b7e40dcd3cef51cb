namespace Game.Data
{
	/// <summary>
	/// One row of DataSet_Hit: what a skill hit does to its target.
	/// </summary>
	public struct HitData
	{
		public uint		id;					// 0 means no hit
		public uint		Buf_Id;				// buff put on the target, 0 for none
		public string	fxId;				// effect on the target ("" or "0" for none)
		public string	sfxId;				// sound of the hit ("" or "0" for none)
		public float	HitDelay;			// seconds from the skill event to the damage
		public float	DamageMul;			// percentage of the rolled damage, 100 keeps it
		public float	Skill_Knockback;	// push force, 0 for none
	}
}
