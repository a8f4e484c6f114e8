// Stand-in for the engine's audio (UnityEngine.AudioClip, AudioSource, AudioListener): no sound is made,
// but playing state and time run in scaled game time (advanced in Periphery.AfterUpdate).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		public int frequency = 44100;
		public int channels = 1;
		public int samples { get { return (int)(length * frequency); } }
		// For the host: a silent clip of the given length in seconds.
		public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float vol = 1f;
		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } } // kept within 0..1, as the engine does
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerPause;
		public float time;
		bool playing, paused;
		float oneShotLeft;

		public bool isPlaying { get { return (playing && clip != null) || oneShotLeft > 0f; } }

		[NonSerialized] internal bool awakePlayed; // Play On Awake done since it became active (Periphery.AfterUpdate)

		public void Play()
		{
			if (playing) time = 0f;
			playing = clip != null; paused = false;
		}
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = paused = false; time = 0f; oneShotLeft = 0f; }
		public void Pause() { if (playing) { playing = false; paused = true; } }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShotLeft = Mathf.Max(oneShotLeft, c.length); }

		internal void Advance(float dt)
		{
			if (AudioListener.pause && !ignoreListenerPause) return;
			dt *= Mathf.Abs(pitch);
			if (oneShotLeft > 0f) oneShotLeft = Mathf.Max(0f, oneShotLeft - dt);
			if (!playing || clip == null) return;
			time += dt;
			if (time < clip.length) return;
			if (loop && clip.length > 0f) time %= clip.length;
			else { playing = false; time = 0f; }
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var src = (AudioSource)go.AddComponent(typeof(AudioSource));
			src.clip = clip;
			src.volume = volume;
			src.Play();
			Object.Destroy(go, clip.length);
		}
	}
}
