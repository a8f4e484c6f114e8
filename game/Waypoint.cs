using UnityEngine;
using System;

[System.Serializable]
[AddComponentMenu("Hero/Waypoint")]
public class Waypoint : MonoBehaviour {
	// Distance in the xy plane within which a position counts as arrived.
	[DoNotSerialize]
	public float radius = 1;
	// Seconds to stay once arrived before moving on.
	[DoNotSerialize]
	public float waitTime;
	// Multiplies the mover's acceleration on the way to this waypoint.
	[DoNotSerialize]
	public float speedKoef = 1;
	
	public virtual bool IsNearby(Vector3 pos) {
		Vector2 d = (Vector2)(pos - transform.position);
		return d.sqrMagnitude <= radius * radius;
	}
	
	public virtual bool CanMoveOn(Vector3 pos, float timeEntered) {
		return Time.time >= timeEntered + waitTime;
	}
}
