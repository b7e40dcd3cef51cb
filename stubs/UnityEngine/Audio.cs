// Stand-in for Unity's AudioClip, AudioSource and AudioListener (see README). No sound plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

	public sealed class AudioClip : Object
	{
		[SerializeField] private float m_Length;

		internal AudioClip() { }

		public float length { get { return m_Length; } internal set { m_Length = value; } }
	}

	// Plays for the clip's length (a clip of length 0 plays until Stop); time runs at pitch.
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private float m_Pitch = 1f;
		[SerializeField] private bool m_Loop;
		[SerializeField] private bool m_Mute;
		[SerializeField] private bool m_PlayOnAwake = true;
		[SerializeField] private int m_Priority = 128;

		private bool m_Playing;
		private bool m_Paused;
		private bool m_Started;
		private float m_Time;
		private readonly List<float> m_OneShotsLeft = new List<float>();

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public int priority { get { return m_Priority; } set { m_Priority = Mathf.Clamp(value, 0, 256); } }

		public bool isPlaying { get { return (m_Playing && !m_Paused) || m_OneShotsLeft.Count > 0; } }

		public float time
		{
			get { return m_Time; }
			set { m_Time = Math.Max(0f, value); }
		}

		public void Play()
		{
			m_Started = true;
			if (null == (object)m_Clip) return;
			if (!m_Paused) m_Time = 0f;
			m_Playing = true;
			m_Paused = false;
		}

		/// <summary>
		/// The delay is ignored here and play starts at once, unlike Unity, where the argument
		/// holds the start back by that many samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>
		/// volumeScale is ignored and nothing sounds: the one-shot only keeps isPlaying true for
		/// the clip's length, unlike Unity, which plays the clip scaled by volumeScale.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (null == (object)clip || clip.length <= 0f || m_Pitch <= 0f) return;
			m_OneShotsLeft.Add(clip.length);
		}

		public void Stop()
		{
			m_Started = true;
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
			m_OneShotsLeft.Clear();
		}

		public void Pause()
		{
			if (m_Playing) m_Paused = true;
		}

		internal override void EngineUpdate()
		{
			if (!m_Started)
			{
				m_Started = true;
				if (m_PlayOnAwake) Play();
			}
			float dt = Time.deltaTime * Math.Abs(m_Pitch);
			for (int i = m_OneShotsLeft.Count - 1; i >= 0; i--)
			{
				m_OneShotsLeft[i] -= dt;
				if (m_OneShotsLeft[i] <= 0f) m_OneShotsLeft.RemoveAt(i);
			}
			if (!m_Playing || m_Paused) return;
			m_Time += dt;
			float len = null != (object)m_Clip ? m_Clip.length : 0f;
			if (len <= 0f) return;
			if (m_Time >= len)
			{
				if (m_Loop) m_Time %= len;
				else { m_Playing = false; m_Time = 0f; }
			}
		}
	}

	public sealed class AudioListener : Behaviour { }
}
