/// <summary>
/// Level result reward data.
/// </summary>
public class LevelResultRewardData : Game.Extension.Base
{
	public LevelResultRewardItem rewardItem;
	
	public LOOT_TYPE type;
	public uint param1;
	public uint param2;
	public bool showOnly;
	
	public ushort extra1;
	public ushort extra2;
	
	/// <summary>
	/// Drops the rewardItem reference before base disposal runs; the value fields need no clearing.
	/// </summary>
	protected override void DisposeUnmanaged()
	{
		rewardItem = null;
		base.DisposeUnmanaged();
	}
}
