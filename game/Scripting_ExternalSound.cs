/*
 * Plays a random clip from sounds on this object's AudioSource when PlayRandomSound is called,
 * ignoring calls while a clip is playing; the component removes itself at Start if it has no
 * clips.
 */
using System;
using UnityEngine;
[Serializable]
[RequireComponent(typeof(AudioSource))]
public class Scripting_ExternalSound : MonoBehaviour
{
	[DoNotSerialize]
	public AudioClip[] sounds;
	private AudioSource myAudio;
	public void Start()
	{
		myAudio = audio;
		if (sounds == null || sounds.Length == 0)
		{
			UnityEngine.Object.Destroy(this);
		}
	}
	public void PlayRandomSound()
	{
		if (myAudio.isPlaying)
		{
			return;
		}
		AudioClip audioClip = sounds[UnityEngine.Random.Range(0, sounds.Length)];
		if (audioClip != null)
		{
			myAudio.clip = audioClip;
			myAudio.Play();
		}
	}
}
