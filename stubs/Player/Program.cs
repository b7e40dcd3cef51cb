// Stand-in for the Unity player and the start scene (see README): it creates what the start scene holds
// (Launch and AppManager with its settings), runs the frame loop and reads typed commands from standard input.
using System;
using System.Collections.Generic;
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

		Start(args);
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

	// The start scene: the app's activity, one object with AppManager (its serialized settings filled for this machine) and Launch.
	// ARGS may set the mode and the platform: "mode=DEBUG_INTERNAL", "platform=FGwan".
	public static void Start(params string[] args)
	{
		// The device starts the app's activity, the FGwan SDK plugin's (stubs/FGwanPlugin).
		com.unity3d.player.UnityPlayer.currentActivity = new FGwanActivity();

		GameObject scene = new GameObject("Launch");
		scene.SetActive(false);

		AppManager appManager = scene.AddComponent<AppManager>();
		appManager.settings = new AppSetting();
		appManager.settings._Mode = APP_MODE.DEBUG;
		appManager.settings._Platform = PLATFORM_PROVIDER.INTERNAL;
		appManager.settings._AssetSource = ASSET_SOURCE.LOCAL;
		appManager.settings._DataSource = DATA_SOURCE.LOCAL;
		appManager.settings._AppVersion = "1.0.0";
		foreach (string arg in args)
		{
			string[] pair = arg.Split('=');
			if (pair[0] == "mode")
				appManager.settings._Mode = Enum.Parse<APP_MODE>(pair[1], true);
			else if (pair[0] == "platform")
				appManager.settings._Platform = Enum.Parse<PLATFORM_PROVIDER>(pair[1], true);
			else
				throw new ArgumentException("unknown setting: " + arg);
		}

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
			GameObject target = FindShown(parts[0]);
			object arg = parts.Length > 2 ? (object)parts[2] : null;
			UICamera.Notify(target, parts[1], arg);
			PlayerLoop.Step(FrameTime);
			break;
		}

		case "type":
		{
			string[] parts = rest.Split(new char[] { ' ' }, 2);
			GameObject field = FindShown(parts[0]);
			UIInput input = field.GetComponent<UIInput>();
			// A popup list takes the text as the item picked from its opened list.
			if (null == input)
			{
				field.GetComponent<UIPopupList>().value = parts.Length > 1 ? parts[1] : "";
				PlayerLoop.Step(FrameTime);
				break;
			}
			input.value = parts.Length > 1 ? parts[1] : "";
			input.Submit();
			PlayerLoop.Step(FrameTime);
			break;
		}

		case "tap":
			Tap(rest);
			break;

		case "key":
		{
			KeyCode key = Enum.Parse<KeyCode>(rest, true);
			Input.SetKeyDown(key);
			PlayerLoop.Step(FrameTime);
			Input.SetKeyUp(key);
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

	// PATH is the object's path from its root, e.g. "_InterfaceManager/LobbyInterface(Clone)/...". A name
	// picks the first shown object of that name among its siblings (else the first one); "Name[3]" the
	// third shown one, counting from 1 in the order of the children.
	public static GameObject FindPath(string path)
	{
		string[] names = path.Split('/');
		List<Transform> level = new List<Transform>();
		foreach (GameObject root in PlayerLoop.Roots)
			level.Add(root.transform);

		Transform found = null;
		foreach (string part in names)
		{
			string name = part;
			int nth = 0;
			int open = part.LastIndexOf('[');
			if (open > 0 && part.EndsWith("]"))
			{
				name = part.Substring(0, open);
				nth = int.Parse(part.Substring(open + 1, part.Length - open - 2), CultureInfo.InvariantCulture);
			}

			found = null;
			int shown = 0;
			foreach (Transform t in level)
			{
				if (t.gameObject.name != name)
					continue;
				if (t.gameObject.activeInHierarchy && ++shown == Math.Max(nth, 1))
				{
					found = t;
					break;
				}
				if (0 == nth && null == found)
					found = t;
			}
			if (null == found)
				return null;

			level.Clear();
			for (int i = 0; i < found.childCount; i++)
				level.Add(found.GetChild(i));
		}
		return found.gameObject;
	}

	// The object at PATH, which a player sees and can touch: a press on a hidden object reaches nothing.
	static GameObject FindShown(string path)
	{
		GameObject go = FindPath(path);
		if (null == go)
			throw new Exception("no object at " + path);
		if (!go.activeInHierarchy)
			throw new Exception("not shown: " + path);
		// A button that the page turned off (its collider disabled) takes no touch.
		Collider collider = go.GetComponent<Collider>();
		if (null != collider && !collider.enabled)
			throw new Exception("not pressable: " + path);
		return go;
	}

	// A touch on the world, through the camera that shows it: "tap PATH" (or an object's name) on an object, "tap X Z"
	// on that point of the ground; a last word "hold SECONDS" keeps the finger there (on the object, as it moves).
	static void Tap(string rest)
	{
		string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float hold = 0f;
		if (words.Length > 2 && words[words.Length - 2] == "hold")
		{
			hold = float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture);
			Array.Resize(ref words, words.Length - 2);
		}

		GameObject target = null;
		float x, z;
		if (words.Length != 2 || !float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			|| !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
		{
			// A world object may be named alone, wherever it stands (as GameObject.Find finds it).
			string path = string.Join(" ", words);
			target = null == FindPath(path) && null != GameObject.Find(path) ? GameObject.Find(path) : FindShown(path);
			x = z = 0f;
		}
		Vector3 point = new Vector3(x, 0f, z);

		Camera camera = CameraManager._Get._CurrentCamera;
		if (null == camera)
			throw new Exception("no world camera");

		Input.SetMouseButtonDown(0);
		for (float t = 0f; ; t += FrameTime)
		{
			// An object is touched where it is seen: the middle of its collider.
			if (null != target)
				point = null != target.GetComponent<Collider>() ? target.GetComponent<Collider>().bounds.center : target.transform.position;
			Input.SetMousePosition(camera.WorldToScreenPoint(point));
			PlayerLoop.Step(FrameTime);
			if (t + FrameTime > hold)
				break;
		}
		Input.SetMouseButtonUp(0);
		PlayerLoop.Step(FrameTime);
	}

	// Prints the shown interfaces and, under each, its active labels, sprites and toggles; then what OnGUI drew.
	static void Show()
	{
		foreach (GameObject root in PlayerLoop.Roots)
			ShowNode(root.transform, 0);
		if (GUI.Drawn.Count > 0)
			Console.WriteLine("[OnGUI]");
		foreach (string text in GUI.Drawn)
			Console.WriteLine("  \"" + text + "\"");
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
