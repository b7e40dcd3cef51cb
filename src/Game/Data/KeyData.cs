/*
 * One key frame: its time, KEY_EVENT_TYPE and a string parameter.
 */
using System;
using UnityEngine;

namespace Game.Data
{
    public struct KeyData
    {

        public Single  KeyTime;						// 当前帧率

        public KEY_EVENT_TYPE KeyType;				// 事件类型

        public String KeyParam;						// 参数

    }
}
