/*
 * Keeps a looping ambient clip on the required AudioSource, remembers which clip it is so a loaded
 * save can restart it, and fades it out to a pause or back in. The two fade coroutines share the
 * resuming flag and check it every frame. Starting a fade in keeps a running fade out from pausing
 * the clip, and starting a fade out ends a running fade in early.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(AudioSource))]
public class AmbientSoundController : MonoBehaviour
{
	[HideInInspector]
	[SerializeThis]
	public AudioClip actualAmbient;
	
	public virtual void Start()
	{
		if (GlobalUpdater.trailerBuild)
		{
			audio.Stop();
			Destroy(this);
			return;
		}
		
		// While a save is loading, actualAmbient comes from the save instead, so the current clip
		// is not read into it.
		if (LevelSerializer.IsDeserializing)
		{
			return;
		}
		actualAmbient = audio.clip;
	}
	
	private bool resuming;
	
	public virtual void OnDeserialized()
	{
		audio.clip = actualAmbient;
		audio.loop = true;
		audio.Play();
	}
	
	public virtual void FadeOutAndPause( float fadeDuration )
	{
		StartCoroutine( FadeOutAndPauseCoroutine(fadeDuration) );
	}
	
	public virtual System.Collections.IEnumerator FadeOutAndPauseCoroutine( float fadeDuration )
	{
		resuming = false;
		
		var procedureSound = GameObject.Find( "Zzz_sound_fromProcedure_AMBIENT" );
		// Each match is renamed after getting its fade, so the next Find returns a different
		// object; without the rename this loop would not end.
		while( procedureSound != null )
		{
			(procedureSound.AddComponent( typeof(FadeSound) ) as FadeSound).duration = fadeDuration;
			procedureSound.name = "Zzz_sound_fromProcedure_AMBIENT_fading";
			procedureSound = GameObject.Find( "Zzz_sound_fromProcedure_AMBIENT" );
		}
		
		if( !audio.isPlaying ) yield break;
		float startTime = Time.time;
		while( Time.time < startTime + fadeDuration && audio.isPlaying && !resuming )
		{
			// Volume falls linearly from 1 to 0; e.g. with a 2 s fade, 0.5 s in gives 1 - 0.25 =
			// 0.75.
			audio.volume = 1 - (Time.time - startTime) / fadeDuration;
			yield return null;
		}
		
		// A fade in started during this fade sets resuming, so the clip keeps playing instead of
		// pausing.
		if( !resuming ) audio.Pause();
	}
	
	public virtual void FadeInAndResume( float fadeDuration )
	{
		StartCoroutine( FadeInAndResumeCoroutine(fadeDuration) );
	}
	
	public virtual System.Collections.IEnumerator FadeInAndResumeCoroutine( float fadeDuration )
	{
		resuming = true;
		
		// Puts the remembered clip back if the source holds another one.
		if( audio.clip != actualAmbient ) audio.clip = actualAmbient;
		audio.volume = 0;
		audio.Play();
		float startTime = Time.time;
		while( Time.time < startTime + fadeDuration && audio.isPlaying && resuming )
		{
			audio.volume = (Time.time - startTime) / fadeDuration;
			yield return null;
		}
		
		// Sets full volume even when the loop ended early or its last frame stopped just short of
		// 1.
		audio.volume = 1;
	}
}
