using Game.Extension;
using Game.Extension.Utils;

namespace Game.Context.Notify
{
    /// <summary>
    /// One notice entry; the Chinese comments below name content, show type, show count, per-show
    /// seconds, unique key, start time and validity.
    /// </summary>
    public class NotifyInfo : Base
    {
        public int notifyId;
        public NOTIFY_SYSTEM_SUBEVENT type;
        /// <summary>
        /// Notify提示内容
        /// </summary>
        public string content;
        /// <summary>
        /// Notify显示类型
        /// </summary>
        public NOTIFY_SHOW_TYPE showType;
        /// <summary>
        /// Notify显示的次数
        /// </summary>
        public int showCounter;
        /// <summary>
        /// Notify的显示时间（单次/次）
        /// </summary>
        public int showTimeSecond;
        /// <summary>
        /// Notify显示的唯一key
        /// </summary>
        public string key;
        /// <summary>
        /// Notify显示的开始时间
        /// </summary>
        public int startTime;
        /// <summary>
        /// Notify的时效性
        /// </summary>
        public bool isValid;
    }
}
