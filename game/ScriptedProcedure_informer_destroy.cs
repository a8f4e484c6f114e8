/*
 * Tags an object watched by a ScriptedProcedure and reports its destruction through
 * SubjectDestroyed, except when the procedure removed it, or while quitting or deserializing.
 */
using System;
using UnityEngine;
[Serializable]
public class ScriptedProcedure_informer_destroy : MonoBehaviour
{
	public ScriptedProcedure responsibleScriptedProcedure;
	private bool destroyedByParent;
	public void OnDestroy()
	{
		if (!destroyedByParent && !GlobalUpdater.appIsQuitting && !(responsibleScriptedProcedure == null) && !LevelSerializer.IsDeserializing)
		{
			responsibleScriptedProcedure.SubjectDestroyed(this);
		}
	}
	public void PleaseDestroyYourselfAndDontInformMe()
	{
		destroyedByParent = true;
		UnityEngine.Object.Destroy(this);
	}
}
