// Stand-in for the game's HTTP game server (see README): it keeps the accounts, their roles and their mail,
// and hands every other request to the game's own simulated server (OfflineDataManager), run here on the
// engine stand-in with the data tables loaded as the client loads them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Engine.Utility;
using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Data;
using Game.Extension.Utils;
using UnityEngine;

public static class GameServer
{
	const float FrameTime = 1f / 30f;

	/// <summary>
	/// The reply keys of the money, by MONEY_TYPE, as DataCommunicationManager.ProcessMoney reads them.
	/// </summary>
	static readonly string[] MoneyKeys = {
		"CurRaidKey", "CurSilver", "CurGold", "CurFriend", "CurHonor", "CurMoney_WorldBoss", "CurMoney_Survive",
		"CurMoney_New", "CurMoney_Master", "CurLevelCard1", "CurLevelCard2", "CurLevelCard3", "CurKnife" };

	/// <summary>
	/// A role: its account and name, its tutorial step, its progress (MaxSceneID), its money and the
	/// heroes its tutorials gave.
	/// </summary>
	sealed class Role
	{
		public string account;
		public string name;
		public byte tutorial;
		public ushort maxScene;
		public ArrayList money;
		public Hashtable tutorialHeroes = new Hashtable();
		/// <summary>The highest mail id the role has been sent in a mail list since its login.</summary>
		public uint mailListed;
	}

	static readonly Dictionary<string, Role> roles = new Dictionary<string, Role>();

	/// <summary>Each account's mail: {"account": [{"MailID", "ItemType", "Param1", "Param2", "Param3", "From", "Days"}]}.</summary>
	static string MailFile;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		PlayerLoop.DataRoot = AppContext.BaseDirectory;
		MailFile = Path.Combine(AppContext.BaseDirectory, "Mail.json");

		Start();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(NetManager._Get._ServerUrl + "/");
		listener.Start();
		Console.WriteLine("# Game server at " + NetManager._Get._ServerUrl + ", mail in " + MailFile);

