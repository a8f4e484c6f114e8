using UnityEngine;

// Added to a sound object it fades its AudioSource out on start. One placed disabled in the
// scene (as on the ambient controller) waits for FadeOut.
[System.Serializable]
public class FadeSound : MonoBehaviour
{
	public float duration = 1;
	
	private bool fading;
	private float startTime;
	private float startVolume;
	
	public virtual void Start()
	{
		FadeOut();
	}
	
	public virtual void FadeOut()
	{
		// A fade in progress is not restarted.
		if( fading || audio == null ) return;
		fading = true;
		enabled = true;
		startTime = Time.time;
		startVolume = audio.volume;
	}
	
	public virtual void Update()
	{
		if( !fading ) return;
		float t = duration > 0 ? (Time.time - startTime) / duration : 1;
		if( t < 1 )
		{
			audio.volume = startVolume * (1 - t);
			return;
		}
		// Stopped at the volume it had, and off again until the next FadeOut.
		audio.Stop();
		audio.volume = startVolume;
		fading = false;
		enabled = false;
	}
}
