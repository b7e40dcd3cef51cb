/*
 * Keeps one static registry, shared by all callers, that maps a message id to a single Handlers
 * entry holding a modal flag and success and failure callbacks. SetHandler creates the entry on
 * first use and overwrites its callbacks after that. DispatchSuccess and DispatchFailed look the
 * id up, invoke the matching callback and report whether that callback was set.
 */
using System.Collections;
using System.Collections.Generic;

using Game.Extension;
using Game.Extension.Utils;

namespace Game.Net.HTTP
{
	public class HttpMessageHandlers
	{
		static Dictionary<int, Handlers> handlerSet = new Dictionary<int, Handlers>();

		/// <summary>
		/// 添加协议响应处理函数
		/// </summary>
		public static void SetHandler(int msgId, bool isModal, System.Action<Hashtable> success, System.Action<Hashtable> failed)
		{
            Handlers handlers = null;

            // Registering the same id twice replaces the earlier callbacks instead of adding to
            // them, so the dictionary never receives a duplicate key.
            if (!GetHandlers(msgId, out handlers))
            {
                handlers    = new Handlers();
                handlers.msgId = msgId;
                handlerSet.Add(msgId, handlers);
            }

			handlers.isModal		= isModal;
			handlers.successHandler	= success;
			handlers.failedHandler	= failed;
		}
		
		public static bool DispatchSuccess(int msgId, Hashtable table)
		{
			bool hasHandler = false;

			// 响应服务器返回的成功的回应
			Handlers handlers = null;
			if (GetHandlers(msgId, out handlers) )
			{
				// Read before the call because the field is passed by ref to the invoke helper,
				// which can change it; the result is false when no entry exists or its callback is
				// null.
				hasHandler   = null != handlers.successHandler;
				GeneralUtils.Invoke<Hashtable>(ref handlers.successHandler, table, true);
			}
			
			return (hasHandler);
		}

		public static bool DispatchFailed(int msgId, Hashtable table)
		{
			bool hasHandler = false;

			// 响应服务器返回的失败的错误
			Handlers handlers = null;
			if (GetHandlers(msgId, out handlers))
			{
				// Same rule as the success path: the failure callback's presence is captured
				// before the by-ref invoke.
				hasHandler   = null != handlers.failedHandler;
				GeneralUtils.Invoke<Hashtable>(ref handlers.failedHandler, table, true);
			}

			return (hasHandler);
		}

        public static bool GetHandlers(int id, out Handlers handlers)
        {
            return handlerSet.TryGetValue(id, out handlers);
        }

        /// <summary>
        /// 单条响应器
        /// </summary>
		public class Handlers : Base
		{
            public int msgId;
            public bool isModal;
			public System.Action<Hashtable> successHandler;
			public System.Action<Hashtable> failedHandler;
            
            /// <summary>
            /// 释放资源
            /// </summary>
            /// <remarks>
            /// 释放注册的事件，以防止发生错误的通知。
            /// </remarks>
            protected override void DisposeUnmanaged()
            {
                // After disposal, a dispatch to this entry finds null callbacks and returns false.
                this.successHandler = null;
                this.failedHandler  = null;
            }
		}
	}
}
