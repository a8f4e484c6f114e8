/*
 * Plays one random clip from sounds once at the object's position on Start, through a temporary
 * source that outlives this object.
 */
using System;
using UnityEngine;
[Serializable]
[AddComponentMenu("Hero/Sound on start")]
public class SoundOnStart : MonoBehaviour
{
	public AudioClip[] sounds;
	public void Start()
	{
		if (sounds.Length > 0)
		{
			AudioClip audioClip = sounds[UnityEngine.Random.Range(0, sounds.Length)];
			if (audioClip != null)
			{
				AudioSource.PlayClipAtPoint(audioClip, base.transform.position);
			}
		}
	}
}
