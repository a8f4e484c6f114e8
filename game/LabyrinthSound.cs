using System;
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(AudioSource))]
public class LabyrinthSound : MonoBehaviour {
	
	[DoNotSerialize]
	public AudioClip rotateSound;
	[DoNotSerialize]
	public float minAngularVelocity = 0.02f;
	[DoNotSerialize]
	public float maxAngularVelocity = 0.1f;
	
	private AudioSource myAudio;
	private Rigidbody myRigidbody;
	
	public virtual void Start () {
		myAudio = audio;
		myRigidbody = rigidbody;
		
		myAudio.volume = 0;
		myAudio.clip = rotateSound;
	}
	
	public virtual void Update () {
		// Volume maps angular speed between the two limits: with 0.02 and 0.1, a speed of 0.06
		// gives 0.5, below 0.02 gives 0, above 0.1 gives 1.
		var targetVolume = Mathf.Lerp(0,1,(myRigidbody.angularVelocity.magnitude - minAngularVelocity) / (maxAngularVelocity - minAngularVelocity));
		
		// Volume moves toward the target at 1.5 per second rather than jumping.
		if (myAudio.volume > targetVolume)
			myAudio.volume -= 1.5f * Time.deltaTime;
		else if (myAudio.volume < targetVolume)
			myAudio.volume += 1.5f * Time.deltaTime;
		
		// Below 0.025, with the target there too, the source stops and volume is pushed lower, so a
		// quiet maze stays silent while a rising volume still passes through.
		if (myAudio.volume < 0.025f && targetVolume < 0.025f) {
			myAudio.Stop();
			
			myAudio.volume -= 0.05f;
			
			if (myAudio.volume <= 0)
				myAudio.Stop();
		} else if (!myAudio.isPlaying) {
			myAudio.Play();
		}
	}
}
