/*
 * Moves an object through an ordered waypoint list. Update waits until the current waypoint
 * reports the object nearby, stamps the arrival time, then advances once the waypoint allows it.
 * IsAvailable skips null slots and sets the list to null when nothing usable remains, after which
 * the target and speed getters return the current position and zero.
 */
using UnityEngine;
using System;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
[AddComponentMenu("Hero/Scripted movement controller")]
public class ScriptedMovementController : MonoBehaviour {
	public PreferedBehavior preferedBehavior;
	public bool cycleWaypoints;
	[DoNotSerialize]
	public bool stayFocusedOnTheLastWaypoint;
	public Waypoint[] waypoints;
	[SerializeThis]
	private int actualWaypoint;
	private float timeEnteredActualWaypoint;
	
	 public ScriptedMovementController() {
		preferedBehavior = PreferedBehavior.standardBehavior;
		cycleWaypoints = true;
		waypoints = new Waypoint[1];
		// -1 marks that the current waypoint has not been reached yet.
		timeEnteredActualWaypoint = -1;
	}

	public virtual void  Start() {
		// While a level is being deserialized, the loaded list is left untouched.
		if (LevelSerializer.IsDeserializing) {
			return;
		}
		// An empty array becomes null, which the other methods treat as having no waypoints.
		if (RuntimeServices.op_Equality(waypoints, null) || UnityScript.Lang.Extensions.get_length(waypoints) == 0) {
			waypoints = null;
		}
	}
	
	public virtual void  Reinit() {
		// A list already set to null stays null.
		actualWaypoint = 0;
		timeEnteredActualWaypoint = -1;
	}
	
	public virtual bool IsAvailable() {
		if (RuntimeServices.op_Equality(waypoints, null)) {
			return false;
		}
		int dogNumber = 0;
		// Skips null slots, with at most one switch per slot; for example, with three all-null
		// slots, the third switch hits the limit and clears the list.
		while (!RuntimeServices.EqualityOperator(waypoints, null) && (actualWaypoint < waypoints.Length && waypoints[actualWaypoint] == null)) {
			SwitchToNextWaypoint();
			dogNumber++;
			if (RuntimeServices.op_Equality(waypoints, null) || dogNumber >= waypoints.Length) {
				waypoints = null;
				break;
			}
		}
		// Any remaining bad index or null slot also clears the list.
		if (RuntimeServices.op_Equality(waypoints, null) || actualWaypoint >= UnityScript.Lang.Extensions.get_length(waypoints) || waypoints[actualWaypoint] == null) {
			waypoints = null;
			return false;
		}
		return true;
	}
	
	public virtual void  Update() {
		if (IsAvailable() && waypoints[actualWaypoint].IsNearby(transform.position)) {
			// The first nearby frame only records the arrival time; CanMoveOn is asked from the
			// next frame on.
			if (!(timeEnteredActualWaypoint >= 0)) {
				timeEnteredActualWaypoint = Time.time;
			}
			else if (waypoints[actualWaypoint].CanMoveOn(transform.position, timeEnteredActualWaypoint)) {
				SwitchToNextWaypoint();
			}
		}
	}
	
	public virtual Vector3 GetTargetPos() {
		return !IsAvailable() ? transform.position : waypoints[actualWaypoint].transform.position;
	}
	
	public virtual float GetWaypointSpeedKoef() {
		return !IsAvailable() ? 0 : waypoints[actualWaypoint].speedKoef;
	}
	
	public virtual void  SwitchToNextWaypoint() {
		if (cycleWaypoints) {
			// Wraps around, for example from index 2 of 3 back to 0.
			actualWaypoint = (actualWaypoint + 1) % UnityScript.Lang.Extensions.get_length(waypoints);
		}
		else if (actualWaypoint < UnityScript.Lang.Extensions.get_length(waypoints) - 1) {
			actualWaypoint++;
		}
		else {
			// Stays on the last waypoint instead of dropping the list.
			if (stayFocusedOnTheLastWaypoint) {
				return;
			}
			waypoints = null;
		}
		// The new waypoint counts as not yet reached.
		timeEnteredActualWaypoint = -1;
	}
}
