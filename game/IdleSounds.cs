/*
 * Plays a random clip from idleSounds through the object's AudioSource after each random wait
 * between idleSoundDelay.x and idleSoundDelay.y seconds. The loop runs while the component is
 * enabled.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[AddComponentMenu("Hero/Idle Sounds")]
public class IdleSounds : MonoBehaviour {

	[System.NonSerialized]
	public AudioClip[] idleSounds;
	
	[System.NonSerialized]
	public Vector2 idleSoundDelay = new Vector2(4,8);
	
	private AudioSource myAudio;
	
	private bool running;
    
    public virtual void Start () {
        myAudio = audio;
        // Without clips or an AudioSource, the component removes itself.
        if(idleSounds == null || idleSounds.Length == 0 || myAudio == null) Destroy(this);
    }

    public virtual void OnEnable () {
        StartCoroutine(PlayIdleSounds());
    }

    // Deactivating the object stops the loop without letting it clear running, so it is stopped
    // and cleared here and OnEnable starts it again.
    public virtual void OnDisable () {
        StopAllCoroutines();
        running = false;
    }


    public virtual IEnumerator PlayIdleSounds () {
        // running stops OnEnable from starting a second loop.
        if(running == true) yield break;
        running = true;
        while(enabled) {
            yield return new WaitForSeconds(Random.Range(idleSoundDelay.x,idleSoundDelay.y));
            // Null entries are allowed and just skip that turn.
            var snd = idleSounds[Random.Range(0,idleSounds.Length)];
            if(snd != null) {
                audio.clip = snd;
                audio.Play();
            }
        }
        running = false;
    }
}
