// Stand-in for the FGwan SDK's Android plugin: the app's activity, which FGWanAndroid calls through
// AndroidPlugin (SetUnityListener, Login, Pay, SubmitRoleInfo, Logout) and which answers by UnitySendMessage
// to the listener object (OnLoginResult, OnPayResult, OnLogoutResult). Its sign-in and billing service is not
// here: a login signs in the device's own account, a payment answers unpaid (see README).
using System;
using System.IO;
using com.unity3d.player;
using UnityEngine;

public class FGwanActivity
{
	// The game's id with the SDK, from the plugin's configuration.
	public const string AppId = "100001";

	// Whether a payment goes through. No run, setting or start sets it: a payment answers unpaid unless a
	// test's own call sets it.
	public static bool Paid;

	// The object that gets the answers (SetUnityListener).
	string listener;
	// The signed-in account's session, null when signed out.
	string token;

	public void runOnUiThread(AndroidJavaRunnable runnable)
	{
		runnable();
	}

	public void SetUnityListener(string gameObjectName)
	{
		listener = gameObjectName;
	}

	// Signs in the device's account (made at the first sign-in and kept in the app's data) with a new session
	// token: "TRUE,appid,token,account".
	public void Login()
	{
		string file = Path.Combine(Application.persistentDataPath, "FGwanAccount.txt");
		string account = File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
		if (account.Length == 0)
		{
			account = "fg" + new System.Random().Next(10000000, 100000000);
			File.WriteAllText(file, account);
		}
		token = Guid.NewGuid().ToString("N");
		UnityPlayer.UnitySendMessage(listener, "OnLoginResult", "TRUE," + AppId + "," + token + "," + account);
	}

	// The billing: "FALSE" (unpaid) unless Paid and signed in.
	public void Pay(string productName, string productId, string serverId, int num)
	{
		UnityPlayer.UnitySendMessage(listener, "OnPayResult", Paid && null != token ? "TRUE" : "FALSE");
	}

	// The SDK records the role for its own use; nothing answers.
	public void SubmitRoleInfo(string serverId, string serverName, string roleId, string roleName, string roleLevel)
	{
	}

	// Ends the session: "TRUE".
	public void Logout()
	{
		token = null;
		UnityPlayer.UnitySendMessage(listener, "OnLogoutResult", "TRUE");
	}
}
