/*
 * Runs one scripted event on a list of target objects: Execute picks the action from the event
 * type and applies it to each target in turn. Event types the switch does not list do nothing.
 */
using UnityEngine;
using System;

[System.Serializable]
public class C_MultiTargetEvent {
	[DoNotSerialize]
	public GameObject[] targets;

	public C_MultiTargetEvent() {
		// Starts with one empty slot, which Execute skips as a null target until it is filled in.
		targets = new GameObject[1];
	}
	
	// Applies the event to each target's whole hierarchy, inactive children included; null
	// targets are skipped.
	public virtual void Execute(ScriptingEventType eventType) {
		if (targets == null) return;
		int i = 0;
		// One result array and index are reused across targets and cases.
		Component[] comps = null;
		foreach (GameObject target in targets) {
			if (target == null) continue;
			switch (eventType) {
			case ScriptingEventType.activateAll:
				target.SetActiveRecursively(true);
				break;
			case ScriptingEventType.deactivateAll:
				target.SetActiveRecursively(false);
				break;
			case ScriptingEventType.activateFollowers:
			case ScriptingEventType.deactivateFollowers:
				// Only the objects carrying a FollowerController are switched, not their children.
				comps = target.GetComponentsInChildren(typeof(FollowerController), true);
				for (i = 0; i < comps.Length; i++)
					comps[i].gameObject.active = eventType == ScriptingEventType.activateFollowers;
				break;
			case ScriptingEventType.disableAllColliders:
				comps = target.GetComponentsInChildren(typeof(Collider), true);
				for (i = 0; i < comps.Length; i++) ((Collider)comps[i]).enabled = false;
				break;
			case ScriptingEventType.openGates:
				// GetComponentsInChildren includes the target's own components, so the example
				// levels' Gate, which carries its GateOpener itself, is opened directly.
				comps = target.GetComponentsInChildren(typeof(GateOpener), true);
				for (i = 0; i < comps.Length; i++) ((GateOpener)comps[i]).Open();
				break;
			case ScriptingEventType.closeGates:
				comps = target.GetComponentsInChildren(typeof(GateOpener), true);
				for (i = 0; i < comps.Length; i++) ((GateOpener)comps[i]).Close();
				break;
			case ScriptingEventType.destroyAll:
				// The target goes with all its children; Unity defers the removal to the end of
				// the frame.
				UnityEngine.Object.Destroy(target);
				break;
			case ScriptingEventType.enableEmissions:
			case ScriptingEventType.disableEmissions:
				comps = target.GetComponentsInChildren(typeof(ParticleSystem), true);
				for (i = 0; i < comps.Length; i++)
					((ParticleSystem)comps[i]).enableEmission = eventType == ScriptingEventType.enableEmissions;
				break;
			case ScriptingEventType.shrinkTentacles:
				comps = target.GetComponentsInChildren(typeof(Tentacle), true);
				for (i = 0; i < comps.Length; i++) ((Tentacle)comps[i]).Shrink();
				break;
			}
		}
	}
}
