// Stand-in for NGUI 3.x's NGUITools: activation, child creation, parent lookup, sound settings (see README).
using UnityEngine;

public static class NGUITools
{
	static float mGlobalVolume = 1f;
	static bool mLoaded = false;

	// Sound volume, kept in PlayerPrefs under "Sound".
	public static float soundVolume
	{
		get
		{
			if (!mLoaded)
			{
				mLoaded = true;
				mGlobalVolume = PlayerPrefs.GetFloat("Sound", 1f);
			}
			return mGlobalVolume;
		}
		set
		{
			if (mGlobalVolume != value)
			{
				mLoaded = true;
				mGlobalVolume = value;
				PlayerPrefs.SetFloat("Sound", value);
			}
		}
	}

	// No sound is played in the stand-in, so there is no AudioSource to return.
	public static AudioSource PlaySound (AudioClip clip)
	{
		return null;
	}

	public static bool GetActive (Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static bool GetActive (GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActiveSelf (GameObject go, bool state)
	{
		go.SetActive(state);
	}

	// As NGUI's compatibility mode: activating an object whose children are all inactive also
	// activates those children (and so on down).
	public static void SetActive (GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate (Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i)
			Activate(t.GetChild(i));
	}

	// A new empty child with a reset local transform on the parent's layer.
	public static GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null) Attach(go, parent);
		return go;
	}

	// A copy of the prefab as a child, with a reset local transform, on the parent's layer.
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null)
		{
			go.name = prefab.name;
			if (parent != null) Attach(go, parent);
		}
		return go;
	}

	// A new child named after T (without NGUI's "UI" prefix) that carries a T.
	public static T AddChild<T> (GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		string name = typeof(T).Name;
		go.name = name.StartsWith("UI") ? name.Substring(2) : name;
		return go.AddComponent<T>();
	}

	static void Attach (GameObject go, GameObject parent)
	{
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// The T on the object or on its nearest parent that has one.
	public static T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		return FindInParents<T>(go.transform);
	}

	public static T FindInParents<T> (Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// The camera that draws the layer: a UICamera's first, then the main camera, then any enabled one.
	public static Camera FindCameraForLayer (int layer)
	{
		int layerMask = 1 << layer;
		for (int i = 0; i < UICamera.list.Count; ++i)
		{
			Camera cam = UICamera.list[i].cachedCamera;
			if (cam != null && (cam.cullingMask & layerMask) != 0) return cam;
		}
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & layerMask) != 0) return main;

		Object[] cameras = Object.FindObjectsOfType(typeof(Camera));
		for (int i = 0; i < cameras.Length; ++i)
		{
			Camera cam = cameras[i] as Camera;
			if (cam != null && cam.enabled && (cam.cullingMask & layerMask) != 0) return cam;
		}
		return null;
	}
}
