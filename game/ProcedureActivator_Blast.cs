/*
 * Runs a list of scripted procedures when a blast triggers this component; the static
 * ExecuteWithin finds every activator in the scene and runs those within a radius of a point.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
[AddComponentMenu("Hero/Procedure activator - Blast")]
public class ProcedureActivator_Blast : MonoBehaviour {
	[DoNotSerialize]
	public ScriptedProcedure[] scriptedProceduresToExecute;
	 public ProcedureActivator_Blast(){
		scriptedProceduresToExecute = new ScriptedProcedure[1];
	}
	
	public virtual void  Execute() {
		int i = 0;
		ScriptedProcedure[] procedures = scriptedProceduresToExecute;
		for (int procedures_End = procedures.Length; i < procedures_End; i++) {
			procedures[i].Execute(true);
		}
	}
	
	// A blast runs the activators within its reach.
	public static void ExecuteWithin(Vector3 centre, float radius) {
		// Compares squared distances, so radius 2 reaches activators up to squared distance 4
		// without a square root.
		foreach (ProcedureActivator_Blast activator in (ProcedureActivator_Blast[])FindObjectsOfType(typeof(ProcedureActivator_Blast)))
			if ((activator.transform.position - centre).sqrMagnitude <= radius * radius)
				activator.Execute();
	}
}
