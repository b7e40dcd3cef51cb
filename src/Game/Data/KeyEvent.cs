/*
 * Lists the key frames of one animation, with EventCount stored beside the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Data
{
	public struct KeyEvent
	{

		public String		   animationName;		// 动作名称

		public Int32		   EventCount;	// 关键帧个数

		public List<KeyData>  keyDatas;		// 关键帧列表

	}
}
