/*
 * Runs a tentacle made of rope segments. Start builds physics segments from this object to
 * endPoint, gives each a TentacleSegment and draws them with a CustomLineRenderer. Eat grabs a
 * victim and calls Shrink. Update then collapses the drawn line, drags the victim in, and devours
 * it or spits it out through DevourVictim. The tentacle then stays collapsed, regrows and calls
 * Expand.
 */
using System;
using UnityEngine;

[AddComponentMenu("Hero/Tentacle")]
[RequireComponent(typeof(CustomLineRenderer))]
[RequireComponent(typeof(RopeDeactivator))]
[RequireComponent(typeof(RopeBuilder))]
[Serializable]
public class Tentacle : MonoBehaviour
{
	[NonSerialized] public static int tentaclesLayerID = 18;
	[NonSerialized] public static int inactiveTentaclesLayerID = 19;
	
	[NonSerialized] public float startWidth = 1f;
	[NonSerialized] public float endWidth;
	[NonSerialized] public Transform endPoint;
	[NonSerialized] public float timeToExpand = 10f;
	
	[NonSerialized] public float damageToHero = 5;
	
	[NonSerialized] public AudioClip[] shrinkSounds;
	[NonSerialized] public AudioClip[] devourSounds;
	[NonSerialized] public AudioClip[] spitUpSounds;
	[NonSerialized] public AudioClip[] expandSounds;
	
	float shrinkPerformTime;
	float shrinkDuration = 1f;
	bool expanded = true;
	Transform[] positions;
	CustomLineRenderer customLineRenderer;
	int numPoints;
	
	Transform victim;
	bool notTastyVictim;
	int segmentWithVictim;
	
	float expandingStep = 1f;
	
	int nextMovementFrame = 20;
	
	AudioSource myAudio;
	
	public virtual void Start (){
		myAudio = audio;
		// The static layer IDs are overwritten from layer names on each Start; the numbers above
		// hold only until then.
		tentaclesLayerID = LayerMask.NameToLayer("Ropes");
		inactiveTentaclesLayerID = LayerMask.NameToLayer("InactiveTentacles");
		GameObject parentObj = new GameObject("Segments");
		parentObj.transform.position = this.transform.position;
		parentObj.transform.rotation = this.transform.rotation;
		parentObj.transform.localScale = this.transform.localScale;
		parentObj.transform.parent = this.transform;
		positions = BuildTentacle(parentObj.transform);
		numPoints = positions.Length;
		customLineRenderer = (CustomLineRenderer)this.GetComponent(typeof(CustomLineRenderer));
		customLineRenderer.SetVertexCount(numPoints);
		customLineRenderer.useWorldSpace = false;
		customLineRenderer.SetWidth(startWidth, endWidth);
		endPoint.gameObject.active = false;
		Update();
		customLineRenderer.UpdateMesh();
		Rigidbody toBePulled = positions[positions.Length-1].rigidbody;
		// An initial sideways kick of up to 300 times the mass on the last segment, along that
		// segment's right axis.
		toBePulled.AddForce(UnityEngine.Random.Range(-300f, 300f)*toBePulled.transform.right*toBePulled.mass);
		((RopeDeactivator)this.GetComponent(typeof(RopeDeactivator))).Init(parentObj, positions, ((RopeBuilder)this.GetComponent(typeof(RopeBuilder))).segmentSize, endPoint.position-this.transform.position, false);
	}
	
	public virtual Transform[] BuildTentacle (Transform segmentsParent){
		Vector3 firstPoint = this.transform.position;
		Transform[] segments = ((RopeBuilder)this.GetComponent(typeof(RopeBuilder))).BuildRope(firstPoint, endPoint, false, segmentsParent);
		for(int i = 0; i<segments.Length; i++){
			Transform curSegment = segments[i];
			TentacleSegment tentSegmentScript = (TentacleSegment)curSegment.gameObject.AddComponent(typeof(TentacleSegment));
			tentSegmentScript.SetTentacleScript(this);
			tentSegmentScript.SetSegmentId(i);
			curSegment.gameObject.layer = tentaclesLayerID;
		}
		return segments;
	}
	
