/*
 * Lets a scripted procedure that was running when the level was saved run again on load. It copies
 * the save flag and event list from the procedure on a referenced object into the
 * ScriptedProcedure on this object, then executes it. Set does this at run time and remembers the
 * source object, the only field saved.
 */
using UnityEngine;

[System.Serializable]
public class ScriptedProcedureSaveHelper : MonoBehaviour
{
	[SerializeThis]
	public GameObject objWithTargetProcedure;
	
	public virtual void Start()
	{
		// During a load, Start copies from the saved source and executes without the trigger
		// object, which Set passes on.
		if (LevelSerializer.IsDeserializing)
		{
			if (objWithTargetProcedure == null)
			{
				return;
			}
			ScriptedProcedure targetProcedure = objWithTargetProcedure.GetComponent(typeof(ScriptedProcedure)) as ScriptedProcedure;
			ScriptedProcedure thisProcedure = gameObject.GetComponent(typeof(ScriptedProcedure)) as ScriptedProcedure;
			thisProcedure.saveAfter = targetProcedure.saveAfter;
			thisProcedure.destroyAfter = true;
			thisProcedure.events = targetProcedure.events;
			thisProcedure.Execute(false);
		}
	}
	
	public virtual void Set( GameObject sourceObject, ScriptedProcedure sourceProcedure )
	{
		objWithTargetProcedure = sourceObject;
		
		ScriptedProcedure thisProcedure = gameObject.GetComponent(typeof(ScriptedProcedure)) as ScriptedProcedure;
		thisProcedure.saveAfter = sourceProcedure.saveAfter;
		thisProcedure.destroyAfter = true;
		thisProcedure.events = sourceProcedure.events;
		
		thisProcedure.objectThatTriggeredMe = sourceProcedure.objectThatTriggeredMe;
		thisProcedure.Execute(false);
	}
	
	/// <summary>
	/// Runs after loading and repeats the setup through Set when the source object was restored.
	/// </summary>
	public virtual void OnDeserialized()
	{
		if( objWithTargetProcedure == null ) return;
		Set( objWithTargetProcedure,objWithTargetProcedure.GetComponent( typeof(ScriptedProcedure) ) as ScriptedProcedure );
	}
}
