/*
 * Pushes a non-kinematic rigidbody toward the target position that ScriptedMovementController
 * gives each physics step. It scales the force by the waypoint speed factor and optionally turns
 * the up axis toward the target.
 */
using System;
using UnityEngine;
[Serializable]
[RequireComponent(typeof(ScriptedMovementController))]
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Hero/Simple movement")]
public class SimpleMovement : MonoBehaviour
{
	[DoNotSerialize]
	public float defaultAcceleration = 10f;
	[DoNotSerialize]
	public float maxSpeed = 5f;
	[DoNotSerialize]
	public bool rotate;
	[DoNotSerialize]
	public float rotateLerpKoef = 0.00625f;
	private Vector3 targetPos = Vector3.zero;
	private ScriptedMovementController scriptedMovement;
	private float speedKoef = 1f;
	private Rigidbody myRigidbody;
	public void Start()
	{
		myRigidbody = base.rigidbody;
		scriptedMovement = (ScriptedMovementController)GetComponent(typeof(ScriptedMovementController));
	}
	public void FixedUpdate()
	{
		if (!myRigidbody.isKinematic)
		{
			targetPos = scriptedMovement.GetTargetPos();
			speedKoef = scriptedMovement.GetWaypointSpeedKoef();
			float acceleration = defaultAcceleration * speedKoef;
			if (rotate)
			{
				base.transform.up = Vector3.Lerp(base.transform.up, targetPos - base.transform.position, rotateLerpKoef);
			}
			// Normalizing makes the force independent of distance, so only defaultAcceleration ×
			// speedKoef sets its size.
			myRigidbody.AddForce(Vector3.Normalize(targetPos - base.transform.position) * acceleration);
			// Clamping after the force keeps speed at or below maxSpeed whatever the acceleration.
			myRigidbody.velocity = Vector3.ClampMagnitude(myRigidbody.velocity, maxSpeed);
		}
	}
}