	public virtual void Update (){
		// Every 30 to 49 frames the tip gets a smaller random sideways push.
		if(Time.frameCount>=nextMovementFrame){
			Rigidbody toBePulled = positions[positions.Length-1].rigidbody;
			toBePulled.AddForce(UnityEngine.Random.Range(-100f, 100f)*toBePulled.transform.right*toBePulled.mass);
			nextMovementFrame = Time.frameCount + UnityEngine.Random.Range(30, 50);
		}
		if(expanded){
			for(int i=0; i<numPoints; i++)
				customLineRenderer.SetPosition(i, positions[i].localPosition);
		}else{
			float shrFactor = 1f;
			bool changeWaves = false;
			// Timeline after Shrink, with shrinkDuration 1 and timeToExpand 10: the line collapses
			// during the first second and stays collapsed until 9 s. It then regrows until
			// expandingStep reaches 1, and Expand is called.
			if(Time.time - shrinkPerformTime>=shrinkDuration){
				if(shrinkPerformTime + timeToExpand - Time.time<shrinkDuration){
					if(expandingStep<shrinkDuration){
						expandingStep += Time.deltaTime;
						changeWaves = true;
						shrFactor = (1f - expandingStep/shrinkDuration);
						shrFactor = shrFactor*shrFactor*shrFactor;
					}else Expand();
				}else
					shrFactor = 0;
			}else{
				if(notTastyVictim){
					// Moving shrinkPerformTime forward by half the frame time halves how fast the
					// elapsed time grows. A victim that isn't eaten is therefore pulled in over
					// twice the duration, with its velocity cancelled.
					shrinkPerformTime += Time.deltaTime/2f;
					if(victim!=null) victim.rigidbody.velocity = Vector3.zero;
				}
				shrFactor = 1f - (Time.time - shrinkPerformTime)/shrinkDuration;
				if(!notTastyVictim) shrFactor = shrFactor*shrFactor*shrFactor*shrFactor;
			}
			// Devouring happens once the line is almost gone; a victim that isn't eaten is let go
			// earlier, at half length or within 1 unit of the base. DevourVictim clears victim, so
			// later calls return at once.
			if(shrFactor < 0.05f ||
					(victim!=null && notTastyVictim && (shrFactor < 0.5f || Vector3.SqrMagnitude(victim.position-transform.position) < 1))){
				DevourVictim();
				// With timeToExpand at zero or less, the object is removed instead of regrowing.
				if(timeToExpand<=0){
					Destroy(this.gameObject);
					return;
				}
			}
			float nPointsFl = numPoints;
			for(int i=0; i<numPoints; i++){
				if(!changeWaves){
					// Each point is scaled toward the base by shrFactor and given a sideways
					// wobble. The wobble grows toward the tip and as the line collapses.
					Vector3 nPos = positions[i].localPosition*shrFactor + Mathf.Sin(shrFactor*17 + i/2f)*transform.right*(i/nPointsFl)*(1-shrFactor);
					customLineRenderer.SetPosition(i, nPos);
					if(victim != null && i == segmentWithVictim){
						// The victim's target is a blend of the base and the segment's world
						// position, in the XY plane only.
						nPos = Vector2.Lerp(transform.position, positions[i].position, shrFactor) + (Vector2)(Mathf.Sin(-shrFactor*11 + i/2f)*transform.right*(i/nPointsFl)*(1-shrFactor));
						// A victim that isn't eaten is moved through physics, at most 0.25 per
						// frame; an eaten one is placed directly, with z fixed at 0.075.
						if(notTastyVictim)
							victim.rigidbody.MovePosition(victim.position + Vector3.ClampMagnitude(nPos-victim.position, 0.25f));
						else{
            				victim.position = nPos;
							Vector3 victimPos = victim.position;
							victimPos.z = 0.075f;
							victim.position = victimPos;
						}
					}
				}else{
					Vector3 nPos = positions[i].localPosition*(1f-shrFactor) + Mathf.Sin(shrFactor*9 + i/2f)*transform.right*(i/nPointsFl)*shrFactor/1.5f;
					customLineRenderer.SetPosition(i, nPos);
				}
			}
		}
		customLineRenderer.UpdateMesh();
	}
	
