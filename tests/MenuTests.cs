/*
 * Exercises the splash and main menu through FlowInput, which turns key presses, clicks, drags and
 * digit codes into engine input on a 1280x720 screen and steps frames between them. The tests
 * check screen changes by arrows, swipes and gamepad, and the exit dialog. They also check the
 * level gallery's preview materials and snapping, continuing the last level or checkpoint, and
 * cheat codes typed on the about screen's 3x3 grid. Results are read from MainMenu fields, the
 * camera, the GUI draws and buttons that EngineHost records, and PersistenceManager.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void J1_Splash_DrawsLogoMakesLoaderOnceAndLoadsMenu()
	{
		EngineHost.ScreenSize(1024, 768);
		// Loading the splash twice must still leave a single WhatToLoad object.
		Load(0, 1);
		Load(0, 1);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(WhatToLoad)));
		Assert.NotNull(Find<FPSLimitter>());
		var logo = EngineHost.GuiDraws.Find(d => d.Texture == Find<Splash>().logo);
		// The logo must fit the 1024x768 screen and must not be drawn wider than its own texture.
		Assert.True(logo.Rect.width <= 1024 && logo.Rect.height <= 768 && logo.Rect.width <= Find<Splash>().logo.width);
		EngineHost.Step(5);
		Assert.Equal(0, Application.loadedLevel);
		// The splash is still shown after 5 frames, and the menu (scene 2) is up after 11.
		EngineHost.Step(6);
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotNull(Find<WhatToLoad>());
	}

	[Fact]
	public void J2_MainMenu_ScreensByKeysSwipesArrowsAndExitDialog()
	{
		Load(2, 5);
		var m = Find<MainMenu>();
		Transform cam = Camera.main.transform;
		Assert.True(m.pc_exit.active && m.levelsButton.active && !m.rateButton.activeSelf && !m.amazonConsole_play.active);
		FlowInput.Key(KeyCode.RightArrow, 60);
		// Right arrow moves the camera target to x 73.5, and 60 frames bring the camera within 1.5
		// of it.
		Assert.Equal(73.5f, m.camTarget.player.position.x);
		Assert.InRange(cam.position.x, 72f, 73.5f);
		FlowInput.Key(KeyCode.LeftArrow);
		// Two left presses go from that screen back past main to the about screen.
		FlowInput.Key(KeyCode.LeftArrow, 60);
		Assert.Equal(MenuScreen.about, m.actualScreen);
		Assert.InRange(cam.position.x, -7.5f, -5.5f);
		float y = m.credits.position.y;
		EngineHost.Step(20);
		// On the about screen the credits scroll upward by more than half a unit in 20 frames.
		Assert.True(m.credits.position.y > y + 0.5f);
		FlowInput.ClickGui(EngineHost.GuiButtons.Find(b => b.Image == m.backButtonTexture_about).Rect);
		Assert.Equal(MenuScreen.main, m.actualScreen);
		// Five moves of -120 pixels drag 600 pixels to the left, enough to swipe to the levels
		// screen; the opposite drag comes back to main.
		FlowInput.Drag(new Vector2(900, 360), new Vector2(-120, 0), 5);
		Assert.Equal(MenuScreen.levels, m.actualScreen);
		FlowInput.Drag(new Vector2(300, 360), new Vector2(120, 0), 5);
		Assert.Equal(MenuScreen.main, m.actualScreen);
		FlowInput.Key(KeyCode.Escape, 10);
		Assert.True(MainMenu.exitDialogVisible);
		FlowInput.Key(KeyCode.RightArrow);
		// Right arrow moves the dialog's selection and Return confirms it, which closes the dialog
		// without quitting.
		FlowInput.Key(KeyCode.Return);
		Assert.False(MainMenu.exitDialogVisible);
		FlowInput.Key(KeyCode.Escape, 10);
		FlowInput.ClickGui(EngineHost.GuiButtons.Find(b => b.Image == m.exit_no).Rect);
		Assert.False(MainMenu.exitDialogVisible);
		Assert.Equal(MenuScreen.main, m.actualScreen);
		FlowInput.Key(KeyCode.Escape, 10);
		Rect yes = EngineHost.GuiButtons.Find(b => b.Image == m.exit_yes).Rect;
		// GUI rects are y down, so the mouse y is flipped against the 720 pixel screen; hovering
		// alone must not quit, only Return does.
		EngineHost.SetMouse(new Vector3(yes.center.x, 720 - yes.center.y, 0));
		EngineHost.Step(2);
		Assert.False(EngineHost.QuitRequested);
		FlowInput.Key(KeyCode.Return);
		Assert.True(EngineHost.QuitRequested);
		// Once a joystick is connected, the menu swaps the pointer buttons for the gamepad play
		// button.
		EngineHost.JoystickNames = new[] { "Gamepad" };
		EngineHost.Step(2);
		Assert.True(!m.pc_exit.active && !m.levelsButton.active && m.amazonConsole_play.active && !m.facebookButton.active);
	}

	[Fact]
	public void J2_RateButtonOnAppStoreAfter13Levels()
	{
		MySettings.targetPlatform = TargetPlatform.AppStore;
		// With 13 finished levels on the AppStore target, the rate button appears and clicking it
		// opens a store link.
		PlayerPrefs.SetInt("LevelsFinished", 13);
		Load(2, 5);
		var m = Find<MainMenu>();
		Assert.True(m.rateButton.activeSelf && !m.pc_exit.active && m.facebookButton.active);
		FlowInput.ClickWorld(m.rateButton.transform.position);
		Assert.Contains("market://details?id=com.example.game", EngineHost.OpenedUrls);
	}

	[Fact]
	public void J3_LevelGallery_MaterialsScrollSnapAndStart()
	{
		PlayerPrefs.SetInt("LevelsFinished", 1);
		FlowInput.Boot();
		var m = Find<MainMenu>();
		m.previewsEnlargeKoef = 0.2f;
		// Previews are sorted top to bottom, so p[0] is the first level.
		var p = FlowInput.Tagged("LevelPreview").OrderByDescending(g => g.transform.position.y).ToArray();
		Assert.Equal(3, p.Length);
		// One finished level gives the first preview its own picture, the second the unlocked
		// material and the third the locked texture.
		Assert.Same(m.levelPreviewMats[0], p[0].renderer.sharedMaterial);
		Assert.Same(m.unlocked, p[1].renderer.sharedMaterial);
		Assert.Same(m.locked.mainTexture, p[2].renderer.sharedMaterial.mainTexture);
		FlowInput.Key(KeyCode.RightArrow, 100);
		// The selected row snaps to y 30 at full alpha and is larger than the others, which are at
		// half alpha.
		Assert.Equal(30f, p[0].transform.position.y, 1);
		Assert.Equal(1f, p[0].renderer.sharedMaterial.color.a, 1);
		Assert.Equal(0.5f, p[1].renderer.sharedMaterial.color.a, 1);
		Assert.True(p[0].transform.localScale.x > p[1].transform.localScale.x + 0.3f);
		FlowInput.Key(KeyCode.DownArrow, 30);
		FlowInput.Key(KeyCode.DownArrow, 30);
		Assert.Equal(30f, p[1].transform.position.y, 1);
		EngineHost.SetAxis("Mouse ScrollWheel", 0.1f);
		EngineHost.Step();
		EngineHost.SetAxis("Mouse ScrollWheel", 0f);
		EngineHost.Step(30);
		Assert.Equal(30f, p[0].transform.position.y, 1);
		// Dragging 36 pixels for 5 frames and holding 4 frames moves 180 pixels up, which snaps to
		// the second row; the quick 300 pixel drag down snaps back to the first.
		FlowInput.Drag(new Vector2(640, 300), new Vector2(0, 36), 5, 4);
		EngineHost.Step(30);
		Assert.Equal(30f, p[1].transform.position.y, 1);
		FlowInput.Drag(new Vector2(640, 500), new Vector2(0, -100), 3);
		EngineHost.Step(60);
		Assert.Equal(30f, p[0].transform.position.y, 1);
		// The first click on a row that is not selected only selects it; the second click starts
		// its level, build 4.
		FlowInput.ClickWorld(p[1].transform.position);
		EngineHost.Step(30);
		Assert.Equal(30f, p[1].transform.position.y, 1);
		Assert.Equal(2, Application.loadedLevel);
		FlowInput.ClickWorld(p[1].transform.position);
		EngineHost.Step(60);
		Assert.Equal(4, Application.loadedLevel);
		Assert.Equal(4, PersistenceManager.GetLastStartedLevel_buildId());

		// All rows fit on the screen: the list stays still.
		EngineHost.LoadLevelNow(2);
		Find<MainMenu>().levelGallery = false;
		EngineHost.Step(2);
		FlowInput.Key(KeyCode.RightArrow, 60);
		// With the gallery off, the levels are GUI buttons labelled by name, and Level3 starts
		// build 5.
		Assert.Equal(new[] { "Level1", "Level2", "Level3" }, EngineHost.GuiButtons.Where(b => b.Text != null).Select(b => b.Text));
		FlowInput.ClickGui(EngineHost.GuiButtons.Find(b => b.Text == "Level3").Rect);
		EngineHost.Step(60);
		Assert.Equal(5, Application.loadedLevel);
	}

	[Fact]
	public void J4_Play_ContinuesLastStartedLevelOrCheckpoint()
	{
		// A last started level of 4 makes Play continue it: a black full-width fade is drawn while
		// scene 2 is still up, and level 4 is loaded after 60 more frames.
		PlayerPrefs.SetInt("LastStartedLevel", 4);
		FlowInput.Boot();
		FlowInput.ClickWorld(Find<MainMenu>().playButton.transform.position);
		EngineHost.Step(20);
		Assert.Contains(EngineHost.GuiDraws, d => d.Rect.width == 1280 && d.Color.a > 0.3f && d.Color.r == 0f);
		Assert.Equal(2, Application.loadedLevel);
		EngineHost.Step(40);
		Assert.Equal(4, Application.loadedLevel);
		HeroController.playerHero.transform.position = new Vector3(7f, 2f, 0f);
		GlobalUpdater.RequestSave();
		EngineHost.Step(8);
		// A checkpoint save sets the last started level to -1; Return on the menu then resumes at
		// the checkpoint, between x 5 and 8.
		Assert.Equal(-1, PersistenceManager.GetLastStartedLevel_buildId());
		Load(2, 5);
		FlowInput.Key(KeyCode.Return, 60);
		Assert.Equal(4, Application.loadedLevel);
		Assert.InRange(HeroController.playerHero.transform.position.x, 5f, 8f);
	}

	[Fact]
	public void J5_CheatCodes_OnAboutScreen()
	{
		Load(2, 5);
		var m = Find<MainMenu>();
		// Each code first enters the about screen, then taps its digits; this one sets 3 finished
		// levels and returns to the main screen with every preview showing its level picture.
		FlowInput.Code("24328");
		Assert.Equal(3, PersistenceManager.GetNumLevelsFinished());
		Assert.Equal(MenuScreen.main, m.actualScreen);
		Assert.All(FlowInput.Tagged("LevelPreview"), g => Assert.Contains(g.renderer.sharedMaterial, m.levelPreviewMats));
		FlowInput.Key(KeyCode.LeftArrow);
		// Each pass holds the left bumper with one direction, and Return only on the first pass,
		// for 2 frames. It then replaces the active device and clears the inputs so the next
		// combination counts as a new press.
		foreach (Vector2 d in new[] { Vector2.zero, new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, -1), new Vector2(1, -1) })
		{
			InControl.InputManager.ActiveDevice.LeftBumper.SetPressed(true);
			EngineHost.SetKey(KeyCode.Return, d == Vector2.zero);
			EngineHost.SetAxis("myHorizontal", d.x);
			EngineHost.SetAxis("myVertical", d.y);
			EngineHost.Step(2);
			InControl.InputManager.ActiveDevice = new InControl.InputDevice();
			EngineHost.SetKey(KeyCode.Return, false);
			EngineHost.SetAxis("myHorizontal", 0f);
			EngineHost.SetAxis("myVertical", 0f);
			EngineHost.Step(2);
		}
		Assert.True(MainMenu.LadTyCheatsEnabled);
		Assert.Contains(EngineHost.GuiLabels, l => l.Text == "blasts+immortality enabled");
		FlowInput.Code("7469377");
		Assert.Contains(EngineHost.GuiLabels, l => l.Text == "fps enabled");
		FlowInput.Code("74695397");
		Assert.True(m.debug_KeyTest.activeSelf);
		// One code fills the achievements with 15 entries, the next clears them, and the last
		// resets the finished count to 0.
		FlowInput.Code("2244383255");
		Assert.Equal(15, Steamworks.Achievements.Count);
		FlowInput.Code("862244383");
		Assert.Empty(Steamworks.Achievements);
		FlowInput.Code("335383");
		Assert.Equal(0, PersistenceManager.GetNumLevelsFinished());
		Assert.Equal(MenuScreen.main, m.actualScreen);
	}
}

// Input as the player gives it (screen 1280x720).
public static class FlowInput
{
	/// <summary>
	/// Finds every Transform whose tag matches and returns their game objects.
	/// </summary>
	public static GameObject[] Tagged(string tag)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.tag == tag).Select(t => t.gameObject).ToArray();
	}

	// From the splash (which makes the loader object) to the started main menu.
	public static void Boot()
	{
		EngineHost.LoadLevelNow(0);
		EngineHost.Step(16);
	}

	/// <summary>
	/// Holds the key for one frame, releases it, then steps the given number of frames so the
	/// result can settle.
	/// </summary>
	public static void Key(KeyCode k, int after = 1)
	{
		EngineHost.SetKey(k, true);
		EngineHost.Step();
		EngineHost.SetKey(k, false);
		EngineHost.Step(after);
	}

	// A press at a screen point (y up), moved by step each frame, then released.
	public static void Drag(Vector2 from, Vector2 step, int moves, int hold = 0)
	{
		// The button goes down at the start point in one frame. Each following frame moves by step
		// until all moves are done, then holds for hold frames at the start point plus step times
		// moves. The release is followed by 2 frames.
		EngineHost.SetMouse(from);
		EngineHost.SetMouseButton(0, true);
		EngineHost.Step();
		for (int i = 1; i <= moves + hold; i++)
		{
			EngineHost.SetMouse(from + step * Mathf.Min(i, moves));
			EngineHost.Step();
		}
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step(2);
	}

	public static void Click(Vector2 screen)
	{
		// A click is a drag of one move with a zero step: press, one still frame, release.
		Drag(screen, Vector2.zero, 1);
	}

	public static void ClickGui(Rect r)
	{
		Click(new Vector2(r.center.x, Screen.height - r.center.y));
	}

	public static void ClickWorld(Vector3 pos)
	{
		Click(Camera.main.WorldToScreenPoint(pos));
	}

	// Enters the about screen and taps the digits in the 3x3 grid (1 top left, 9 bottom right).
	public static void Code(string digits)
	{
		Key(KeyCode.LeftArrow);
		foreach (char c in digits)
		{
			// Digit '1' gives d 0. For '5', d is 4, so column 1 and row 1; at 1280x720 that is x =
			// (1 + 0.5) * 1280 / 3 = 640 and y = 720 - 1.5 * 240 = 360, the centre.
			int d = c - '1';
			Click(new Vector2((d % 3 + 0.5f) * Screen.width / 3, Screen.height - (d / 3 + 0.5f) * Screen.height / 3));
		}
	}
}
