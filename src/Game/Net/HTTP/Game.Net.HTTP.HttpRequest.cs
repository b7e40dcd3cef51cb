/*
 * Describes one HTTP call: a message id, a URL, an optional form or raw body with optional
 * headers, and a callback that receives the id, response text and error. Execute builds a Unity
 * WWW from whichever body was supplied, and the caller later hands the outcome to DoCompleted. The
 * attempt count starts at 1 and is advanced by CanRetry. Clone rebuilds the request with the same
 * attempt count so it can be executed again. Dispose drops the callback and body references.
 */
using System;
using System.Collections;
using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;

namespace Game.Net.HTTP
{
    public class HttpRequest : Base, System.ICloneable
    {
        private int msgId;
        private string url;
        private Action<int, string, string> responseCallback;
        private WWWForm form;
        private byte[] bytes;
		private Hashtable head;
        private bool showWaiting;

        /// <summary>
        /// Number of attempts so far; the first send counts as 1.
        /// </summary>
        private int retryCount = 1;

        public HttpRequest(int msgId, string url, Action<int, string, string> responseCallback, bool showWaiting)
        {
            this.msgId              = msgId;
            this.url                = url;
            this.responseCallback   = responseCallback;
            this.showWaiting        = showWaiting;
        }

        public HttpRequest(int msgId, string url, WWWForm form, Action<int, string, string> responseCallback, bool showWaiting)
            : this(msgId, url, responseCallback, showWaiting)
        {
            this.form       = form;
        }

        public HttpRequest(int msgId, string url, byte[] bytes, Action<int, string, string> responseCallback, bool showWaiting)
            : this(msgId, url, responseCallback, showWaiting)
        {
            this.bytes = bytes;
        }

		/// <summary>
		/// Every constructor chains to the first; none sets both a form and raw bytes.
		/// </summary>
		public HttpRequest(int msgId, string url, byte[] bytes, Hashtable head, Action<int, string, string> responseCallback, bool showWaiting)
			: this(msgId, url, responseCallback, showWaiting)
		{
			this.bytes = bytes;
			this.head  = head;
		}

        public int _MsgId
        {
            get{ return this.msgId; }
        }

        public bool _ShowWaiting
        {
            get { return this.showWaiting; }
        }

        public void SetRetryCount(int count)
        {
            this.retryCount     = count;
        }

        /// <summary>
        /// 检查重试次数
        /// </summary>
        /// <returns>true 表示请求次数在范围内（可以重新请求）</returns>
        public bool CanRetry(int maxCount)
        {
            // Pre-increments, so with retryCount 1 and maxCount 3 the calls return true (2), true
            // (3), then false (4); the count still grows on a false result.
            return  (++retryCount <= maxCount);
        }

        /// <summary>
        /// 响应完成处理
        /// </summary>
        /// <param name="str"></param>
        /// <param name="error"></param>
        public void DoCompleted(string str, string error)
        {
            // The callback field is passed by ref together with this request's id, so the receiver
            // can tell which message finished.
            GeneralUtils.Invoke<int, string, string>(ref this.responseCallback, this.msgId, str, error, true);
        }

        /// <summary>
        /// 启动这个工作
        /// </summary>
        public WWW Execute()
        {
			WWW   w = null;
			GeneralUtils.Assert(!string.IsNullOrEmpty(url));

            // Raw bytes take priority over a form, and headers are only used together with bytes;
            // with neither body, new WWW(url) issues a plain GET.
            if (this.bytes != null)
            {
                if (null == this.head)
                {
                    w = new WWW(this.url, bytes);
                }
                else
                {
                    w = new WWW(this.url, bytes, this.head);
                }
            }
            else
            {
                if (null == form)
                {
                    w = new WWW(this.url);
                }
                else
                {
                    w = new WWW(this.url, form);
                }
            }

            return  w;
        }

		public System.Object Clone()
		{
            HttpRequest result = null;

            // Mirrors the branches in Execute to pick the matching constructor; the byte array,
            // form, header table and callback are shared references, not copies.
            if (bytes != null)
            {
                if (null == this.head)
                {
                    result = new HttpRequest(msgId, url, bytes, responseCallback, showWaiting);
                }
                else
                {
                    result = new HttpRequest(msgId, url, bytes, head, responseCallback, showWaiting);
                }
            }
            else
            {
                if (form == null)
                {
                    result = new HttpRequest(msgId, url, responseCallback, showWaiting);
                }
                else
                {
                    result = new HttpRequest(msgId, url, form, responseCallback, showWaiting);
                }
            }

			// Carries the attempt count over so CanRetry keeps counting across clones.
			result.SetRetryCount(this.retryCount);
            return result;
		}

        protected override void DisposeUnmanaged()
        {
            this.responseCallback   = null;
            this.form               = null;
            this.bytes              = null;
			this.head				= null;
        }
    }
}
