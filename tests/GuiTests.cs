/*
 * Drives the pause menu, the volume slider and screen overlays with simulated keys, touches and
 * mouse input, then checks Time.timeScale, AudioListener.volume, saved values and the GUI calls
 * EngineHost recorded. Each test starts from Gui(), which boots input, loads scene 1 with level 3
 * set and runs 28 frames before returning the GUIController. Recorded rects count y down from the
 * top while mouse positions count it up from the bottom, so the helpers flip y against
 * Screen.height.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GuiTests : GameTest
{
	static GUIController Gui()
	{
		FlowInput.Boot();
		WhatToLoad.levelId = 3;
		Load(1, 3);
		EngineHost.Step(25);
		return Find<GUIController>();
	}

	/// <summary>
	/// Counts every draw of the texture by reference; 0 means it was not drawn in what GuiDraws
	/// holds.
	/// </summary>
	static int Draws(Texture t)
	{
		return EngineHost.GuiDraws.Count(d => d.Texture == t);
	}

	static Rect Drawn(Texture t)
	{
		return EngineHost.GuiDraws.Find(d => d.Texture == t).Rect;
	}

	static void Hover(Rect r)
	{
		// Flips y into mouse space: a button centred at GUI y 100 on the 720-high screen puts the
		// mouse at 620. Two frames then pass before the caller checks the result.
		EngineHost.SetMouse(new Vector3(r.center.x, Screen.height - r.center.y, 0f));
		EngineHost.Step(2);
	}

	[Fact]
	public void J9_PauseMenu_OpenCloseNavigateDebounceAndBlock()
	{
		GUIController gui = Gui();
		AudioSource ambient = (AudioSource)GameObject.Find("Ambient").GetComponent(typeof(AudioSource));
		// With a save just requested, the first Escape, held 60 frames, is expected to leave the
		// game running and the menu closed.
		GlobalUpdater.RequestSave();
		FlowInput.Key(KeyCode.Escape, 60);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(EngineHost.GuiButtons, b => b.Image == gui.rewindMenuButtonTexture);
		// Set before the menu opens, so the rewind button appears and Return on it at the end
		// loads level 4.
		PlayerPrefs.SetInt("LastStartedLevel", 4);
		FlowInput.Key(KeyCode.Escape, 10);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(ambient.isPlaying);
		Assert.Contains(EngineHost.GuiButtons, b => b.Image == gui.rewindMenuButtonTexture);
		// A further Escape while the menu is open is expected to keep the game paused.
		FlowInput.Key(KeyCode.Escape, 50);
		Assert.Equal(0f, Time.timeScale);
		// A touch at the screen centre, released after one frame, is expected to close the menu
		// and resume the ambient sound within 55 frames.
		EngineHost.SetTouches(new Touch(0, new Vector2(640f, 360f), TouchPhase.Began));
		EngineHost.Step();
		EngineHost.SetTouches();
		EngineHost.Step(55);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(ambient.isPlaying);
		// A click at (40, 680) reopens the menu; 60 frames later the game is paused with the pause
		// entry drawn twice.
		FlowInput.Click(new Vector2(40f, 680f));
		EngineHost.Step(60);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(2, Draws(gui.pauseMenuButtonTexture));
		// Selection follows arrow keys and hover: Up reaches exit, hovering restart moves the
		// highlight there and clears exit, and the next Up lands on rewind.
		FlowInput.Key(KeyCode.UpArrow);
		Assert.Equal(2, Draws(gui.exitMenuButtonTexture));
		Hover(EngineHost.GuiButtons.Find(b => b.Image == gui.restartMenuButtonTexture).Rect);
		Assert.Equal(2, Draws(gui.restartMenuButtonTexture));
		Assert.Equal(0, Draws(gui.exitMenuButtonTexture));
		FlowInput.Key(KeyCode.UpArrow);
		Assert.Equal(2, Draws(gui.rewindMenuButtonTexture));
		// Return on rewind loads level 4, the LastStartedLevel value, and unpauses.
		FlowInput.Key(KeyCode.Return, 60);
		Assert.Equal(4, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void J10_Volume_SliderAndKeysAppliedSavedAndReadBack()
	{
		// Saved on a 0–100 scale before loading, so the listener is expected at 25/100 = 0.25
		// after start-up.
		PersistenceManager.SaveVolume(25f);
		GUIController gui = Gui();
		Assert.Equal(0.25f, AudioListener.volume, 3);
		FlowInput.Key(KeyCode.Escape, 60);
		Rect r = Drawn(gui.volumeSliderBckgTexture);
		float y = Screen.height - r.center.y;
		// Pressing at the middle of the slider background sets volume 50 and the listener 0.5.
		EngineHost.SetMouse(new Vector3(r.x + 0.5f * r.width, y, 0f));
		EngineHost.SetMouseButton(0, true);
		EngineHost.Step();
		Assert.Equal(50f, GUIController.volume, 1);
		Assert.Equal(0.5f, AudioListener.volume, 2);
		// While the button stays down, dragging far right of the slider and at another height
		// still clamps at full volume 1.
		EngineHost.SetMouse(new Vector3(r.xMax + 100f, 400f, 0f));
		EngineHost.Step();
		Assert.Equal(1f, AudioListener.volume);
		// Moving to 27.5% of the width and releasing is expected to leave volume 20 with the game
		// still paused.
		EngineHost.SetMouse(new Vector3(r.x + 0.275f * r.width, y, 0f));
		EngineHost.Step();
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step();
		Assert.Equal(20f, GUIController.volume, 1);
		Assert.Equal(0f, Time.timeScale);
		// Right held 20 frames lifts the volume from 20 into the 40–80 band, and the listener
		// follows at volume/100.
		EngineHost.SetKey(KeyCode.RightArrow, true);
		EngineHost.Step(20);
		EngineHost.SetKey(KeyCode.RightArrow, false);
		EngineHost.Step();
		Assert.InRange(GUIController.volume, 40f, 80f);
		Assert.Equal(GUIController.volume / 100f, AudioListener.volume, 3);
		// Left held 60 frames is expected to reach and stop at 0.
		EngineHost.SetKey(KeyCode.LeftArrow, true);
		EngineHost.Step(60);
		EngineHost.SetKey(KeyCode.LeftArrow, false);
		Assert.Equal(0f, AudioListener.volume);
		EngineHost.SetKey(KeyCode.RightArrow, true);
		EngineHost.Step(10);
		EngineHost.SetKey(KeyCode.RightArrow, false);
		float v = GUIController.volume;
		Assert.True(v > 0f);
		// Closing the menu unpauses and saves the last volume v.
		FlowInput.Key(KeyCode.Escape, 5);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(v, PersistenceManager.GetSavedVolume());
		// Overwritten before the reload, so the read-back after it must come from the saved value.
		GUIController.volume = 100f;
		Find<GUIController>().ReloadLevel(true);
		EngineHost.Step(3);
		Assert.Equal(v, GUIController.volume);
		gui = Find<GUIController>();
		// With pausing turned off, opening the menu and clicking the slider leave timeScale at 1.
		gui.pauseGameWhileMenuOpened = false;
		EngineHost.Step(50);
		FlowInput.Key(KeyCode.Escape, 60);
		r = Drawn(gui.volumeSliderBckgTexture);
		EngineHost.SetMouse(new Vector3(r.center.x, Screen.height - r.center.y, 0f));
		EngineHost.SetMouseButton(0, true);
		EngineHost.Step();
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step();
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void J11_Overlays_StripesCutsceneIconSavingTutorialAndFps()
	{
		GUIController gui = Gui();
		// While the player has control, no full-width bar shorter than the screen is drawn at the
		// top.
		Assert.DoesNotContain(EngineHost.GuiDraws, d => d.Rect.y == 0f && d.Rect.width == 1280f && d.Rect.height < 720f);
		GlobalUpdater.instance.playerControlsEnabled = false;
		// 120 frames after controls are disabled, a top bar 80 to 90 high and a bottom bar
		// reaching from y 640 or above to the bottom edge are expected.
		EngineHost.Step(120);
		Assert.Contains(EngineHost.GuiDraws, d => d.Rect.y == 0f && d.Rect.width == 1280f && d.Rect.height > 80f && d.Rect.height <= 90f);
		Assert.Contains(EngineHost.GuiDraws, d => d.Rect.y <= 640f && d.Rect.yMax >= 720f && d.Rect.width == 1280f);
		Assert.Equal(0, Draws(gui.cutsceneIco));
		// A touch during the cutscene shows the 128-pixel icon centred: (1280 − 128)/2 = 576 and
		// (720 − 128)/2 = 296.
		EngineHost.SetTouches(new Touch(0, new Vector2(640f, 360f), TouchPhase.Began));
		EngineHost.Step();
		EngineHost.SetTouches();
		EngineHost.Step();
		Assert.Equal(new Rect(576f, 296f, 128f, 128f), Drawn(gui.cutsceneIco));
		GlobalUpdater.instance.playerControlsEnabled = true;
		// Giving control back removes both bars and the icon within 200 frames.
		EngineHost.Step(200);
		Assert.DoesNotContain(EngineHost.GuiDraws, d => d.Rect.y == 0f && d.Rect.width == 1280f && d.Rect.height < 720f);
		Assert.Equal(0, Draws(gui.cutsceneIco));

		// The saving icon appears the frame after a save request and is gone 20 frames later.
		GlobalUpdater.RequestSave();
		EngineHost.Step();
		Assert.Equal(1, Draws(gui.loadingIco));
		EngineHost.Step(20);
		Assert.Equal(0, Draws(gui.loadingIco));

		Texture a = Scenes.Tex("tutorialA", 200, 100), b = Scenes.Tex("tutorialB", 400, 400);
		// The tutorial texture sits bottom-right at its own size, 1280 − 200 = 1080 and 720 − 100
		// = 620, with alpha 0.2 after 50 frames.
		GUIController.ShowTutorialTexture(a, 1f);
		EngineHost.Step(50);
		Assert.Equal(new Rect(1080f, 620f, 200f, 100f), Drawn(a));
		Assert.Equal(0.2f, EngineHost.GuiDraws.Find(d => d.Texture == a).Color.a, 1);
		// A second texture draws the 400×400 one at 72×72 in the same corner (1280 − 72 = 1208,
		// 720 − 72 = 648); the first shows alpha 0.9 a frame later and is gone after 250.
		GUIController.ShowTutorialTexture(b, 0.1f);
		EngineHost.Step();
		Assert.Equal(0.9f, EngineHost.GuiDraws.Find(d => d.Texture == a).Color.a, 1);
		Assert.Equal(new Rect(1208f, 648f, 72f, 72f), Drawn(b));
		EngineHost.Step(250);
		Assert.Equal(0, Draws(a));
		Assert.Equal(1f, EngineHost.GuiDraws.Find(d => d.Texture == b).Color.a);
		// Hiding is expected to remove the current texture within 260 frames.
		GUIController.HideTutorialTexture();
		EngineHost.Step(260);
		Assert.Equal(0, Draws(b));

		// The overlay is expected to print the 1280×720 set by GameTest's ScreenSize call and, at
		// y 50, a number within 0.1 of 50.
		MainMenu.showFpsEnabled = true;
		EngineHost.Step(60);
		Assert.Contains(EngineHost.GuiLabels, l => l.Text == "W: 1280; H: 720");
		Assert.Contains(EngineHost.GuiLabels, l => l.Rect.y == 50f && System.Math.Abs(float.Parse(l.Text, System.Globalization.CultureInfo.InvariantCulture) - 50f) < 0.1f);
	}
}
