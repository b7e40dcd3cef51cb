/*
 * Bundles one event ID's animation settings and key events; the two counts are stored beside the
 * lists, not derived from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Data
{
    public struct AnimationData
    {

        public String EventID;	// 唯一Id

        public Int32	    animationCount;         // 动作个数

		public List<AnimationSetting>  settings;    // 动作配置列表

        public Int32	    EventActionCount;       // 绑定事件个数

        public List<KeyEvent>	Events;         // 绑定事件列表

    }
}
