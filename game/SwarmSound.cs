/*
 * Plays a swim loop whose volume follows the speed of a controlling rigidbody. The clip is picked
 * by the size of the matching follower or antifollower group. If no rigidbody is assigned, the
 * player hero's is used; antifollower counts are used when that body is evil.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[Serializable]
public class SwarmSound : MonoBehaviour
{
	[NonSerialized] public AudioClip[] swarmSwimSounds;
	
	[NonSerialized] public int maxSwarmSize = 20;
	[NonSerialized] public Rigidbody controlRigidbody;
	[NonSerialized] public float maxVolumeSpeed = 14;
	
	int swarmSizeSoundsInterval;
	AudioSource myAudio;
	
	int prevSoundId = -1;
	
	bool controlRigidbodyIsEvil;
	
	public virtual void Start (){
		myAudio = audio;	
		// Integer division: 20 and 4 clips give 5, so group sizes 0–4 use clip 0, 5–9 use clip 1,
		// and so on.
		swarmSizeSoundsInterval = maxSwarmSize/swarmSwimSounds.Length;
		if(controlRigidbody == null){
			HeroController[] heroes = (HeroController[])FindObjectsOfType(typeof(HeroController));
			foreach(HeroController hero in heroes){
				if(hero.player){
					controlRigidbody = hero.rigidbody;
					controlRigidbodyIsEvil = hero.IsEvil();
					break;
				}
			}
			if(controlRigidbody == null) Destroy(this);
		}else{
			controlRigidbodyIsEvil = controlRigidbody.tag == "Antifollower" || controlRigidbody.tag == "Antihero";
		}
	}
	
	public virtual void Update (){
		// Start removes this component when no rigidbody was found; Update still runs that frame.
		if(controlRigidbody == null) return;
		// The target volume is speed over maxVolumeSpeed, with a floor of 0.2; a speed of 7
		// against 14 gives 0.5. The volume moves toward the target at 0.5 per second.
		float ourVolume = Mathf.Max(0.2f, controlRigidbody.velocity.magnitude/maxVolumeSpeed);
		if(myAudio.volume > ourVolume)
			myAudio.volume -= 0.5f*Time.deltaTime;
		else if(myAudio.volume < ourVolume)
			myAudio.volume += 0.5f*Time.deltaTime;
		
		int soundId = (controlRigidbodyIsEvil ? GlobalUpdater.activeAntifollowers.Count : GlobalUpdater.activeFollowers.Count)/swarmSizeSoundsInterval;
		soundId = Mathf.Min(soundId, swarmSwimSounds.Length-1);
		// The clip is reassigned and restarted only when the index changes, not every frame.
		if(soundId != prevSoundId){
			myAudio.clip = swarmSwimSounds[soundId];
			myAudio.Play();
			prevSoundId = soundId;
		}
	}
}
