/*
 * Runs each assigned scripted procedure in array order, passing true, and skips empty slots.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class C_StartScriptedProcedureEvent {
	[DoNotSerialize]
	public ScriptedProcedure[] scriptedProceduresToExecute;

	public C_StartScriptedProcedureEvent() {
		// Starts with one empty slot, so Execute does nothing until a procedure is assigned.
		scriptedProceduresToExecute = new ScriptedProcedure[1];
	}
	
	public virtual void Execute() {
		int i = 0;
		ScriptedProcedure[] procedures = scriptedProceduresToExecute;
		for (int procedures_End = procedures.Length; i < procedures_End; i++) {
			if (procedures[i] == null) {
				continue;
			}
			procedures[i].Execute(true);
		}
	}
}
