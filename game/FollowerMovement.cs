using System;
using UnityEngine;

// Moves the body toward the target its controller gives, slowing down near it; without a
// target it comes to rest.
[Serializable]
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Hero/Follower movement")]
public class FollowerMovement : MonoBehaviour
{
	[DoNotSerialize]
	public float acceleration = 40;
	[DoNotSerialize]
	public float maxSpeed = 14;
	
	private Vector3 targetPos;
	private float speedKoef;
	private bool moving;
	private Rigidbody myRigidbody;
	
	public virtual void Start()
	{
		myRigidbody = rigidbody;
	}
	
	public virtual void SetTargetPos(Vector3 pos, float spdK)
	{
		targetPos = pos;
		speedKoef = spdK;
		moving = true;
	}
	
	public virtual void Stop()
	{
		moving = false;
	}
	
	public virtual void FixedUpdate()
	{
		if (myRigidbody == null || myRigidbody.isKinematic)
			return;
		Vector3 desired = Vector3.zero;
		if (moving)
		{
			Vector3 toTarget = targetPos - transform.position;
			toTarget.z = 0;
			// Full speed times speedKoef, easing off within one unit of the target.
			desired = toTarget.normalized * maxSpeed * speedKoef * Mathf.Clamp01(toTarget.magnitude);
		}
		// Steers the velocity toward the desired one with at most the acceleration, so pushes
		// fade out instead of being cut off.
		Vector3 steer = desired - myRigidbody.velocity;
		steer.z = 0;
		myRigidbody.AddForce(Vector3.ClampMagnitude(steer, 1) * acceleration * myRigidbody.mass);
	}
}
