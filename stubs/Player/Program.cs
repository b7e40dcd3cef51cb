// Stand-in for the Unity player and the start scene (see README): it creates what the start scene holds
// (Launch and AppManager with its settings), runs the frame loop and reads typed commands from standard input.
using System;
using System.Globalization;
using System.Text;
using Engine.Utility;
using UnityEngine;

public static class Program
{
	const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		PlayerLoop.DataRoot = AppContext.BaseDirectory;

		Start();
		PlayerLoop.Step(FrameTime);

		string line;
		while (!PlayerLoop.QuitRequested && null != (line = Console.In.ReadLine()))
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;

			Console.WriteLine("> " + line);
			try
			{
				if (!Execute(line))
					break;
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
		}

		Application.Quit();
		return 0;
	}

	// The start scene: one object with AppManager (its serialized settings filled for this machine) and Launch.
	public static void Start()
	{
		GameObject scene = new GameObject("Launch");
		scene.SetActive(false);

		AppManager appManager = scene.AddComponent<AppManager>();
		appManager.settings = new AppSetting();
		appManager.settings._Mode = APP_MODE.DEBUG;
		appManager.settings._Platform = PLATFORM_PROVIDER.INTERNAL;
		appManager.settings._AssetSource = ASSET_SOURCE.LOCAL;
		appManager.settings._DataSource = DATA_SOURCE.LOCAL;
		appManager.settings._AppVersion = "1.0.0";

		scene.AddComponent<Launch>();
		scene.SetActive(true);
	}

	// Runs one command; false for quit.
	public static bool Execute(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";

		switch (words[0])
		{
		case "wait":
			PlayerLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture), FrameTime);
			break;

		case "send":
		{
			string[] parts = rest.Split(new char[] { ' ' }, 3);
			GameObject target = FindPath(parts[0]);
			if (null == target)
				throw new Exception("no object at " + parts[0]);
			object arg = parts.Length > 2 ? (object)parts[2] : null;
			UICamera.Notify(target, parts[1], arg);
			PlayerLoop.Step(FrameTime);
			break;
		}

		case "type":
		{
			string[] parts = rest.Split(new char[] { ' ' }, 2);
			GameObject field = FindPath(parts[0]);
			if (null == field)
				throw new Exception("no object at " + parts[0]);
			UIInput input = field.GetComponent<UIInput>();
			input.value = parts.Length > 1 ? parts[1] : "";
			input.Submit();
			PlayerLoop.Step(FrameTime);
			break;
		}

		case "show":
			Show();
			break;

		case "quit":
			return false;

		default:
			Console.WriteLine("! unknown command: " + words[0]);
			break;
		}
		return true;
	}

	// PATH is the object's path from its root, e.g. "_InterfaceManager/LobbyInterface/...".
	public static GameObject FindPath(string path)
	{
		string[] names = path.Split(new char[] { '/' }, 2);
		foreach (GameObject root in PlayerLoop.Roots)
		{
			if (root.name != names[0])
				continue;
			if (names.Length == 1)
				return root;
			Transform child = root.transform.Find(names[1]);
			if (null != child)
				return child.gameObject;
		}
		return null;
	}

	// Prints the shown interfaces and, under each, its active labels, sprites and toggles.
	static void Show()
	{
		foreach (GameObject root in PlayerLoop.Roots)
			ShowNode(root.transform, 0);
	}

	static void ShowNode(Transform node, int depth)
	{
		GameObject go = node.gameObject;
		if (!go.activeInHierarchy)
			return;

		if (null != go.GetComponent<Interface>())
		{
			Console.WriteLine(new string(' ', depth * 2) + "[" + go.name + "]");
			depth++;
		}

		if (depth > 0)
		{
			string indent = new string(' ', depth * 2);
			UILabel label = go.GetComponent<UILabel>();
			if (null != label && label.enabled && !string.IsNullOrEmpty(label.text))
				Console.WriteLine(indent + go.name + ": \"" + label.text + "\"");
			UISprite sprite = go.GetComponent<UISprite>();
			if (null != sprite && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
				Console.WriteLine(indent + go.name + ": <" + sprite.spriteName + ">");
			UIToggle toggle = go.GetComponent<UIToggle>();
			if (null != toggle)
				Console.WriteLine(indent + go.name + ": [" + (toggle.value ? "x" : " ") + "]");
		}

		for (int i = 0; i < node.childCount; i++)
			ShowNode(node.GetChild(i), depth);
	}
}
