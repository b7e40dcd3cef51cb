/*
 * Plays sound effects through one AudioSource that Init adds to the actor's GameObject. Loaded
 * clips are kept in a list keyed by asset name plus bundle name, so a repeated event reuses its
 * clip instead of loading it again. DoSfxEvent resolves an id through DataManager to those names,
 * finds or creates the matching entry, loads its clip once and hands it to AudioManager. RemoveSfx
 * resolves the same names and drops the matching entry. Init must run before any other member,
 * because it creates both the source and the list.
 */
using UnityEngine;
using System.Collections.Generic;

using Game.Extension;
using Game.Extension.Utils;
using Game.Extension.Asset;
using Game.Data;

public sealed class AudioComponent : ActorComponent
{
	/// <summary>
	/// Cached audio source.
	/// <summary>
	private AudioSource audioSource;
	/// <summary>
	/// Cached audio datas.
	/// <summary>
	private List<AudioInfo> cache;

	public AudioComponent()
	{
	}

	public override void Init(ObjectInstance obj)
	{
		base.Init(obj);

		// Looping and play-on-awake are turned off, so the source only sounds when AudioManager
		// plays a clip on it.
		audioSource = UnityUtils.AddComponent<AudioSource>(_CachedGameObject);
		audioSource.loop = false;
		audioSource.playOnAwake = false;

		cache = new List<AudioInfo>();
	}

	public override void Reset()
	{
		ClearCache();
	}

	protected override void OnRelease()
	{
		ClearCache();
		// With the list set to null, Init has to run again before ClearCache or any sound call is
		// used.
		cache = null;
	}

	// Private method
	private void ClearCache()
	{
		for (int i = 0; i < cache.Count; i++)
		{
			cache[i].Dispose();
		}
		cache.Clear();
		cache.TrimExcess();
	}

	/// <summary>
	/// Linear search that returns the first entry whose asset name and bundle name both match, or
	/// null when none does.
	/// </summary>
	private AudioInfo GetAudioInfo(string assetName, string assetBundleName)
	{
		for (int i = 0; i < cache.Count; i++)
		{
			if (cache[i].assetName.IsStringEqual(assetName) && cache[i].bundleName.IsStringEqual(assetBundleName))
			{
				return cache[i];
			}
		}
		return null;
	}
	// Private method end

	// Audio method
	public void RemoveSfx(string id)
	{
		AudioData audioData = DataManager._Get.GetAudioData(id);
		string assetName = audioData.assetName;
		string assetBundleName = audioData.bundleName;

		// An entry is only looked up when the data row gives both names.
		if (!string.IsNullOrEmpty(assetName) && !string.IsNullOrEmpty(assetBundleName))
		{
			AudioInfo info = GetAudioInfo(assetName, assetBundleName);
			if (info != null)
			{
				GeneralUtils.Destroy(ref info);
				cache.Remove(info);
				cache.TrimExcess();
			}
		}
	}

	public void DoSfxEvent(string param)
	{
		// An empty id or "0" stands for no sound, so nothing is loaded or played.
		if (string.IsNullOrEmpty(param) || param.IsStringEqual("0"))
			return;

		AudioData audioData = DataManager._Get.GetAudioData(param);
		string assetName = audioData.assetName;
		string assetBundleName = audioData.bundleName;

		AudioInfo info = GetAudioInfo(audioData.assetName, audioData.bundleName);
		
		if (info == null)
		{
			info = new AudioInfo();
			info.assetName = assetName;
			info.bundleName = assetBundleName;

			cache.Add(info);
		}
		// A new entry has no clip yet, so the clip is loaded only on the first event for that
		// entry; later events reuse it.
		if (null == info.clip)
		{
			info.clip = AssetManager.Load(assetBundleName, assetName, typeof(AudioClip)) as AudioClip;	
		}
		AudioManager._Get.PlaySfx(audioSource, info.clip);
	}

	public void PlaySfx(string name)
	{
		// Loads the clip by appending the name to the "Audio/SFX/" path, without going through the
		// cache list.
		AudioClip clip = UnityUtils.Load<AudioClip>("Audio/SFX/"+name);
		AudioManager._Get.PlaySfx(audioSource, clip);
	}
	// Audio method end

	private sealed class AudioInfo : Game.Extension.Base 
	{
		public AudioClip clip;

		public string assetName;
		public string bundleName;

		/// <summary>
		/// Disposing an entry drops its clip reference.
		/// </summary>
		protected override void DisposeUnmanaged()
		{
			clip = null;
		}
	}
}
