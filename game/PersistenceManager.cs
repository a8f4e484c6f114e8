using UnityEngine;

// The player's progress, kept in PlayerPrefs. Levels are build indices from 3; a gallery index is
// the build index - 3.
public static class PersistenceManager
{
	public static float GetSavedVolume()
	{
		return PlayerPrefs.GetFloat("Volume", 100f);
	}

	public static void SaveVolume(float volume)
	{
		PlayerPrefs.SetFloat("Volume", volume);
	}

	// A negative id means the checkpoint file holds the level to continue (or nothing was started).
	public static int GetLastStartedLevel_buildId()
	{
		return PlayerPrefs.GetInt("LastStartedLevel", -1);
	}

	public static void SetLastStartedLevel_buildId(int buildId)
	{
		// A level started afresh has no death in it yet.
		if (buildId >= 0) PlayerPrefs.DeleteKey("DiedInLevel");
		PlayerPrefs.SetInt("LastStartedLevel", buildId);
	}

	public static int GetLastPlayedLevel()
	{
		return GetLastPlayedLevel_buildId() - 3;
	}

	public static int GetLastPlayedLevel_buildId()
	{
		return PlayerPrefs.GetInt("LastPlayedLevel", 3);
	}

	// Set by WhatToLoad whenever a level (build index 3 or more) has been loaded.
	public static void SetLastPlayedLevel_buildId(int buildId)
	{
		PlayerPrefs.SetInt("LastPlayedLevel", buildId);
	}

	public static int GetNumLevelsFinished()
	{
		return PlayerPrefs.GetInt("LevelsFinished", 0);
	}

	public static void UnlockNextLevel()
	{
		UnlockNextLevel(Application.loadedLevel);
	}

	// Finishing the level with this build index unlocks the one after it; progress never goes back.
	public static void UnlockNextLevel(int buildId)
	{
		PlayerPrefs.SetInt("LevelsFinished", Mathf.Max(GetNumLevelsFinished(), buildId - 2));
	}

	public static void SetSavedFollowersInLevel_buildID(int savedFollowers, int buildId)
	{
		PlayerPrefs.SetInt("SavedFollowers_" + buildId, savedFollowers);
	}

	public static void SetLevelWithoutDeath_buildID(int buildId)
	{
		PlayerPrefs.SetInt("LevelWithoutDeath_" + buildId, 1);
	}

	// The player hero's death (HealthController) is kept for the loaded level until a level is
	// started afresh.
	public static void SetDiedInActualLevel()
	{
		PlayerPrefs.SetInt("DiedInLevel", Application.loadedLevel);
	}

	public static bool AlreadyDiedInActualLevel()
	{
		return PlayerPrefs.GetInt("DiedInLevel", -1) == Application.loadedLevel;
	}
}
