// Stand-in for NGUI's Localization (the old instance API): "KEY = value" text per language; an unknown key stays as it is (see README).
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	// The one Localization; made (and kept across levels) on first use when no scene object has one.
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	public string startingLanguage = "English";
	// Language files to choose from; a language not here is looked for in Resources.
	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	// Name of the loaded language. Setting it loads the text asset of that name from languages, else
	// Resources "Localization/<name>" or "<name>", remembers it in PlayerPrefs "Language" and tells
	// every UIRoot's objects OnLocalize; with no such asset the table is emptied.
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;
			startingLanguage = value;
			if (!string.IsNullOrEmpty(value))
			{
				if (languages != null)
				{
					for (int i = 0; i < languages.Length; ++i)
					{
						TextAsset asset = languages[i];
						if (asset != null && asset.name == value)
						{
							Load(asset);
							return;
						}
					}
				}
				TextAsset txt = Resources.Load("Localization/" + value, typeof(TextAsset)) as TextAsset;
				if (txt == null) txt = Resources.Load(value, typeof(TextAsset)) as TextAsset;
				if (txt != null)
				{
					Load(txt);
					return;
				}
			}
			mDictionary.Clear();
			PlayerPrefs.DeleteKey("Language");
		}
	}

	void Awake ()
	{
		if (mInstance == null || mInstance == this)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
			currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
			if (string.IsNullOrEmpty(mLanguage) && languages != null && languages.Length > 0 && languages[0] != null)
				currentLanguage = languages[0].name;
		}
		else Destroy(gameObject);
	}

	void OnDestroy ()
	{
		if (mInstance == this) mInstance = null;
	}

	void Load (TextAsset asset)
	{
		mLanguage = asset.name;
		PlayerPrefs.SetString("Language", mLanguage);
		mDictionary = Parse(asset.text);
		UIRoot.Broadcast("OnLocalize", this);
	}

	// One "KEY = value" a line; "//" lines are comments and "\n" in a value is a line break.
	static Dictionary<string, string> Parse (string text)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		if (text == null) return dict;
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			if (line.StartsWith("//")) continue;
			int split = line.IndexOf('=');
			if (split <= 0) continue;
			string key = line.Substring(0, split).Trim();
			string val = line.Substring(split + 1).Trim().Replace("\\n", "\n");
			dict[key] = val;
		}
		return dict;
	}

	public string Get (string key)
	{
		string val;
		return (key != null && mDictionary.TryGetValue(key, out val)) ? val : key;
	}

	public static string Localize (string key)
	{
		return (instance != null) ? instance.Get(key) : key;
	}
}
