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
}
