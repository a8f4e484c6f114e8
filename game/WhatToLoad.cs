using System;
using System.Collections;
using UnityEngine;

// Made once by Splash and kept across loads. Every level change goes through the loader scene
// (1), which then loads levelId.
[Serializable]
public class WhatToLoad : MonoBehaviour
{
	[NonSerialized]
	public static int levelId = -1;

	public virtual void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	public virtual void OnLevelWasLoaded(int level)
	{
		if (level == 1) StartCoroutine(LoadTarget());
		else if (level >= 3) PersistenceManager.SetLastPlayedLevel_buildId(level);
	}

	public virtual IEnumerator LoadTarget()
	{
		// One frame in the loader scene before the real load starts.
		yield return null;
		if (levelId >= 0) Application.LoadLevel(levelId);
		// A negative id continues from the checkpoint; without one the first level starts.
		else if (!LevelSerializer.LoadLevelFromFile("lastCheckpoint.sav")) Application.LoadLevel(3);
	}
}
