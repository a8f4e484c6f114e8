/*
 * Plays sounds from a trigger volume in the mode chosen by triggerType. The modes are a one-shot
 * that then destroys its object, a one-shot on each entry, a clip that plays while the player
 * stays inside and fades out on leaving, or battle music. Battle mode runs from Update: it starts
 * music while the player is inside during a fight, fades it when the fight ends, and pauses or
 * resumes the ambient controller around it. The static battleMusicPlaying flag is shared by every
 * SoundTrigger, and fadingOut lets code outside the coroutine cancel a running fade.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof(AudioSource))]
[AddComponentMenu ("Hero/Sound trigger")]
public class SoundTrigger : MonoBehaviour {
	[DoNotSerialize]
	public SoundTriggerType triggerType = SoundTriggerType.onFirstEnter;
	[DoNotSerialize]
	public float fadeDuration = 3f;
	[DoNotSerialize]
	public AudioClip[] sounds;
	
	bool playerIn; //only use for stay
	/// <summary>
	/// True while a fade coroutine runs; clearing it elsewhere ends the running fade without
	/// stopping the source.
	/// </summary>
	bool fadingOut;
	AudioSource myAudio;
	
	/// <summary>
	/// Shared by all instances, so while one battle trigger has it set, the other playing battle
	/// triggers stay out of the fade-out branch in Update.
	/// </summary>
	[System.NonSerialized]
	static public bool battleMusicPlaying = false;
	AmbientSoundController asc;
	
	public virtual void Start () {
		myAudio = audio;
		
		if (triggerType == SoundTriggerType.battle) {
			// Battle music starts silent and Update raises it while the fight is on.
			myAudio.volume = 0;
		}
	}
	
	public virtual void OnTriggerEnter (Collider other) {
		if (GlobalUpdater.trailerBuild) {
			Destroy(this); //destroy only the component (not the gameobject!), so we can play it once again later if we want to 
			return;
		}
		
		if (sounds.Length == 0) {
			return;
		}
		
		AudioClip clip = null;
		
		switch (triggerType) {
		case SoundTriggerType.onFirstEnter:
			clip = sounds[Random.Range(0,sounds.Length)];
			
			if (clip != null)
				AudioSource.PlayClipAtPoint(clip, transform.position);
			
			// Destroys the whole object, so this sound fires only once.
			Destroy(gameObject);
			break;
			
		case SoundTriggerType.onEnter:
			clip = sounds[Random.Range(0,sounds.Length)];
			
			if (clip != null)
				AudioSource.PlayClipAtPoint(clip, transform.position);
			break;
		
		case SoundTriggerType.onStay:
			
			break;
		}
		
	}
	
	public virtual void Update () {
		switch (triggerType) {
		case SoundTriggerType.onFirstEnter:
			
			break;
			
	    case SoundTriggerType.onEnter:
		
			break;
			
		case SoundTriggerType.onStay:
			
			break;
			
		case SoundTriggerType.battle:
			if (!battleMusicPlaying	&& myAudio.isPlaying && !fadingOut) {
				FadeOut(false);
			} else {
				
				// When the fight is over but music is still flagged on, this clears the flag,
				// fades this track and brings the ambient sound back.
				if (GlobalUpdater.FightIsOn() == false && battleMusicPlaying == true) {
					battleMusicPlaying = false;
					FadeOut(false);
					
					if (asc == null)
						asc = FindObjectOfType(typeof(AmbientSoundController)) as AmbientSoundController;
					if (asc != null)
						asc.FadeInAndResume(fadeDuration);
				}
				
				if (GlobalUpdater.FightIsOn() == true) {
					// Cancels any running fade so a renewed fight keeps the music; volume then
					// climbs by 2 per second, for example from 0 to 1 in half a second.
					fadingOut = false;
					if (battleMusicPlaying && !fadingOut)
						myAudio.volume = Mathf.Min(1, myAudio.volume + Time.deltaTime * 2);
				}
				
				if (playerIn == true && GlobalUpdater.FightIsOn() == true) {
					
					// A new track starts only when more than one antifollower is active.
					if (myAudio.isPlaying == false && GlobalUpdater.activeAntifollowers.Count > 1) {
						myAudio.clip = sounds[Random.Range(0,sounds.Length)];
						myAudio.Play();
					}
					
					if (battleMusicPlaying == false) {
						battleMusicPlaying = true;
						
						if (asc == null)
							asc = FindObjectOfType(typeof(AmbientSoundController)) as AmbientSoundController;
						if (asc != null)
							asc.FadeOutAndPause(fadeDuration);
					}
				}
			}
			break;
		}
		
	}
	
	/// <summary>
	/// playerIn is set on every stay frame while there are sounds, and only cleared on exit, so it
	/// reflects presence only for onStay and battle triggers.
	/// </summary>
	public virtual void OnTriggerStay (Collider other) {
		if (sounds.Length == 0)
			return;
		
		playerIn = true;
		
		switch (triggerType) {
		case SoundTriggerType.onFirstEnter:
			
			break;
			
	    case SoundTriggerType.onEnter:
		
			break;
			
		case SoundTriggerType.onStay:
			myAudio.volume = 1;
			if (!myAudio.isPlaying) {
				myAudio.volume = 1;
				myAudio.clip = sounds[Random.Range(0,sounds.Length)];
				myAudio.Play();
			}
			break;
		}
	}
	
	public virtual void OnTriggerExit (Collider other) {
		switch (triggerType) {
		case SoundTriggerType.onFirstEnter:
			
			break;
			
	    case SoundTriggerType.onEnter:
		
			break;
			
		case SoundTriggerType.onStay:
			// Exit fades only when something is playing; otherwise playerIn keeps its value.
			if (myAudio.isPlaying) {
				playerIn = false;
				FadeOut(false);
			}
			break;
		
		case SoundTriggerType.battle:
			playerIn = false;
			break;
		}
	}
	
	public virtual void FadeOut(bool destroyAfter) {
		StartCoroutine (FadeOutCoroutine(destroyAfter));
	}
	
	public virtual IEnumerator FadeOutCoroutine (bool destroyAfter) {
		// Only one fade runs at a time, and a second call returns at once.
		if (fadingOut)
			yield break;
		
		fadingOut = true;
		
		var startTime = Time.time;
		var endTime = startTime + fadeDuration;
		
		while (Time.time < endTime && fadingOut == true) {
			if (triggerType == SoundTriggerType.onStay && playerIn == true)
				break;
			if (triggerType == SoundTriggerType.battle && battleMusicPlaying == true)
				break;
				
			// Linear ramp: with fadeDuration 3, one and a half seconds in gives progress 0.5 and volume
			// 0.5.
			float progress = (Time.time-startTime) / fadeDuration;
			
			myAudio.volume = 1 - progress;
			
			yield return null;
		}
		
		if (fadingOut == true) { //if the fade was not cancelled
			if (!playerIn || triggerType != SoundTriggerType.onStay) { //if player is out of the circle (only onStay)
				myAudio.Stop();
				if (destroyAfter) {
					Destroy(gameObject);
				}
			}	
		}
		
		fadingOut = false;
		
	}
}
