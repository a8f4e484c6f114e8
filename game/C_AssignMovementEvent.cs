using UnityEngine;
using System;

[System.Serializable]
public class C_AssignMovementEvent {
	[DoNotSerialize]
	public GameObject[] targets;
	[DoNotSerialize]
	public Waypoint[] waypoints;

	public C_AssignMovementEvent() {
		targets = new GameObject[1];
		waypoints = new Waypoint[1];
	}
	
	// Each target's ScriptedMovementController gets the route and starts again from its first
	// waypoint; targets without one are skipped.
	public virtual void Execute() {
		if (targets == null) return;
		foreach (GameObject target in targets) {
			if (target == null) continue;
			ScriptedMovementController smc = (ScriptedMovementController)target.GetComponent(typeof(ScriptedMovementController));
			if (smc == null) continue;
			smc.waypoints = waypoints;
			smc.Reinit();
		}
	}
}
