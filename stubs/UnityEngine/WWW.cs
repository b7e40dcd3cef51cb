// Stand-in for Unity's UnityEngine.WWW and WWWForm: files from disk, http(s) to loopback hosts only (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly StringBuilder m_Body = new StringBuilder();
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public void AddField(string fieldName, string value)
		{
			if (m_Body.Length > 0) m_Body.Append('&');
			m_Body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }
		public Dictionary<string, string> headers { get { return m_Headers; } }
	}

	// Completes on a later frame than the one that made it, so coroutines that poll isDone or yield it work. An HTTP
	// reply is awaited (up to Timeout) at the first look in a later frame, so that runs do not depend on timing.
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		const int Timeout = 30000;

		readonly string m_Url;
		readonly int m_Frame;
		readonly Task<Result> m_Task;
		Result m_Result;

		sealed class Result
		{
			public byte[] bytes;
			public string error;
		}

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDictionary(headers)) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			m_Frame = Time.frameCount;
			m_Task = Start(url, postData, headers);
		}

		static Dictionary<string, string> ToDictionary(Hashtable headers)
		{
			if (headers == null) return null;
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in headers) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
			return d;
		}

		static Task<Result> Start(string url, byte[] postData, Dictionary<string, string> headers)
		{
			if (string.IsNullOrEmpty(url)) return Task.FromResult(new Result { error = "Empty URL" });
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				Uri uri;
				if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return Task.FromResult(new Result { error = "Malformed URL" });
				if (!IsLoopback(uri.Host)) return Task.FromResult(new Result { error = "cannot reach host" });
				return Http(uri, postData, headers);
			}
			string path = url;
			if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				path = Uri.UnescapeDataString(path.Substring(7));
				if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
			}
			// A folder stands for a built asset bundle (see AssetBundle).
			if (Directory.Exists(path)) return Task.FromResult(new Result { bytes = new byte[0] });
			try
			{
				return Task.FromResult(new Result { bytes = File.ReadAllBytes(path) });
			}
			catch (Exception)
			{
				return Task.FromResult(new Result { error = "Couldn't open file " + path });
			}
		}

		static bool IsLoopback(string host)
		{
			if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
			IPAddress ip;
			return IPAddress.TryParse(host.Trim('[', ']'), out ip) && IPAddress.IsLoopback(ip);
		}

		static async Task<Result> Http(Uri uri, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using (HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri))
				{
					if (postData != null) req.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
							{
								req.Content.Headers.Remove(h.Key);
								req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
					using (HttpResponseMessage resp = await s_Client.SendAsync(req).ConfigureAwait(false))
					{
						byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (!resp.IsSuccessStatusCode)
							return new Result { bytes = body, error = (int)resp.StatusCode + " " + resp.ReasonPhrase };
						return new Result { bytes = body };
					}
				}
			}
			catch (Exception e)
			{
				return new Result { error = e.InnerException != null ? e.InnerException.Message : e.Message };
			}
		}

		public string url { get { return m_Url; } }

		public bool isDone
		{
			get
			{
				if (m_Result != null) return true;
				if (Time.frameCount <= m_Frame) return false;
				if (!m_Task.Wait(Timeout)) m_Result = new Result { error = "Request timed out" };
				else m_Result = m_Task.Result;
				return true;
			}
		}

		/// <summary>
		/// Progress is only ever 0 or 1, unlike Unity's WWW, which reports how much of the download
		/// has arrived so far; uploadProgress just repeats it.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return progress; } }
		public string error { get { return isDone ? m_Result.error : null; } }
		public byte[] bytes { get { return isDone && m_Result.bytes != null ? m_Result.bytes : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		// The image's size is read from a PNG header (nothing is decoded); other data gives Unity's 8x8 "?" texture.
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G';
				Texture2D tex = png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(8, 8);
				tex.name = Path.GetFileNameWithoutExtension(m_Url ?? "");
				return tex;
			}
		}

		static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

		public AssetBundle assetBundle
		{
			// The bundle is made from the URL's file name alone, and none of the downloaded bytes
			// are read, unlike Unity, which loads the bundle from the data; a failed load gives
			// null.
			get { return isDone && m_Result.error == null ? new AssetBundle(Path.GetFileNameWithoutExtension(m_Url)) : null; }
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

		/// <summary>
		/// Does nothing in this stub, unlike Unity, where Dispose stops an unfinished download and
		/// frees its data; a pending HTTP task here still runs to its end.
		/// </summary>
		public void Dispose() { }
	}
}
