/**
 *	Game.Net.HTTP.HttpMessageAssembly.cs
 *	HTTP协议的组装辅助类
 */

using System.Collections;

using UnityEngine;

namespace Game.Net.HTTP
{
	public static class HttpMessageAssembly
	{
		/// <summary>
		/// Wraps the payload in an envelope carrying the device id under "mac", the account, and
		/// the message id, then encodes it with MiniJSON.
		/// </summary>
		public static string CreateCGMessage(string acc, int msgId, Hashtable msg)
		{
			string mac		= DeviceInfo.GetDeviceUniqueId();
			Hashtable table	= new Hashtable();
			table.Add("mac", mac);
			table.Add("acc", acc);
			table.Add("msg", msgId);
			table.Add("data", msg);

			return MiniJSON.jsonEncode(table);
		}

		public static Hashtable ParseGCMessage(string msg)
		{
			// A null input is logged and returns null; an empty string still goes on to the
			// parser.
			if (null == msg)
			{
				Debug.LogError("CreateGCMessage empty.");
				return (null);
			}

            Hashtable result = null;

            // Any exception from parsing or reading "data" is logged, and null is returned; fields
            // other than "data" are dropped.
            try
            {
                Hashtable table = MiniJsonExtensions.hashtableFromJson(msg);
                result = HashParameters.Get<Hashtable>(table, "data", null);
            }
            catch (System.Exception e)
            {
                Debug.LogError("<Exception>" + e.Message + "\n" + e.StackTrace);
            }

            return result;
		}
	}
}
