/*
 * Component that runs its target procedure, passing true, on every physics step in which the
 * chosen subject collider stays inside this trigger.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
[AddComponentMenu("Hero/Procedure activator - On trigger stay")]
public class ProcedureActivator_OnTriggerStay : MonoBehaviour {
	[DoNotSerialize]
	public ScriptedProcedure targetProcedure;
	[DoNotSerialize]
	public Collider subject;
	
	 public ProcedureActivator_OnTriggerStay() {
	}

	public virtual void  OnTriggerStay(Collider other) {
		if (other == subject) {
			targetProcedure.Execute(true);
		}
	}
}
