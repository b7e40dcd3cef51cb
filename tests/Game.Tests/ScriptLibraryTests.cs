using System;
using System.Collections;
using Game.Extension.Utils;
using Game.Net.HTTP;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A game server reply as the network layer takes it: an LZMA body (5 property bytes, the 8-byte
	/// length, the stream) that NetManager unpacks with GeneralUtils, JSON that MiniJSON decodes and
	/// the managers read through HashParameters.
	/// </summary>
	public class ScriptLibraryTests
	{
		// {"msg":17,"data":{"gold":1200,"exp":2.5,"items":[3,4],"name":"épée"}}, packed by liblzma
		// (LZMA-alone layout, 64 KB dictionary, with an end marker after the known length).
		const string ServerBody = "XQAAAQBHAAAAAAAAAAA9iImnc7C3Roz5V9Cwpilq6xnrj+Zb27Z6dgUfeqSS4BUff1FQDvJtXQrARgmbtp6P2HywdJQW1AGirOE+Hudlnk8NgkzOhz/P/7K1gAA=";

		[Fact]
		public void ServerReplyUnpacksAndReadsAsTheManagersDo()
		{
			// NetManager: decompress, then UTF-8.
			string response = GeneralUtils.Utf8BytesToString(GeneralUtils.DecompressLzmaToBytes(Convert.FromBase64String(ServerBody)));

			// DataCommunicationManager: the reply echoes the request id under "msg".
			Hashtable reply = MiniJSON.jsonDecode(response) as Hashtable;
			Assert.Equal(17, HashParameters.Get<int>(reply, "msg", 0));

			Hashtable data = HttpMessageAssembly.ParseGCMessage(response);
			Assert.Equal(1200u, HashParameters.Get<uint>(data, "gold", 0));
			Assert.Equal(2.5f, HashParameters.Get<float>(data, "exp", 0f));
			Assert.Equal("épée", HashParameters.Get<string>(data, "name", null));
			var items = new int[3];
			HashParameters.CopyList(HashParameters.Get<ArrayList>(data, "items", null), items, -1);
			Assert.Equal(new[] { 3, 4, 0 }, items);
		}

		[Fact]
		public void RequestBodyRoundTripsThroughLzma()
		{
			var request = new Hashtable();
			request.Add("msg", 21);
			request.Add("data", new Hashtable { { "heroes", new ArrayList { 4000000123u, 7 } }, { "note", "\"a\"\\\n\u4e2d" } });
			string json = MiniJSON.jsonEncode(request);
			byte[] utf8 = GeneralUtils.StringToUtf8Bytes(json);

			byte[] packed = GeneralUtils.CompressToLzmaArray(utf8);
			Assert.Equal(utf8.Length, BitConverter.ToInt64(packed, 5));
			Assert.Equal(json, GeneralUtils.Utf8BytesToString(GeneralUtils.DecompressLzmaToBytes(packed)));

			Hashtable data = HttpMessageAssembly.ParseGCMessage(json);
			ArrayList heroes = HashParameters.Get<ArrayList>(data, "heroes", null);
			Assert.Equal(4000000123u, HashParameters.Get<uint>(heroes, 0, 0));
			Assert.Equal(7, HashParameters.Get<int>(heroes, 1, 0));
			Assert.Equal("\"a\"\\\n\u4e2d", HashParameters.Get<string>(data, "note", null));
		}

		[Fact]
		public void ErrorTextThatIsNotJsonGivesNoTable()
		{
			// DataCommunicationManager then runs the failure callback with a null table.
			Assert.Null(MiniJSON.jsonDecode("<html>502 Bad Gateway</html>") as Hashtable);
			Assert.Equal(0, HashParameters.Get<int>(MiniJSON.jsonDecode("{\"errorno\":") as Hashtable, "errorno", 0));
			Assert.Null(HttpMessageAssembly.ParseGCMessage("{\"data\":[1,2"));
		}
	}
}
