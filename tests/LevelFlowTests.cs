/*
 * Drives the level flow end to end through the GUI, the loader and the save system. Each test
 * steps the engine frame by frame and checks which scene is loaded and what PersistenceManager and
 * PlayerPrefs hold. Enter, Die and Exit are the shared steps: Enter goes through the loader scene,
 * Die deals lethal damage, and Exit walks the hero and every follower to the exit. The tests cover
 * restart, checkpoint rewind, going to the menu and to the next level, and progress surviving an
 * engine reset that keeps the same data path. They also cover the checkpoint file written after a
 * save request and restored on rewind.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelFlowTests : GameTest
{
	static Transform Hero { get { return HeroController.playerHero.transform; } }

	/// <summary>
	/// Sets the target in WhatToLoad before loading scene 1, checks that the loader landed on that
	/// scene, then steps 25 frames so the level settles before the test acts.
	/// </summary>
	static void Enter(int level)
	{
		WhatToLoad.levelId = level;
		Load(1, 3);
		Assert.Equal(level, Application.loadedLevel);
		EngineHost.Step(25);
	}

	[Fact]
	public void J6_Loader_TargetCheckpointRestartRewindExitAndNext()
	{
		FlowInput.Boot();
		// With levelId -1, the loader run from scene 1 ends in scene 3 rather than in a chosen
		// level.
		WhatToLoad.levelId = -1;
		Load(1, 3);
		Assert.Equal(3, Application.loadedLevel);
		Enter(4);
		Assert.Equal(4, PersistenceManager.GetLastPlayedLevel_buildId());
		Hero.position = new Vector3(6f, 0f, 0f);
		GUIController gui = Find<GUIController>();
		// Restart and menu are requested in the same frame; the assertions below show the restart
		// wins and the hero is back near the start.
		gui.ReloadLevel(true);
		gui.LoadMainMenu();
		EngineHost.Step(3);
		Assert.Equal(4, Application.loadedLevel);
		Assert.Equal(4, PersistenceManager.GetLastStartedLevel_buildId());
		Assert.True(Hero.position.x < 1f);
		EngineHost.Step(25);
		Hero.position = new Vector3(8f, 0f, 0f);
		// The hero is at x 8 when the save is requested, so the rewind below, made with the hero
		// moved to 12, must bring it back to between 7 and 9.
		GlobalUpdater.RequestSave();
		EngineHost.Step(30);
		Hero.position = new Vector3(12f, 0f, 0f);
		Find<GUIController>().RewindLevel(true);
		EngineHost.Step(3);
		Assert.Equal(4, Application.loadedLevel);
		Assert.InRange(Hero.position.x, 7f, 9f);
		EngineHost.Step(25);
		Find<GUIController>().LoadMainMenu();
		// Going to the menu takes longer than 30 frames: the level is still 4 here, and the menu
		// (scene 2) is up only after 60.
		EngineHost.Step(30);
		Assert.Equal(4, Application.loadedLevel);
		EngineHost.Step(30);
		Assert.Equal(2, Application.loadedLevel);
		Enter(5);
		Find<GUIController>().LoadNextLevel(true);
		EngineHost.Step(3);
		// Next level from scene 5 leads to scene 0 and resets the last started level to 0.
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(0, PersistenceManager.GetLastStartedLevel_buildId());
		Assert.Equal(3, PersistenceManager.GetNumLevelsFinished());
	}

	static void Die()
	{
		((HealthController)Hero.GetComponent(typeof(HealthController))).ApplyDamage(100f, null, 0f);
		EngineHost.Step(30);
	}

	static void Exit()
	{
		// Followers are moved two units behind the hero as well; 260 frames let the exit sequence
		// finish and the next scene load.
		Hero.position = new Vector3(Scenes.ExitX - 1f, 0f, 0f);
		foreach (FollowerController f in Object.FindObjectsOfType(typeof(FollowerController)))
			f.transform.position = new Vector3(Scenes.ExitX - 3f, f.transform.position.y, 0f);
		EngineHost.Step(260);
	}

	[Fact]
	public void J7_Progress_KeptAcrossRuns()
	{
		MySettings.targetPlatform = TargetPlatform.Win;
		FlowInput.Boot();
		Enter(3);
		Die();
		Assert.Equal(3, Application.loadedLevel);
		Exit();
		// The first exit goes from 3 to 4, the second from 4 to 5.
		Exit();
		Assert.Equal(5, Application.loadedLevel);
		Die();
		Assert.Equal(5, Application.loadedLevel);
		GUIController.volume = 40f;
		FlowInput.Click(new Vector2(40f, 680f));
		Assert.Equal(0f, Time.timeScale);

		// The data path is kept across EngineHost.Reset, so the new run reads the same saved prefs
		// and files, as it would after restarting the game.
		string data = EngineHost.DataPath;
		EngineHost.Reset();
		EngineHost.DataPath = data;
		Scenes.RegisterAll();
		Assert.Equal(2, PersistenceManager.GetNumLevelsFinished());
		Assert.Equal(5, PersistenceManager.GetLastStartedLevel_buildId());
		Assert.Equal(2, PersistenceManager.GetLastPlayedLevel());
		Assert.Equal(3, PlayerPrefs.GetInt("SavedFollowers_3"));
		// The hero died in level 3 but not in 4, so only level 4 is marked as finished without
		// death; 3 followers were saved in level 3.
		Assert.False(PlayerPrefs.HasKey("LevelWithoutDeath_3"));
		Assert.Equal(1, PlayerPrefs.GetInt("LevelWithoutDeath_4"));
		Load(5, 25);
		Assert.True(PersistenceManager.AlreadyDiedInActualLevel());
		Assert.Equal(40f, GUIController.volume);
		Find<GUIController>().ReloadLevel(true);
		Assert.False(PersistenceManager.AlreadyDiedInActualLevel());
		// Replaying level 3 and moving on does not raise the finished count above 2.
		Load(3, 25);
		Find<GUIController>().LoadNextLevel(true);
		Assert.Equal(2, PersistenceManager.GetNumLevelsFinished());
	}

	[Fact]
	public void J8_Checkpoint_SavedAfterFiveStillStepsAndRestored()
	{
		bool loaded = false, inAwake = false, inStart = false;
		// The two handlers record whether LevelSerializer is deserializing when the scene loads
		// and when its Start calls have run; the rewind below checks both.
		EngineHost.LevelLoaded += l => { loaded = true; inAwake = LevelSerializer.IsDeserializing; };
		EngineHost.StartsDone += () => { if (loaded) inStart = LevelSerializer.IsDeserializing; loaded = false; };
		// The gate's procedure also plays a new AMBIENT; the ambient controller fades through a FadeSound placed disabled.
		EngineHost.RegisterScene(3, "Level1", () =>
		{
			Scenes.Level(3);
			ScriptedProcedure gate = (ScriptedProcedure)GameObject.Find("Procedure_OpenGate").GetComponent(typeof(ScriptedProcedure));
			gate.events = new[] { gate.events[0], ScriptingTests.Snd("AMBIENT", 1f, Scenes.Clip("NewAmbient", 60f)) };
			((Behaviour)GameObject.Find("Ambient").AddComponent(typeof(FadeSound))).enabled = false;
		});
		FlowInput.Boot();
		Enter(3);
		Transform door = GameObject.Find("DoorUp").transform;
		float closedY = door.position.y;
		string file = Path.Combine(Application.persistentDataPath, "lastCheckpoint.sav");
		EngineHost.SetAxis("myHorizontal", 1f);
		// Walks right until a save is requested, for at most 500 frames; the gate procedure has
		// run by then.
		for (int i = 0; i < 500 && GlobalUpdater.saveRequest <= 0; i++) EngineHost.Step();
		EngineHost.SetAxis("myHorizontal", 0f);
		Assert.Null(GameObject.Find("Procedure_OpenGate"));
		float openY = door.position.y;
		Assert.True(openY > closedY + 2f);
		float x0 = Hero.position.x;
		Hero.rigidbody.velocity = new Vector3(30f, 0f, 0f);
		// saveRequest holds the frames left before the save. The loop counts frames until the file
		// appears, and the assert needs the two counts to match, with at least 4 frames of delay.
		int left = GlobalUpdater.saveRequest, steps = 0;
		for (; steps < 10 && !File.Exists(file); steps++) EngineHost.Step();
		Assert.True(left >= 4 && steps == left);
		float savedX = Hero.position.x;
		// Despite the pushed velocity, the hero's x stays within one unit of where it was when the
		// save was requested.
		Assert.InRange(savedX - x0, -1f, 1f);

		EngineHost.Step(25);
		Hero.position = new Vector3(26f, 0f, 0f);
		Find<GUIController>().RewindLevel(true);
		EngineHost.Step(3);
		// Both flags were set during the restore, and deserializing is over once the scene has
		// started.
		Assert.True(inAwake && inStart && !LevelSerializer.IsDeserializing);
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal(savedX, Hero.position.x, 0);
		Assert.Equal(openY, GameObject.Find("DoorUp").transform.position.y, 1);
		Assert.Null(GameObject.Find("Procedure_OpenGate"));
		Assert.Null(GameObject.Find("Procedure_Checkpoint"));
		Assert.NotNull(GameObject.Find("Procedure_Exit"));
		Assert.Equal(3, Object.FindObjectsOfType(typeof(HeroHeadCell)).Length);
		Assert.Contains(EngineHost.GuiDraws, d => d.Texture == Find<GUIController>().loadingIco);

		EngineHost.Step(25);
		AudioSource ambient = (AudioSource)GameObject.Find("Ambient").GetComponent(typeof(AudioSource));
		Assert.True(ambient.isPlaying && ambient.loop && ambient.volume == 1f && ambient.clip.name == "NewAmbient");
		// After the ambient clip from the gate event is restored, dying also respawns the hero at
		// the saved checkpoint position.
		Hero.position = new Vector3(26f, 0f, 0f);
		((HealthController)Hero.GetComponent(typeof(HealthController))).ApplyDamage(100f, null, 0f);
		EngineHost.Step(3);
		Assert.Equal(savedX, Hero.position.x, 0);
	}
}
