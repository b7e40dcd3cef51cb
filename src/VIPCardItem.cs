/*
 * Carries two uint time fields for a VIP card on Base.
 */
using Game.Extension;

public class VIPCardItem : Base
{
	public uint _ExpireTime;
	public uint _RewardTime;
}
