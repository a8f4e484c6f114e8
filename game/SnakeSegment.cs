/*
 * Moves one link of a snake chain. Each non-head segment keeps a target point, pos, that trails
 * its predecessor. Under gravity the segment hangs toward the previous segment; otherwise it sways
 * sideways around pos in a sine wave. Segments read each other's pos, radius and transform through
 * prevSegment and nextSegment, so the links must be set before Init, and Init must run before the
 * first FixedUpdate.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Rigidbody))]
[Serializable]
public class SnakeSegment : MonoBehaviour
{
	[NonSerialized] public SnakeSegment prevSegment;
	[NonSerialized] public SnakeSegment nextSegment;
	[NonSerialized] public float sinAmplitude = 0.25f;
	[NonSerialized] public float sinShift;
	[NonSerialized] public float segmentRadius;
	[NonSerialized] public float segmentsDistanceMultiplier = 1;
	[NonSerialized] [HideInInspector]
	public Vector3 pos;
	
	bool isHead;
	Rigidbody myRigidbody;
	[NonSerialized] [HideInInspector] public Transform myTransform;
	Snake snakeScript;
	
	float actSinTime;
	
	public virtual void Init (Snake snk){
		snakeScript = snk;
		myRigidbody = rigidbody;
		myTransform = transform;
		pos = myTransform.position;
		
		// The collider radius times the larger of the x and y scales; for example, radius 0.5 at
		// scale (2, 1) gives 1.
		segmentRadius = ((SphereCollider)this.GetComponent(typeof(SphereCollider))).radius*Mathf.Max(myTransform.localScale.x, myTransform.localScale.y);
		
		isHead = prevSegment==null;
	}
	
	public virtual void FixedUpdate (){ 
		Vector2 perpNorm = new Vector2();
		Vector3 newPos = new Vector3();
		
		if(prevSegment == null){
			pos = myTransform.position;
			perpNorm = new Vector2(nextSegment.pos.y-pos.y, pos.x-nextSegment.pos.x).normalized;
		}else if(nextSegment == null){
			// Moves pos halfway toward the point that lies the spacing (sum of both radii times
			// the multiplier) away from the previous pos, along the current direction; radii of
			// 0.5 and 0.5 give a spacing of 1.
			pos = Vector3.Lerp(pos, prevSegment.pos + (pos-prevSegment.pos).normalized*((prevSegment.segmentRadius + segmentRadius)*segmentsDistanceMultiplier), 0.5f);
			perpNorm = new Vector2(pos.y - prevSegment.pos.y, prevSegment.pos.x - pos.x).normalized;
		}else{
			pos = Vector3.Lerp(pos, prevSegment.pos + (pos-prevSegment.pos).normalized*((prevSegment.segmentRadius + segmentRadius)*segmentsDistanceMultiplier), 0.5f);
			// A perpendicular in the XY plane to the line between the neighbours; the wave offsets
			// the segment along it.
			perpNorm = new Vector2(nextSegment.pos.y - prevSegment.pos.y, prevSegment.pos.x - nextSegment.pos.x).normalized;
		}
		
		if(isHead)
			transform.up = myTransform.position-nextSegment.myTransform.position;
		else
			transform.up = prevSegment.myTransform.position-myTransform.position;
		
		if(myRigidbody.useGravity){
			if(!isHead){
				// Keeps the segment within 0.75 of the summed radii from the previous segment's
				// real position, moving it half of the way there each step.
				newPos = prevSegment.myTransform.position + Vector3.ClampMagnitude(myTransform.position - prevSegment.myTransform.position, (prevSegment.segmentRadius+segmentRadius)*0.75f);
				myRigidbody.MovePosition(Vector3.Lerp(myTransform.position, newPos, 0.5f));
			}
		}else if(!isHead){
			// Inside FixedUpdate, Time.deltaTime is the fixed step; sinShift offsets each
			// segment's phase.
			actSinTime += (Time.deltaTime*snakeScript.sinSpeed);
			newPos = pos + (Vector3)(perpNorm*Mathf.Sin(sinShift + actSinTime)*sinAmplitude);
			myRigidbody.MovePosition(Vector3.Lerp(myTransform.position, newPos, 0.5f));
		}
	}
}
