/*
 * Runs a list of scripted events once a chosen trigger fires: a trigger volume being entered or
 * left, a collision, this object's creation or destruction, watched subjects being destroyed, or a
 * subject staying in a volume with no hostile unit near. Every trigger path ends in Execute.
 * Execute clears the arrival flags and the destroy informers, then takes one of three paths: it
 * runs all events at once when no delay has a positive duration, it spawns a save-helper prefab
 * and passes itself to it, or it starts the events in order. Update then advances
 * actualEventToExecute as each event reports Completed. DoneExecuting either destroys the object
 * or resets the index so the procedure can fire again. Informer components placed on subjects call
 * SubjectDestroyed when those subjects go away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
[AddComponentMenu("Hero/Scripted procedure")]
public class ScriptedProcedure : MonoBehaviour
{
	[DoNotSerialize]
	public ScriptingProcedureTriggerType triggerEvent = ScriptingProcedureTriggerType.external;
	[DoNotSerialize]
	public GameObject[] triggeringSubjects;
	[DoNotSerialize]
	public bool oneTriggeringSubjectSuffice;
	[DoNotSerialize]
	public bool saveAfter;
	[DoNotSerialize]
	public bool destroyAfter = true;
	[DoNotSerialize]
	[HideInInspector]
	public GameObject[] secondaryTriggeringSubjects;
	/// <summary>
	/// Holds the informers this procedure added; Execute removes them silently and clears the list.
	/// </summary>
	public List<ScriptedProcedure_informer_destroy> destroyInformers;
	[DoNotSerialize]
	[HideInInspector]
	public C_ScriptedEvent[] events = new C_ScriptedEvent[1];
	[SerializeThis]
	private int actualEventToExecute = -1;
	[SerializeThis]
	private float endExecutionTime = -1f;
	[SerializeThis]
	private bool[] triggeringSubjectsArrived;
	[DoNotSerialize]
	[HideInInspector]
	public Transform objectThatTriggeredMe;
	/// <summary>
	/// Typed as object, so its null check is plain reference equality; it only records whether this
	/// script has already asked for the object's destruction.
	/// </summary>
	private object gObject;
	/// <summary>
	/// Set while a subject is inside a subjectInNoEvilAround volume; Update then rechecks for
	/// enemies every 150th frame.
	/// </summary>
	private bool noEnemyNearbyProcedure_playerIn;
	/// <summary>
	/// Awake sets this, Start clears it and sets it again unless a level is deserializing, and in
	/// that case OnDeserialized sets it later.
	/// </summary>
	private bool canUpdate;
	public void OnTriggerEnter(Collider other)
	{
		if (triggerEvent != ScriptingProcedureTriggerType.onTriggerEnteredBySubject)
		{
			if (triggerEvent != ScriptingProcedureTriggerType.subjectInNoEvilAround)
			{
				return;
			}
			// If enemies are near, the procedure registers with GlobalUpdater and sets the flag,
			// so checks continue until the collider leaves.
			if (!this.CheckForNearbyEnemiesAndExecute())
			{
				GlobalUpdater.RegisterNoEvilNearbyProcedure(this);
				noEnemyNearbyProcedure_playerIn = true;
			}
		}
		else
		{
			TryExecute(other.gameObject);
		}
	}
	public void OnTriggerExit(Collider other)
	{
		if (triggerEvent == ScriptingProcedureTriggerType.onTriggerExitedBySubject)
		{
			// Fires on any collider leaving; the subject list is not consulted here.
			Execute(true);
		}
		else if (triggerEvent == ScriptingProcedureTriggerType.subjectInNoEvilAround)
		{
			GlobalUpdater.UnregisterNoEvilNearbyProcedure(this);
			noEnemyNearbyProcedure_playerIn = false;
		}
	}
	public void OnCollisionEnter(Collision collis)
	{
		if (triggerEvent == ScriptingProcedureTriggerType.onCollisionWithSubject)
		{
			TryExecute(collis.gameObject);
		}
	}
	public void OnDestroy()
	{
		// Destruction during quitting, level loading or deserialization does not count as the
		// trigger.
		if (!GlobalUpdater.appIsQuitting && !GUIController.anotherLevelLoading && !LevelSerializer.IsDeserializing)
		{
			if (triggerEvent == ScriptingProcedureTriggerType.onDestroy)
			{
				Execute(true);
			}
		}
	}
	public void Start()
	{
		canUpdate = false;
		gObject = gameObject;
		// A null subject list gives an empty flag array.
		int subjectCount = (triggeringSubjects == null) ? 0 : triggeringSubjects.Length;
		triggeringSubjectsArrived = new bool[subjectCount];
		for (int i = 0; i < triggeringSubjectsArrived.Length; i++)
		{
			triggeringSubjectsArrived[i] = false;
		}
		if (LevelSerializer.IsDeserializing)
		{
			// Returning here leaves canUpdate false until OnDeserialized runs.
			return;
		}
		if (triggerEvent == ScriptingProcedureTriggerType.onCreate)
		{
			Execute(true);
		}
		canUpdate = true;
	}
	/// <summary>
	/// Coroutine run after a saved level is restored: onCreate procedures fire again after 0.1 s,
	/// and informers are added only to subjects that lack one, so existing informers are not
	/// doubled.
	/// </summary>
	public IEnumerator OnDeserialized()
	{
		if (base.enabled && triggerEvent == ScriptingProcedureTriggerType.onCreate)
		{
			yield return new WaitForSeconds(0.1f);
			Execute(true);
		}
		if (triggerEvent == ScriptingProcedureTriggerType.onSubjectsDestroyed)
		{
			if (destroyInformers == null)
			{
				destroyInformers = new List<ScriptedProcedure_informer_destroy>();
			}
			ScriptedProcedure_informer_destroy scriptedProcedure_informer_destroy = null;
			foreach (GameObject subject in triggeringSubjects)
			{
				if (!(subject == null))
				{
					scriptedProcedure_informer_destroy = (ScriptedProcedure_informer_destroy)subject.GetComponent(typeof(ScriptedProcedure_informer_destroy));
					if (scriptedProcedure_informer_destroy == null)
					{
						scriptedProcedure_informer_destroy = (ScriptedProcedure_informer_destroy)subject.AddComponent(typeof(ScriptedProcedure_informer_destroy));
						scriptedProcedure_informer_destroy.responsibleScriptedProcedure = this;
						destroyInformers.Add(scriptedProcedure_informer_destroy);
					}
				}
			}
			foreach (GameObject secondarySubject in secondaryTriggeringSubjects)
			{
				if (!(secondarySubject == null))
				{
					HealthController[] componentsInChildren = secondarySubject.GetComponentsInChildren<HealthController>();
					int j = 0;
					while (j < componentsInChildren.Length)
					{
						HealthController healthController = componentsInChildren[j];
						GameObject healthOwner = healthController.gameObject;
						scriptedProcedure_informer_destroy = (ScriptedProcedure_informer_destroy)healthOwner.GetComponent(typeof(ScriptedProcedure_informer_destroy));
						if (scriptedProcedure_informer_destroy == null)
						{
							scriptedProcedure_informer_destroy = (ScriptedProcedure_informer_destroy)healthOwner.AddComponent(typeof(ScriptedProcedure_informer_destroy));
							scriptedProcedure_informer_destroy.responsibleScriptedProcedure = this;
							destroyInformers.Add(scriptedProcedure_informer_destroy);
						}
						j++;
					}
				}
			}
			if (destroyInformers.Count == 0)
			{
				Execute(true);
			}
		}
		canUpdate = true;
	}
	/// <summary>
	/// Awake adds an informer to every non-null subject and to every HealthController owner under
	/// the secondary subjects. If none were added, it fires at once, but not during
	/// deserialization. Execute tolerates the null arrival array that exists before Start.
	/// </summary>
	public void Awake()
	{
		if (triggerEvent == ScriptingProcedureTriggerType.onSubjectsDestroyed)
		{
			int informerCount = 0;
			destroyInformers = new List<ScriptedProcedure_informer_destroy>();
			ScriptedProcedure_informer_destroy scriptedProcedure_informer_destroy = null;
			foreach (GameObject subject in triggeringSubjects)
			{
				if (!(subject == null))
				{
					scriptedProcedure_informer_destroy = (ScriptedProcedure_informer_destroy)subject.AddComponent(typeof(ScriptedProcedure_informer_destroy));
					scriptedProcedure_informer_destroy.responsibleScriptedProcedure = this;
					destroyInformers.Add(scriptedProcedure_informer_destroy);
					informerCount++;
				}
			}
			foreach (GameObject secondarySubject in secondaryTriggeringSubjects)
			{
				if (!(secondarySubject == null))
				{
					HealthController[] componentsInChildren = secondarySubject.GetComponentsInChildren<HealthController>();
					int j = 0;
					while (j < componentsInChildren.Length)
					{
						GameObject healthOwner = componentsInChildren[j].gameObject;
						scriptedProcedure_informer_destroy = (ScriptedProcedure_informer_destroy)healthOwner.AddComponent(typeof(ScriptedProcedure_informer_destroy));
						scriptedProcedure_informer_destroy.responsibleScriptedProcedure = this;
						destroyInformers.Add(scriptedProcedure_informer_destroy);
						informerCount++;
						j++;
					}
				}
			}
			if (informerCount == 0 && !LevelSerializer.IsDeserializing)
			{
				Execute(true);
			}
		}
		canUpdate = true;
	}
	/// <summary>
	/// Called by an informer's OnDestroy. With oneTriggeringSubjectSuffice set, the first
	/// destruction fires the procedure.
	/// </summary>
	public void SubjectDestroyed(ScriptedProcedure_informer_destroy di)
	{
		if (destroyInformers != null)
		{
			destroyInformers.Remove(di);
		}
		if (triggerEvent != ScriptingProcedureTriggerType.onSubjectsDestroyed)
		{
			return;
		}
		if (oneTriggeringSubjectSuffice)
		{
			Execute(true);
			return;
		}
		int remainingSubjects = 0;
		foreach (GameObject subject in triggeringSubjects)
		{
			// During OnDestroy the dying object does not yet compare equal to null, so it is
			// excluded by hand. Example: A was destroyed earlier (now null) and B is being
			// destroyed, so the count is 0 and Execute runs.
			if (subject != null && subject != di.gameObject)
			{
				remainingSubjects++;
			}
		}
		foreach (GameObject secondarySubject in secondaryTriggeringSubjects)
		{
			if (secondarySubject != null && secondarySubject != di.gameObject)
			{
				remainingSubjects++;
			}
		}
		// Informers on secondary subjects sit on child HealthController objects, so an emptied
		// informer list also fires even while a secondary root still exists.
		if (remainingSubjects == 0 || destroyInformers.Count == 0)
		{
			Execute(true);
		}
	}
	/// <summary>
	/// Executes and returns true when no hostile is within 25 units; 625 is 25 squared, so the
	/// comparison needs no square root.
	/// </summary>
	public bool CheckForNearbyEnemiesAndExecute()
	{
		if (GlobalUpdater.appIsQuitting)
		{
			return false;
		}
		Transform followerTransform = null;
		if (Application.loadedLevel == 14)
		{
			FollowerController[] followers = (FollowerController[])UnityEngine.Object.FindObjectsOfType(typeof(FollowerController));
			foreach (FollowerController followerController in followers)
			{
				// In this branch, every FollowerController whose type is not follower counts as
				// hostile.
				if (followerController.followerType != FollowerType.follower)
				{
					followerTransform = followerController.myTransform;
					if (followerTransform != null && (followerTransform.position - base.transform.position).sqrMagnitude <= 625f)
					{
						return false;
					}
				}
			}
		}
		else
		{
			// Only the first two lists of allEvilUnits are inspected, because the counter rises
			// after each list and the loop breaks at 2.
			int listsScanned = 0;
			foreach (List<Transform> evilUnits in GlobalUpdater.allEvilUnits)
			{
				foreach (Transform evilUnit in evilUnits)
				{
					// listsScanned above 1 skips the remaining units. listsScanned is set to 10 once a
					// unit within 25 units is found, and then the outer loop breaks after this list.
					if (listsScanned > 1 || !(evilUnit != null) || !evilUnit.gameObject.active)
					{
						continue;
					}
					if (!((evilUnit.position - base.transform.position).sqrMagnitude > 625f))
					{
						listsScanned = 10;
						// A nearby unit with this name does not block execution, but it still ends
						// the scan.
						if (evilUnit.name != "Antihero")
						{
							return false;
						}
					}
				}
				if (++listsScanned >= 2)
				{
					break;
				}
			}
		}
		Execute(true);
		return true;
	}
	/// <summary>
	/// Marks the first matching subject slot, then fires if the arrival rule holds. Example: with
	/// an empty subject list and oneTriggeringSubjectSuffice false, the rule is true, so any
	/// collider fires it.
	/// </summary>
	public void TryExecute(GameObject othersGO)
	{
		if (triggeringSubjects != null && triggeringSubjects.Length != 0)
		{
			for (int i = 0; i < triggeringSubjects.Length; i++)
			{
				if (triggeringSubjects[i] == othersGO)
				{
					triggeringSubjectsArrived[i] = true;
					break;
				}
			}
		}
		if (RequiredTrrigeringSubjectsArrived())
		{
			// This transform becomes the parent of instantiate events that have no parent of their
			// own.
			objectThatTriggeredMe = othersGO.transform;
			Execute(true);
		}
	}
	public bool RequiredTrrigeringSubjectsArrived()
	{
		if (oneTriggeringSubjectSuffice)
		{
			foreach (bool arrived in triggeringSubjectsArrived)
			{
				if (arrived)
				{
					return true;
				}
			}
			return false;
		}
		// Null entries count as arrived, so destroyed subjects do not block the all-subjects rule.
		for (int i = 0; i < triggeringSubjects.Length; i++)
		{
			if (!triggeringSubjectsArrived[i] && triggeringSubjects[i] != null)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// True means no delay will hold the sequence, so Execute can run every event in one call.
	/// </summary>
	public bool TotalDurationZero()
	{
		foreach (C_ScriptedEvent scriptedEvent in events)
		{
			if (scriptedEvent.eventType == ScriptingEventType.delay && scriptedEvent.duration > 0)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Example: delays of 2 and 3 give 5, and Execute sets endExecutionTime to now + 4.95.
	/// </summary>
	public float TotalDurationSum()
	{
		float durationSum = 0f;
		foreach (C_ScriptedEvent scriptedEvent in events)
		{
			if (scriptedEvent.eventType == ScriptingEventType.delay)
			{
				durationSum += scriptedEvent.duration;
			}
		}
		return durationSum;
	}
	public void Update()
	{
		if (GUIController.anotherLevelLoading)
		{
			return;
		}
		else if (actualEventToExecute >= events.Length)
		{
			// This check runs before canUpdate, so a finished sequence is destroyed even while
			// updating is held off.
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			if (!canUpdate)
			{
				return;
			}
			if (noEnemyNearbyProcedure_playerIn && Time.frameCount % 150 == 0)
			{
				CheckForNearbyEnemiesAndExecute();
			}
			if (actualEventToExecute >= 0 && events[actualEventToExecute].Completed())
			{
				actualEventToExecute++;
				if (actualEventToExecute < events.Length)
				{
					// The parent is borrowed only for this call and then set back to null, so the
					// event data stays unparented for later firings.
					if (events[actualEventToExecute].eventType == ScriptingEventType.instantiateObject && events[actualEventToExecute].instantiateEventData.parent == null && objectThatTriggeredMe != null)
					{
						events[actualEventToExecute].instantiateEventData.parent = objectThatTriggeredMe;
						events[actualEventToExecute].Execute(this);
						events[actualEventToExecute].instantiateEventData.parent = null;
					}
					else
					{
						events[actualEventToExecute].Execute(this);
					}
				}
				else
				{
					DoneExecuting();
				}
			}
		}
	}
	public void Execute(bool canOutsourceExecution)
	{
		if (GUIController.anotherLevelLoading)
		{
			return;
		}
		int i = 0;
		if (triggeringSubjectsArrived != null)
		{
			i = 0;
			while (i < triggeringSubjectsArrived.Length)
			{
				// Each firing requires fresh arrivals.
				triggeringSubjectsArrived[i] = false;
				i++;
			}
		}
		if (destroyInformers != null)
		{
			foreach (ScriptedProcedure_informer_destroy scriptedProcedure_informer_destroy in destroyInformers)
			{
				// Silent removal keeps the informers' OnDestroy from calling SubjectDestroyed
				// again.
				scriptedProcedure_informer_destroy.PleaseDestroyYourselfAndDontInformMe();
			}
			destroyInformers.Clear();
		}
		if (TotalDurationZero())
		{
			foreach (C_ScriptedEvent scriptedEvent in events)
			{
				if (scriptedEvent.eventType == ScriptingEventType.instantiateObject && scriptedEvent.instantiateEventData.parent == null && objectThatTriggeredMe != null)
				{
					scriptedEvent.instantiateEventData.parent = objectThatTriggeredMe;
					scriptedEvent.Execute(this);
					scriptedEvent.instantiateEventData.parent = null;
				}
				else
				{
					scriptedEvent.Execute(this);
				}
			}
			DoneExecuting();
		}
		else if (canOutsourceExecution)
		{
			// The -0.05 margin puts the end just before the summed delays finish.
			if (!(Time.time < endExecutionTime))
			{
				endExecutionTime = Time.time + TotalDurationSum() - 0.05f;
				GameObject saveHelperObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Zzz_scriptedProcedureSaveHelper")) as GameObject;
				saveHelperObject.transform.position = base.transform.position;
				((ScriptedProcedureSaveHelper)saveHelperObject.GetComponent(typeof(ScriptedProcedureSaveHelper))).Set(gameObject, this);
				if (destroyAfter)
				{
					if (gObject != null)
					{
						UnityEngine.Object.Destroy(gameObject);
					}
					gObject = null;
				}
			}
		}
		else if (actualEventToExecute < 0)
		{
			actualEventToExecute = 0;
			if (events[0].eventType == ScriptingEventType.instantiateObject && events[0].instantiateEventData.parent == null && objectThatTriggeredMe != null)
			{
				events[0].instantiateEventData.parent = objectThatTriggeredMe;
				events[0].Execute(this);
				events[0].instantiateEventData.parent = null;
			}
			else
			{
				events[0].Execute(this);
			}
		}
	}
	public void DoneExecuting()
	{
		if (saveAfter)
		{
			GlobalUpdater.RequestSave();
		}
		if (destroyAfter)
		{
			if (gObject != null)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
			gObject = null;
		}
		else
		{
			actualEventToExecute = -1;
		}
	}
}
