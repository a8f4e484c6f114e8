/*
 * Steers a rigidbody with forces. Each SetTargetPos call gives one FixedUpdate step of thrust
 * toward the target, so callers must keep calling it to keep the body moving. When the calls stop
 * and speed drops below 2, the target snaps to the current position and the body floats around it,
 * unless gravity is on. A shake adds extra force while shakeDuration is positive, and a captain
 * turns its up vector toward its velocity.
 */
using UnityEngine;


[System.Serializable]
[AddComponentMenu("Hero/Hero movement")]
public class HeroMovement : MonoBehaviour {

	[System.NonSerialized]
	public float acceleration = 1800;
	
	[System.NonSerialized]
	public float maxSpeed = 12;
	[System.NonSerialized]
	[HideInInspector]
	public float maxSpeedSq;
	
	[System.NonSerialized]
	public float floatingRadius = 1;
	
	[System.NonSerialized]
	public float floatingSpeed = 1;
	
	[System.NonSerialized]
	[HideInInspector]
	public float shakeDuration; //Actually - shaking, when is > 0
	[System.NonSerialized]
	[HideInInspector]
	public float shakeRadiusX = 2;
	[System.NonSerialized]
	[HideInInspector]
	public float shakeRadiusY = 2;
	[System.NonSerialized]
	[HideInInspector]
	public float shakeSpeed = 20;
	
	private float maxSpeedRadius = 6;
	
	private float maxSpeedRadiusSq;
	
	private Vector3 targetPos = Vector3.zero;
	
	private int accelerate;
	
	private bool accelerating;
	
	private float speedKoef = -1;
	
	private bool targetPosChangedAfterStop;
	
	[System.NonSerialized]
	[HideInInspector]
	public bool isCaptain;
	
	private float actualSpeedSq;
	
	private Transform myTransform;
	
	private Rigidbody myRigidbody;
	
	/// <summary>
	/// The squares come from the starting values only, so later changes to maxSpeed leave
	/// maxSpeedSq as it is.
	/// </summary>
	public HeroMovement () {
		
		maxSpeedSq = maxSpeed * maxSpeed;
		maxSpeedRadiusSq = maxSpeedRadius * maxSpeedRadius;
		
	}
	
	public virtual void Start () {
		
		myTransform = transform;
		myRigidbody = rigidbody;
		
	}
	
	public virtual void FixedUpdate () {
		
		
		float settedKoef = 1;
		if(accelerate > 0) {
			
			targetPosChangedAfterStop = false;
			if(speedKoef >= 0) settedKoef = speedKoef;
			else {
				
				Debug.Log("ASDFASDFASDF");
				
				// Without a set koef, thrust scales with distance as (sqrDist / 36)^2, clamped to
				// 0.2..1. A distance of 5 gives (25/36)^2 ≈ 0.48, and any distance under about 4
				// gets the 0.2 floor.
				float d = Vector3.SqrMagnitude(myTransform.position - targetPos)/maxSpeedRadiusSq;
				d *= d;
				
				settedKoef = Mathf.Clamp(d, 0.2f, 1);
				
			}
			
			Vector3 forceVector = (Vector3.Normalize(targetPos - myTransform.position) * acceleration * (settedKoef));
			// Vector3.Lerp clamps its t. When the body moves against the force (dot ≤ 0), the full
			// force applies. Because the force is large, almost any forward motion gives t = 1 and
			// the force scaled by k. k is 0.5 at half of maxSpeed, zero at maxSpeed and negative
			// above it.
			float k = (1 - rigidbody.velocity.magnitude / maxSpeed);
			float velAndForceDot = Vector3.Dot(rigidbody.velocity,forceVector);
			Vector3 f = forceVector * k;
			Vector3 lerpVector = Vector3.Lerp(forceVector,f,velAndForceDot);
			
			rigidbody.AddForce(lerpVector);
			
			accelerate--;
			
		}else {
			
			// This happens once per stop, so the float centre stays fixed until the next
			// SetTargetPos.
			if(targetPosChangedAfterStop == false) if(rigidbody.velocity.sqrMagnitude < 4) {
				
				targetPos = myTransform.position;
				targetPosChangedAfterStop = true;
				
			}
			
			if(targetPosChangedAfterStop && floatingRadius != 0 && !rigidbody.useGravity) {
				// x runs 1.325 times slower than y, tracing a looping path of radius
				// floatingRadius around the stop point.
				Vector3 floatPoint = new Vector3(targetPos.x + Mathf.Cos(floatingSpeed / floatingRadius * Time.time/1.325f) * floatingRadius, targetPos.y + Mathf.Sin(floatingSpeed / floatingRadius * Time.time) * floatingRadius, targetPos.z);
				
				Vector3 forceVector = (Vector3.Normalize(floatPoint - myTransform.position) * acceleration * 0.1f * floatingSpeed);
				
				float k = (1 - rigidbody.velocity.magnitude / maxSpeed);
				
				float velAndForceDot = Vector3.Dot(rigidbody.velocity,forceVector);
				
				Vector3 f = forceVector * k;
				
				Vector3 lerpVector = Vector3.Lerp(forceVector,f,velAndForceDot);
				
				rigidbody.AddForce(lerpVector);
			}
			
			accelerating = false;

		}
		
		
		if(shakeDuration > 0) {
			
			shakeDuration -= Time.deltaTime;

			Vector3 shakeVector = Vector3.zero;
			if(shakeRadiusX != 0) shakeVector.x = Mathf.Cos(shakeSpeed / shakeRadiusX * Time.time/1.325f) * shakeRadiusX;
			if(shakeRadiusY != 0) shakeVector.y = Mathf.Sin(shakeSpeed / shakeRadiusY * Time.time) * shakeRadiusY;
			
			// The shake offset is added to the current position, so only its direction affects the
			// force.
			Vector3 shakePoint = myTransform.position + shakeVector;
			
			Vector3 forceVector = (Vector3.Normalize(shakePoint - myTransform.position) * acceleration * 0.1f * shakeSpeed);
			
			float k = (1 - rigidbody.velocity.magnitude / maxSpeed);
			
			float velAndForceDot = Vector3.Dot(rigidbody.velocity,forceVector);
			
			Vector3 f = forceVector * k;
			
			Vector3 lerpVector = Vector3.Lerp(forceVector,f,velAndForceDot);
			
			rigidbody.AddForce(lerpVector);
			
		}
		
		
		
		if(isCaptain) {
			
			// Stored as a ratio to maxSpeed squared, so it reads 1 at top speed. It is only
			// updated for a captain.
			actualSpeedSq = Vector3.SqrMagnitude(myRigidbody.velocity) / maxSpeedSq;
			myTransform.up = Vector3.Lerp(myTransform.up,myRigidbody.velocity,0.05f);
			
		}
		
		
	}

	public virtual void SetTargetPos (Vector3 targetPos_) {
		
		targetPos = targetPos_;
		accelerate = 1;
		accelerating = true;
		
	}

	public virtual void SetSpeedKoef (float spdK) {
		
		speedKoef = spdK;
	}
	
	
	public virtual float GetMaxSpeed () {
		
		return maxSpeed;
		
	}
	
	public virtual float GetActualSpeedSq () {
		
		return actualSpeedSq;
		
	}
	
	public virtual Vector3 GetTargetPos () {
		
		return targetPos;
		
	}
	
	public virtual bool IsAccelerating (){
		
		return accelerating;
		
	}
}