		while (listener.IsListening)
		{
			HttpListenerContext context = listener.GetContext();
			try
			{
				string body;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				byte[] reply = GeneralUtils.CompressToLzmaArray(GeneralUtils.StringToUtf8Bytes(Answer(body)));
				context.Response.OutputStream.Write(reply, 0, reply.Length);
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception: " + e);
				context.Response.StatusCode = 500;
			}
			context.Response.Close();
		}
		return 0;
	}

	/// <summary>
	/// The engine's part of the start scene that the offline server needs: the interface manager (its
	/// waiting page), AppManager with its settings (local data), the server list of StreamingAssets/ServerData.json (this server is its recommended
	/// one), the data tables and the offline server.
	/// </summary>
	static void Start()
	{
		InterfaceManager._Get.isInitialised = true;
		GameObject scene = new GameObject("Launch");
		AppManager appManager = scene.AddComponent<AppManager>();
		appManager.settings = new AppSetting();
		appManager.settings._Mode = APP_MODE.RELEASE;
		appManager.settings._AssetSource = ASSET_SOURCE.LOCAL;
		appManager.settings._DataSource = DATA_SOURCE.LOCAL;

		NetManager._Get.Init();
		NetManager._Get.InitServerList(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "ServerData.json")));
		CoreContext._Get.InitManager();
		OfflineDataManager._Get.Init();
	}

	/// <summary>
	/// The reply to one request {mac, acc, msg, data}: {msg, data}, or {msg, errorno}.
	/// </summary>
	static string Answer(string body)
	{
		Hashtable request = MiniJSON.jsonDecode(body) as Hashtable;
		int msg = HashParameters.Get(request, "msg", 0);
		Hashtable data = HashParameters.Get(request, "data", (Hashtable)null);
		Role role = null;
		roles.TryGetValue(HashParameters.Get(request, "acc", string.Empty), out role);

		Hashtable reply;
		switch (msg)
		{
			case MessageIDDefine.TCPT_GAMELOGIN_CG:
				if (null == role)
				{
					reply = CreateReply(msg);
					((Hashtable)reply["data"]).Add("bNewRole", true);
					return MiniJSON.jsonEncode(reply);
				}
				reply = Login(request, role);
				break;
			case MessageIDDefine.TCPT_NEWPLAYERINFO_CG:
				string name = HashParameters.Get(data, "name", string.Empty);
				if (DataManager._Get.IsBanWords(name))
					return Error(msg, HTTP_MSG_ERROR.MSG_ERROR_WRONGNAME);
				foreach (Role other in roles.Values)
				{
					if (other.name == name)
						return Error(msg, HTTP_MSG_ERROR.MSG_ERROR_HADNEWROLE_NAME);
				}
				role = NewRole(HashParameters.Get(request, "acc", string.Empty), name);
				reply = Login(request, role);
				break;
			case MessageIDDefine.TCPT_NEWPLAYERGUIDECOMPELETE_CG:
				if (null == role)
					return Error(msg, HTTP_MSG_ERROR.MSG_ERROR_LOGIN_NEED);
				// The step after the completed one (none after the last), and the completed one's reward.
				int completed = HashParameters.Get(data, "guid", 0);
				role.tutorial = (byte)(completed + 1);
				if (role.tutorial >= (byte)TUTORIAL_ID.MAX)
					role.tutorial = (byte)TUTORIAL_ID.NONE;
				reply = CreateReply(msg);
				((Hashtable)reply["data"]).Add("guid", role.tutorial);
				TutorialReward(role, completed, (Hashtable)reply["data"]);
				break;
			case MessageIDDefine.TCPT_GETMAILITEM_CG:
				if (null == role)
					return Error(msg, HTTP_MSG_ERROR.MSG_ERROR_LOGIN_NEED);
				reply = CollectMail(role, HashParameters.Get(data, "mailIDList", (ArrayList)null));
				if (null == reply)
					return Error(msg, HTTP_MSG_ERROR.MSG_ERROR_MSG);
				break;
			default:
				if (null != role && msg == MessageIDDefine.TCPT_INFO_CG && HashParameters.Get(data, "infoType", 0) == DataCommunicationInfoType.MESSAGE_BOX)
				{
					reply = MailList(role, (uint)HashParameters.Get(data, "param", 0));
					break;
				}
				reply = MiniJSON.jsonDecode(Offline(request)) as Hashtable;
				break;
		}

		// Every reply tells whether the role has mail it was not sent in a list yet; the client asks
		// for the list only then (MailManager.ReadFlags).
		Hashtable replyData = HashParameters.Get(reply, "data", (Hashtable)null);
		if (null != role && null != replyData)
		{
			Keep(role, replyData);
			replyData["MailDirty"] = (byte)(GetMaxMailID(role.account) > role.mailListed ? 1 : 0);
		}
		return MiniJSON.jsonEncode(reply);
	}

	/// <summary>
	/// A new role starts as a new player: at the first tutorial step, with the first level of the
	/// first theme open.
	/// </summary>
	static Role NewRole(string account, string name)
	{
		Role role = new Role();
		role.account = account;
		role.name = name;
		role.tutorial = (byte)TUTORIAL_ID.BASE_FIGHT;
		LevelData first = DataManager._Get.GetLevelFromTheme(1)[0];
		role.maxScene = (ushort)((first.levelTheme << 8) | (int)first.levelId);
		roles[account] = role;
		return role;
	}

	/// <summary>
	/// A tutorial's reward (DataSet_Newbie) with its completion: a hero (type 4) as the client reads one from
	/// that reply (UniqueID, HeroID), kept with the role; diamonds (type 1, the table's mileage) as the new total.
	/// </summary>
	static void TutorialReward(Role role, int tutorialId, Hashtable data)
	{
		TutorialRewardData reward = DataManager._Get.GetTutorialRewardData(tutorialId);
		UserData userData = FriendManager._Get.userData;
		switch (reward.rewardType)
		{
			case 1:
				data.Add("CurGold", userData.GetMoney(MONEY_TYPE.MT_GOLD) + (uint)reward.param2);
				break;
			case 4:
				uint uniqueID = NewHeroUniqueID();
				data.Add("UniqueID", uniqueID);
				data.Add("HeroID", (uint)reward.param1);
				role.tutorialHeroes[uniqueID] = (uint)reward.param1;
				break;
		}
	}

	/// <summary>
	/// The unique id of a hero the role gets: one past the highest it holds.
	/// </summary>
	static uint NewHeroUniqueID()
	{
		uint uniqueID = 0;
		foreach (uint key in FriendManager._Get.userData._MyHeros.Keys)
			uniqueID = Math.Max(uniqueID, key);
		return uniqueID + 1;
	}

	/// <summary>
	/// The offline server's login data for the role: its account, name, tutorial step, progress and
	/// money. The role's data is then held here as the client holds it; the offline server starts
	/// over for each login, so what it keeps (missions, sign-in, friends) lasts one login.
	/// </summary>
	static Hashtable Login(Hashtable request, Role role)
	{
		CoreContext._Get.InitManager();
		GlobalMonoSingleton<OfflineDataManager>.ForceReinitialize();
		OfflineDataManager._Get.Init();
		int msg = HashParameters.Get(request, "msg", 0);
		request["msg"] = MessageIDDefine.TCPT_GAMELOGIN_CG;
		Hashtable reply = MiniJSON.jsonDecode(Offline(request)) as Hashtable;
		reply["msg"] = msg;

		Hashtable data = (Hashtable)reply["data"];
		data["Account"] = role.account;
		data["Name"] = role.name;
		data["CurGuidIndex"] = role.tutorial;
		data["MaxSceneID"] = role.maxScene;
		// A new role's money is the offline player's, with a full set of raid keys for its first levels.
		if (null == role.money)
		{
			role.money = HashParameters.Get(data, "Money", (ArrayList)null);
			role.money[(int)MONEY_TYPE.MT_RAIDSKEY] = Constant._Max_RaidsKey;
		}
		data["Money"] = role.money;
		role.mailListed = 0;
		Hashtable heroes = (Hashtable)data["HeroInfo"];
		foreach (DictionaryEntry hero in role.tutorialHeroes)
		{
			((ArrayList)heroes["UniqueID"]).Add(hero.Key);
			((ArrayList)heroes["HeroID"]).Add(hero.Value);
		}

		FriendManager._Get.OnUserLogin(reply);
		return reply;
	}

	/// <summary>
	/// The role's progress, money and heroes as the reply leaves them, read as the client reads them, so that
	/// the offline server's next answers start from them.
	/// </summary>
	static void Keep(Role role, Hashtable data)
	{
		role.maxScene = HashParameters.Get(data, "MaxSceneID", role.maxScene);
		CoreContext._Get._CurrentLevelID = role.maxScene;
		UserData userData = FriendManager._Get.userData;
		userData.ReadOwnedHerosInfo(data, true);
		userData.ReadOneHeroInfo(data);
		for (int i = 0; i < MoneyKeys.Length; ++i)
		{
			userData.SetMoney((MONEY_TYPE)i, HashParameters.Get(data, MoneyKeys[i], userData.GetMoney((MONEY_TYPE)i)));
			role.money[i] = userData.GetMoney((MONEY_TYPE)i);
		}
	}

	/// <summary>
	/// The request answered by the offline server, on the engine's frame loop.
	/// </summary>
	static string Offline(Hashtable request)
	{
		string answer = null;
		OfflineDataManager._Get.HandleRequest(request, (int msgId, string message, string error) => answer = message);
		for (int frame = 0; null == answer && frame < 300; ++frame)
			PlayerLoop.Step(FrameTime);
		return answer ?? MiniJSON.jsonEncode(CreateReply(HashParameters.Get(request, "msg", 0)));
	}

	static Hashtable CreateReply(int msg)
	{
		Hashtable reply = new Hashtable();
		reply.Add("msg", msg);
		reply.Add("data", new Hashtable());
		return reply;
	}

	static string Error(int msg, HTTP_MSG_ERROR error)
	{
		Hashtable reply = new Hashtable();
		reply.Add("msg", msg);
		reply.Add("errorno", (int)error);
		return MiniJSON.jsonEncode(reply);
	}

	#region Mail

	static Hashtable ReadMailFile()
	{
		Hashtable mails = File.Exists(MailFile) ? MiniJSON.jsonDecode(File.ReadAllText(MailFile)) as Hashtable : null;
		return mails ?? new Hashtable();
	}

	static ArrayList GetMails(string account)
	{
		return HashParameters.Get(ReadMailFile(), account, new ArrayList());
	}

	static uint GetMaxMailID(string account)
	{
		uint max = 0;
		foreach (Hashtable mail in GetMails(account))
			max = Math.Max(max, HashParameters.Get(mail, "MailID", 0u));
		return max;
	}

	/// <summary>
	/// The role's mails after startID, in columns as MailManager.ReadMailInfo reads them; a mail is
	/// kept "Days" days from the server's time.
	/// </summary>
	static Hashtable MailList(Role role, uint startID)
	{
		Hashtable reply = CreateReply(MessageIDDefine.TCPT_INFO_CG);
		Hashtable data = (Hashtable)reply["data"];
		Hashtable list = new Hashtable();
		string[] columns = { "MailID", "DestroyTime", "From", "ItemType", "Param1", "Param2", "Param3" };
		foreach (string column in columns)
			list.Add(column, new ArrayList());
		foreach (Hashtable mail in GetMails(role.account))
		{
			uint id = HashParameters.Get(mail, "MailID", 0u);
			if (id <= startID)
				continue;
			((ArrayList)list["MailID"]).Add(id);
			((ArrayList)list["DestroyTime"]).Add(FriendManager._Get.userData._ClientTime + HashParameters.Get(mail, "Days", 0u) * 24 * 3600);
			((ArrayList)list["From"]).Add(HashParameters.Get(mail, "From", string.Empty));
			((ArrayList)list["ItemType"]).Add(HashParameters.Get(mail, "ItemType", 0));
			((ArrayList)list["Param1"]).Add(HashParameters.Get(mail, "Param1", 0u));
			((ArrayList)list["Param2"]).Add(HashParameters.Get(mail, "Param2", 0u));
			((ArrayList)list["Param3"]).Add(HashParameters.Get(mail, "Param3", 0u));
			role.mailListed = Math.Max(role.mailListed, id);
		}
		data.Add("MailList", list);
		data.Add("Reset", 0 == startID);
		data.Add("Over", true);
		return reply;
	}

	/// <summary>
	/// The mails of the list taken out of the file, their money added to the role's ("Cur..." totals)
	/// and a hero of theirs made the role's; null when one isn't there or holds another kind of item.
	/// </summary>
	static Hashtable CollectMail(Role role, ArrayList mailIDList)
	{
		Hashtable file = ReadMailFile();
		ArrayList mails = HashParameters.Get(file, role.account, new ArrayList());
		Hashtable reply = CreateReply(MessageIDDefine.TCPT_GETMAILITEM_CG);
		Hashtable data = (Hashtable)reply["data"];
		UserData userData = FriendManager._Get.userData;
		ArrayList collected = new ArrayList();
		for (int i = 0; null != mailIDList && i < mailIDList.Count; ++i)
		{
			uint id = HashParameters.Get(mailIDList, i, 0u);
			Hashtable mail = null;
			foreach (Hashtable one in mails)
			{
				if (HashParameters.Get(one, "MailID", 0u) == id)
					mail = one;
			}
			if (null == mail)
				return null;

			uint param1 = HashParameters.Get(mail, "Param1", 0u);
			uint param2 = HashParameters.Get(mail, "Param2", 0u);
			switch ((MAIL_ITEM_TYPE)HashParameters.Get(mail, "ItemType", 0))
			{
				case MAIL_ITEM_TYPE.MONEY:
					if (param1 >= MoneyKeys.Length)
						return null;
					data[MoneyKeys[param1]] = HashParameters.Get(data, MoneyKeys[param1], userData.GetMoney((MONEY_TYPE)param1)) + param2;
					break;
				case MAIL_ITEM_TYPE.SPECIFYHERO:
					if (data.ContainsKey("UniqueID") || 0 == DataManager._Get.GetActorData(param1).RolePID)
						return null;
					data.Add("UniqueID", NewHeroUniqueID());
					data.Add("HeroID", param1);
					userData.ReadOneHeroInfo(data);
					break;
				default:
					return null;
			}
			mails.Remove(mail);
			collected.Add(id);
		}
		data.Add("MailIDList", collected);
		file[role.account] = mails;
		File.WriteAllText(MailFile, MiniJSON.jsonEncode(file));
		return reply;
	}

	#endregion
}