	public virtual void Shrink (){
		if(!expanded) return;
		expandingStep = 0;
		// Shrink, Expand and DevourVictim share a sound rule: a random clip from the list plays on
		// this object's AudioSource only if it is idle, or at this position when there is no
		// AudioSource.
		if(shrinkSounds.Length>0){
			AudioClip clip = shrinkSounds[UnityEngine.Random.Range(0, shrinkSounds.Length)];
			if(clip != null){
				if(myAudio != null){
					if(!myAudio.isPlaying){
						myAudio.clip = clip;
						myAudio.Play();
					}
				}else AudioSource.PlayClipAtPoint(clip, this.transform.position);
			}
		}
		shrinkPerformTime = Time.time;
		expanded = false;
		for(int i=1; i<positions.Length; i++) //except first segment
			positions[i].gameObject.layer = inactiveTentaclesLayerID;
	}
	
	public virtual void Expand (){
		expanded = true;
		victim = null;
		notTastyVictim = false;
		if(expandSounds.Length>0){
			AudioClip clip = expandSounds[UnityEngine.Random.Range(0, expandSounds.Length)];
			if(clip != null){
				if(myAudio != null){
					if(!myAudio.isPlaying){
						myAudio.clip = clip;
						myAudio.Play();
					}
				}else AudioSource.PlayClipAtPoint(clip, this.transform.position);
			}
		}
		for(int i=1; i<positions.Length; i++) //except first segment
			positions[i].gameObject.layer = tentaclesLayerID;
	}
	
	public virtual void DevourVictim (){
		if(victim == null) return;
		HealthController victimHealth = (HealthController)victim.GetComponent(typeof(HealthController));
		AudioClip clip = null;
		if(notTastyVictim){
			if(spitUpSounds.Length>0){
				clip = spitUpSounds[UnityEngine.Random.Range(0, spitUpSounds.Length)];
				if(clip != null){
					if(myAudio != null){
						if(!myAudio.isPlaying){
							myAudio.clip = clip;
							myAudio.Play();
						}
					}else AudioSource.PlayClipAtPoint(clip, this.transform.position);
				}
			}
			if(victimHealth != null)
				victimHealth.ApplyDamage(damageToHero, transform, 0);
			// The velocity is set to twice the offset from the victim to the tentacle's base.
			victim.rigidbody.velocity = (transform.position-victim.position)*2;
		}else{
			if(devourSounds.Length>0){
				clip = devourSounds[UnityEngine.Random.Range(0, devourSounds.Length)];
				if(clip != null){
					if(myAudio != null){
						if(!myAudio.isPlaying){
							myAudio.clip = clip;
							myAudio.Play();
						}
					}else AudioSource.PlayClipAtPoint(clip, this.transform.position);
				}
			}
			// Victims with health take infinite damage; any other victim's object is destroyed.
			if(victimHealth != null)
				victimHealth.ApplyDamage(float.PositiveInfinity, transform, 0);
			else Destroy(victim.gameObject);
		}
		victim = null;
	}
	
	public virtual void Eat (Rigidbody other, int segmentId){
		// Only one victim is held at a time.
		if(victim != null) return;
		notTastyVictim = false;
		FollowerController foll = (FollowerController)other.GetComponent(typeof(FollowerController));
		if(foll != null && !foll.buddy){
			foll.enabled = false;
			if((FollowerMovement)other.GetComponent(typeof(FollowerMovement)) != null)
				((FollowerMovement)other.GetComponent(typeof(FollowerMovement))).enabled = false;
		}
		// Buddies and heroes take damage instead of being eaten; only eaten victims lose their
		// collider.
		if((foll!=null && foll.buddy) //if buddy, is not tasty
				|| (HeroController)other.GetComponent(typeof(HeroController)) != null) //is hero
			notTastyVictim = true;
		if(!notTastyVictim && other.collider != null)
			other.collider.enabled = false;
		victim = other.transform;
		segmentWithVictim = segmentId;
		Shrink();
	}
}
