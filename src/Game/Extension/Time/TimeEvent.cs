using System;

namespace Game.Extension.Time
{
    /// <summary>
    /// 简易的延时回调事件定时器
    /// 1. 回调包含一个参数
    /// 2. 支持循环
    /// </summary>
    public sealed class TimeEvent : Base
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="total">剩余总时间 s</param>
        /// <param name="callback">高层回调</param>
        /// <param name="parameter">回调参数</param>
        /// <param name="loopCount">循环次数，默认0点不循环</param>
        public TimeEvent(float total, Action<object> callback, object parameter = null, int loopCount = 0)
        {
            this.total = total;
            this.loopCount = loopCount;
            this.callback = callback;
            this.parameter = parameter;
        }

        /// <summary>
        /// 回调参数
        /// </summary>
        public object parameter { get; private set; }

        /// <summary>
        /// 定时器回调函数
        /// </summary>
        public Action<object> callback;

        /// <summary>
        /// 总时间
        /// </summary>
        public float total { get; private set; }

        /// <summary>
        /// 当前时间
        /// </summary>
        public float now { get; set; }

        /// <summary>
        /// 剩余时间
        /// </summary>
        public float overage { get; set; }

        /// <summary>
        /// 循环次数
        /// </summary>
        public int loopCount { get; private set; }

        /// <summary>
        /// 重新倒计下一个
        /// </summary>
        public void Reset()
        {
            // Every Reset refills overage from total. loopCount goes down but never below 0.
            now = 0;
            overage = total;

            if (0 < loopCount) {
                --loopCount;
            }
        }

        protected override void DisposeUnmanaged()
        {
            parameter = null;
            callback = null;
        }
    }
}
