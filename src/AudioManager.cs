/*
 * Plays background music on one looping channel and sound effects on a fixed pool of channels.
 * Init adds all of these channels to this singleton's object, so it must run before any play, stop
 * or fade call. Music can come from resources, an asset bundle or a downloaded bundle, and every
 * path ends in PlayBGM(AudioClip). The enable flags are stored in GlobalConfigs; disabled effects
 * are not started, while disabled music is only muted.
 */
using System.Collections;
using UnityEngine;
using Game.Extension;
using Game.Extension.Asset;
using Game.Extension.Utils;

public class AudioManager : GlobalMonoSingleton<AudioManager>
{
	public enum FADE_STATE
	{
		NONE,
		FADE_IN,
		FADE_OUT,
	}

	public const string _BGM_Root = "Audio/BackMusic/";
	public const string _SFX_Root = "Audio/SFX/";

	public float bgmVolume = 1.0f;
	public float sfxVolume = 1.0f;

	public int maxSfxChannel = 5;

	public FADE_STATE state;

	private AudioSource bgmChannel;

	private string lastBGMName;

	private string playingBGMName;

	private AudioSource[] sfxChannels;

	/// <summary>
	/// Turning music off only mutes the channel rather than stopping it, so turning it back
	/// on restores volume to 1 and resumes the same clip.
	/// </summary>
	public bool _EnableBGM
	{
		get { return GlobalConfigs._BackgroundMusicEnabled; }
		set
		{
			if (GlobalConfigs._BackgroundMusicEnabled && !value)
			{
				// closed
				if (null != bgmChannel)
				{
					bgmChannel.volume = 0.0f;
				}
			}
			else if (!GlobalConfigs._BackgroundMusicEnabled && value)
			{
				// opened
				if (null != bgmChannel)
				{
					bgmChannel.volume = 1.0f;
					PlayBGM(bgmChannel.clip, true);
				}

			}

			GlobalConfigs._BackgroundMusicEnabled = value;
		}
	}

	public bool _EnableSFX
	{
		get { return GlobalConfigs._SoundsEnabled; }
		set { GlobalConfigs._SoundsEnabled = value; }
	}

	public void Init()
	{
		AudioListener lis = UnityUtils.AddComponent<AudioListener>(_CachedGameObject, false);
		bgmChannel = UnityUtils.AddComponent<AudioSource>(_CachedGameObject, false);
		// Unity treats lower priority numbers as more important, so the effect channels at 99 rank
		// just above music at 100.
		bgmChannel.priority = 100;
		bgmChannel.playOnAwake = false;
		bgmChannel.loop = true;
		// When music is disabled, the channel still exists but starts silent, the same state the
		// _EnableBGM setter produces when it mutes.
		bgmChannel.volume = _EnableBGM ? bgmVolume : 0.0f;
		sfxChannels = new AudioSource[maxSfxChannel];

		for (int i = 0; i < maxSfxChannel; i++)
		{
			sfxChannels[i] = UnityUtils.AddComponent<AudioSource>(_CachedGameObject, true);
			sfxChannels[i].loop = false;
			sfxChannels[i].playOnAwake = false;
			sfxChannels[i].priority = 99;
			sfxChannels[i].volume = sfxVolume;
		}
	}

	public bool IsSfxPlaying(AudioClip clip)
	{
		bool found = false;

		for (int i = 0; i < maxSfxChannel; i++)
		{
			if(null!=sfxChannels[i].clip && sfxChannels[i].clip == clip && sfxChannels[i].isPlaying)
				return true;
		}

		return found;
	}

	public void PlaySfx(AudioClip clip)
	{
		if (!_EnableSFX)
			return;

		// The first idle channel gets the clip; when every channel is busy the sound is dropped.
		for (int i = 0; i < maxSfxChannel; i++)
		{
			if (!sfxChannels[i].isPlaying)
			{
				sfxChannels[i].PlayOneShot(clip);
				return;
			}
		}
	}

	public void PlaySfx(int sourceIndex, AudioClip clip)
	{
		// The index must be below the channel count fixed by maxSfxChannel at Init; the null and
		// enable checks happen in the AudioSource overload.
		GeneralUtils.Assert(sourceIndex < sfxChannels.Length);

		PlaySfx(sfxChannels[sourceIndex], clip);
	}

