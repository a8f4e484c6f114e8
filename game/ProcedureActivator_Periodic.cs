/*
 * Component that, once started, runs its target procedure repeatedly from a coroutine, waiting a
 * random time between the two interval bounds after each run.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang;

[System.Serializable]
[AddComponentMenu("Hero/Procedure activator - Periodic")]
public class ProcedureActivator_Periodic : MonoBehaviour {
	[DoNotSerialize]
	public ScriptedProcedure targetProcedure;
	[DoNotSerialize]
	public int numRepetitions;
	[DoNotSerialize]
	public Vector2 interval;
	[SerializeThis]
	private int timesAlreadyExecuted;
	
	public ProcedureActivator_Periodic(){
		this.interval = new Vector2(5, 5);
	}
	
	public virtual void  Start() {
		StartCoroutine(PeriodicExecution());
	}
	
	public virtual System.Collections.IEnumerator PeriodicExecution() {
		yield return new WaitForEndOfFrame();
		// A repetition count of zero or less repeats forever; otherwise, for example, 3 gives
		// exactly three runs.
		while (numRepetitions <= 0 || timesAlreadyExecuted < numRepetitions) {
			targetProcedure.Execute(true);
			yield return new WaitForSeconds(UnityEngine.Random.Range(interval.x, interval.y));
			timesAlreadyExecuted++;
		}
	}
}
