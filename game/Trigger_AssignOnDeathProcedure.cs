/*
 * Any collider entering the trigger sets the target's procedureAfterDeath to the assigned
 * procedure, again on each entry.
 */
using System;
using UnityEngine;

[Serializable]
public class Trigger_AssignOnDeathProcedure : MonoBehaviour
{
	[NonSerialized] public HealthController targetHealthController;
	[NonSerialized] public ScriptedProcedure procedure;
	
	public virtual void OnTriggerEnter (Collider col){
		if(targetHealthController == null) return;
		targetHealthController.procedureAfterDeath = procedure;	
	}
}
