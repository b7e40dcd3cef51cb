/*
 * Holds one boss level's setup: boss type and PID, level bundle and scene index, named start and
 * boss path points, music, and a skill cast delay.
 */
namespace Game.Data
{
	public struct BossLevelData
	{
		public BOSS_TYPE  bossType;                  // Boss类型
		
		public uint       bossId;                    // Boss PID
		
		public string     levelBundle;          // 关卡资源包名称

		public string     levelNameIndex;           // 场景索引

		public string     startPoint;               // 起始点位置名称
		
		public string     bossMoveStart;            // Boss移动起始点名称
		
		public string     bossMoveEnd;              // Boss移动终点名称
		
		public string     bgm;                      // 背景音乐
		
		public string     cameraId;                 // 相机配置名称--------废弃
		
		public float		castSkillDeltaTime;			// 释放技能延时
	}
}
