/*
 * Configures one buff: ID, texts, BUFF_TYPE, priority, delay, duration and tick interval, an
 * argument string, icon atlas and sprite, and effect IDs.
 */
namespace Game.Data
{
	public struct BuffData
	{
		public uint				id;

		public string			name;

		public string			description;

		public BUFF_TYPE		buffType;

		public int				priority;		//优先级（805 需求修改）

		public float			delay;			//延迟时间

		public float			time;			//持续时间

		public float			interval;		//伤害间隔

		public string			argument;		//参数

		public string			atlasName;
		
		public string			spriteName;

		public string			sfxid;
		
		public string			fxid;
		
		public string			fxid2;
	} 
}
