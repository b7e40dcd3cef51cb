/*
 * Describes one animation action by its name, layer and Unity WrapMode play mode.
 */
using System;
using UnityEngine;

namespace Game.Data
{
	public struct AnimationSetting
	{

		public String ActionName;		// 动作名称

		public Int32 Layer;				// 优先级

		public WrapMode PlayMode;		// 播放模式

	}
}
