namespace Game.Extension.Net
{
	/// <summary>
	/// VIP card types, the slots of UserData._VIPCards: shop goods 15 is the advanced card and goods
	/// 16 the extreme one (slot 1).
	/// </summary>
	public enum VCT
	{
		ADVANCED = 0,
		EXTREME = 1,
		MAX = 2,
	}
}