	public void PlaySfx(AudioSource source, AudioClip clip)
	{
		if (null != source && null != clip && _EnableSFX)
		{
			source.PlayOneShot(clip);
		}
	}

	public void PlayBGM(AudioClip clip, bool loop = true)
	{
		if (null != clip)
		{
			// Clips are compared by name, so a request for the music already on the channel leaves
			// it playing uninterrupted. This is what lets the _EnableBGM setter pass the current
			// clip without restarting it.
			if (null != bgmChannel.clip && bgmChannel.clip.name == clip.name)
				return;

			bgmChannel.clip = clip;
			bgmChannel.loop = loop;
			bgmChannel.Play();
		}
	}

	public void PlayBGM(string clipName)
	{
		// The name is appended to _BGM_Root, so "Town" loads Audio/BackMusic/Town; a null result
		// is ignored by PlayBGM(AudioClip).
		AudioClip clip = UnityUtils.Load<AudioClip>(_BGM_Root + clipName, false);
		PlayBGM(clip, true);
	}

	public void PlayStreamingBGM(string fileName, string clipName)
	{
		AssetManager.LoadFromCacheOrDownload(fileName, delegate(DownloadableObject obj)
		{
			// Runs later, when the download finishes; the clip is then pulled by name from the
			// downloaded object.
			if (obj != null && obj._CachedObject != null)
			{
				AudioClip clip = (AudioClip)obj.Load(clipName, typeof(AudioClip));
				PlayBGM(clip);
			}
		});
	}

	public void PlayBGM(string assetName, string assetBundleName)
	{
		// The asset name is the first parameter and the bundle name the second, the reverse of the
		// order AssetManager.Load takes them.
		AudioClip clip = AssetManager.Load(assetBundleName, assetName, typeof(AudioClip)) as AudioClip;

		if (null == clip)
		{
			Debug.LogError("Can NOT load AudioClip asset:" + assetName + " From AssetBundle:" + assetBundleName);
			return;
		}

		PlayBGM(clip, true);
	}

	public void PlayBGMWithFade(AudioClip clip)
	{
		StartCoroutine(FadeBGM(clip));
	}

	public void StopBGM()
	{
		if (bgmChannel.isPlaying)
		{
			bgmChannel.Stop();
		}
	}

	private IEnumerator FadeBGM(AudioClip clip)
	{
		if (null != clip)
		{
			float fade = bgmChannel.volume;

			if (bgmChannel.isPlaying)
			{
				while (fade > 0.0f)
				{
					// Volume drops by 5 per second, so a full-volume channel goes silent in about
					// 0.2 s; at 60 fps that is about 12 frames of roughly 0.083 each.
					fade -= 5.0f * Time.deltaTime;
					bgmChannel.volume = Mathf.Clamp01(fade);
					yield return null;
				}
			}

			// Unlike PlayBGM, no name check is made, so even the same clip restarts from the
			// beginning; the loop flag is left as it was.
			fade = 0.0f;
			bgmChannel.volume = 0.0f;
			bgmChannel.clip = clip;
			bgmChannel.Play();

			while (fade < 1.0f)
			{
				fade += 5.0f * Time.deltaTime;
				bgmChannel.volume = Mathf.Clamp01(fade);
				yield return null;
			}

			bgmChannel.volume = 1.0f;
		}
	}

	private IEnumerator StopBGMWithFade(float time)
	{
		if (bgmChannel.isPlaying)
		{
			float f = time;

			while (f > 0.0f)
			{
				f -= Time.deltaTime;
				// Volume is multiplied by the remaining fraction each frame, so the drop
				// compounds. With time 1 and 0.1 s frames, volume goes 0.9, 0.72, 0.504 and so on,
				// and the loop ends once f is no longer positive.
				bgmChannel.volume *= f / time;
				yield return null;
			}
		}

		// The tracked name is cleared and the channel stopped even when nothing was playing.
		playingBGMName = string.Empty;
		bgmChannel.Stop();
	}
}
