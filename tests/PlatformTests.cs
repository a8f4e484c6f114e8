/*
 * Checks platform-dependent behaviour: the Ouya demo and paid purchase flow, which controls the
 * menu and hero respond to, the MySettings key and feature rules per target, and debug components.
 * Platform switches the target and clears MySettings' private init flag, while Menu boots from the
 * splash to scene 2. Billing counts every purchase callback. RunPurchaseProcedure builds an object
 * whose scripted procedure starts a purchase when created, and the demo test runs it whenever
 * build 4 loads. Listeners, the paid flag and the console writer are restored in finally blocks.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlatformTests : GameTest
{
	/// <summary>
	/// Each callback adds one to asked, so the tests count purchase requests whatever their
	/// outcome.
	/// </summary>
	class Billing : OuyaSDK.IPurchaseListener
	{
		public int asked;
		public void OuyaPurchaseOnSuccess(OuyaSDK.Product p) { asked++; }
		public void OuyaPurchaseOnFailure(int code, string msg) { asked++; }
		public void OuyaPurchaseOnCancel() { asked++; }
	}

	static void Platform(TargetPlatform p)
	{
		MySettings.targetPlatform = p;
		// alreadyInited is static and private; clearing it through reflection lets MySettings
		// initialize again for the new target.
		typeof(MySettings).GetField("alreadyInited", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	static void Menu()
	{
		// Twelve frames from the splash reach the menu.
		Load(0, 12);
		Assert.Equal(2, Application.loadedLevel);
	}

	static void RunPurchaseProcedure()
	{
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject("Purchase");
			((Level3_Ouya_PurchaseFullGame)go.AddComponent(typeof(Level3_Ouya_PurchaseFullGame))).guiController = Find<GUIController>();
			// The procedure fires on create, and its single event runs the external event on the
			// purchase object, so the purchase starts as soon as the scene is built.
			ScriptedProcedure p = Scenes.Procedure("Procedure_Purchase", -50f, null, ScriptingEventType.executeExternalEvent);
			p.triggerEvent = ScriptingProcedureTriggerType.onCreate;
			p.events[0].singleTarget = go.transform;
		});
	}

	[Fact]
	public void J32_OuyaDemo_UnpaidAsksToBuyAndLevel3GoesBackToMenu()
	{
		Billing billing = new Billing();
		OuyaSDK.registerPurchaseListener(billing);
		// Builds the purchase procedure into build 4 each time that level loads.
		System.Action<int> atStart = i => { if (i == 4) RunPurchaseProcedure(); };
		EngineHost.LevelLoaded += atStart;
		try
		{
			Platform(TargetPlatform.Ouya);
			PersistenceManager.UnlockNextLevel(4);
			PersistenceManager.SetLastPlayedLevel_buildId(5);
			Menu();
			MainMenu menu = Find<MainMenu>();
			Assert.True(menu.ouya_purchase.active);
			// With the game unpaid, the buy button shows and a press asks billing once.
			FlowInput.Key(KeyCode.JoystickButton2, 2);
			Assert.Equal(1, billing.asked);
			FlowInput.Key(KeyCode.JoystickButton11, 2);
			FlowInput.Key(KeyCode.JoystickButton0, 60);
			// Trying to continue build 5 asks to buy again and stays on the menu.
			Assert.Equal(2, billing.asked);
			Assert.Equal(2, Application.loadedLevel);
			FlowInput.Key(KeyCode.JoystickButton8, 2);
			FlowInput.Key(KeyCode.JoystickButton0, 60);
			// Build 4 loads and its purchase procedure asks a third time; after 180 frames the
			// demo returns to the menu with the game still locked.
			Assert.Equal(4, Application.loadedLevel);
			Assert.Equal(3, billing.asked);
			EngineHost.Step(30);
			Assert.Equal(4, Application.loadedLevel);
			EngineHost.Step(150);
			Assert.Equal(2, Application.loadedLevel);
			Assert.False(OuyaIAP.FullGameUnlocked());
			Assert.Equal(0, PlayerPrefs.GetInt("ParticlesEnabled", 0));
			Assert.Empty(EngineHost.Errors);
		}
		finally { OuyaSDK.unregisterPurchaseListener(billing); }
	}

	[Fact]
	public void J32_OuyaPaid_PurchaseUnlocksAndReceiptsRestoreIt()
	{
		Platform(TargetPlatform.Ouya);
		OuyaSDK.TestOnly_Paid = true;
		try
		{
			PersistenceManager.UnlockNextLevel(4);
			PersistenceManager.SetLastPlayedLevel_buildId(5);
			PersistenceManager.SetLastStartedLevel_buildId(5);
			Menu();
			FlowInput.Key(KeyCode.JoystickButton2, 2);
			// Paid mode makes the purchase succeed; 50 frames let it finish and hide the buy
			// button.
			EngineHost.Step(50);
			Assert.True(OuyaIAP.FullGameUnlocked());
			Assert.False(Find<MainMenu>().ouya_purchase.active);
			PlayerPrefs.DeleteKey("ParticlesEnabled");
			// With the cached unlock and the particles pref cleared, booting the menu again must
			// restore both, and build 5 can then be continued.
			typeof(OuyaIAP).GetField("unlocked", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			Menu();
			Assert.True(OuyaIAP.FullGameUnlocked());
			Assert.Equal(1, PlayerPrefs.GetInt("ParticlesEnabled", 0));
			FlowInput.Key(KeyCode.JoystickButton11, 2);
			FlowInput.Key(KeyCode.JoystickButton0, 60);
			Assert.Equal(5, Application.loadedLevel);
		}
		finally { OuyaSDK.TestOnly_Paid = false; }
	}

	[Fact]
	public void J31_InputPerPlatform_MenuAndHeroFollowThePlatformsControls()
	{
		Menu();
		MainMenu menu = Find<MainMenu>();
		Transform target = menu.camTarget.player;
		Assert.True(menu.pc_exit.active && menu.facebookButton.active && menu.levelsButton.active);
		// A connected Xbox 360 pad hides the pointer buttons and shows the gamepad play button.
		EngineHost.JoystickNames = new[] { "Controller (Xbox 360)" };
		EngineHost.Step(2);
		Assert.False(menu.pc_exit.active || menu.facebookButton.active || menu.levelsButton.active);
		Assert.True(menu.amazonConsole_play.active);
		InControl.InputManager.ActiveDevice.Direction.Set(1f, 0f);
		EngineHost.Step(2);
		InControl.InputManager.ActiveDevice.Direction.Set(0f, 0f);
		// The pad's right direction moves the camera target to (73.5, 30); left arrow moves it to
		// (42, 24).
		Assert.Equal(new Vector3(73.5f, 30f, 0f), target.position);
		FlowInput.Key(KeyCode.LeftArrow, 2);
		Assert.Equal(new Vector3(42f, 24f, 0f), target.position);
		Platform(TargetPlatform.Ouya);
		Load(3);
		Transform hero = GameObject.Find("Hero").transform;
		// On Ouya, with the analog axis and myHorizontal both at -1 for 30 frames, the hero ends
		// up above y 2 and right of x 0.
		EngineHost.SetAxis("joystick 1 analog 1", -1f);
		EngineHost.SetAxis("myHorizontal", -1f);
		EngineHost.Step(30);
		Assert.True(hero.position.y > 2f && hero.position.x > 0f);
	}

	[Fact]
	public void J31_Rules_KeysAndFlagsPerPlatform()
	{
		// The same raw inputs stay pressed while each target is selected, so each block shows how
		// that platform reads them.
		EngineHost.SetKey(KeyCode.JoystickButton2, true);
		EngineHost.SetKey(KeyCode.Escape, true);
		EngineHost.SetAxis("joystick 1 analog 3", 0.3f);
		EngineHost.SetMouseButton(1, true);
		EngineHost.JoystickNames = new[] { "Pad" };
		Platform(TargetPlatform.Ouya);
		Assert.True(MySettings.KeyPressed_BUY() && MySettings.KeyPressed_BACK_game() && !MySettings.KeyPressed_BACK_menu());
		Assert.True(MySettings.BuildHasDemo() && MySettings.NavigationUsingKeys() && !MySettings.SocialIconsEnabled());
		Assert.False(MySettings.KeyPressed_DOWN() || MySettings.FlingUsingPointer() || MySettings.Gamepad360Connected());
		// On Ouya the 0.3 on analog 3 reads as a vertical direction of -0.3; on AppStore the same
		// input gives zero.
		Assert.Equal(new Vector2(0f, -0.3f), MySettings.GetNormalizedDirectionalInput());
		Platform(TargetPlatform.Gamestick);
		Assert.True(MySettings.KeyPressed_DOWN() && MySettings.KeyPressed_CALLBACK() && MySettings.KeyPressed_BACK_menu());
		Assert.False(MySettings.KeyPressed_BUY() || MySettings.BuildHasDemo() || MySettings.IsForPC());
		Platform(TargetPlatform.AppStore);
		Assert.False(MySettings.KeyPressed_BACK_menu() || MySettings.KeyPressed_CALLBACK() || MySettings.NavigationUsingKeys());
		Assert.True(MySettings.SocialIconsEnabled());
		Assert.Equal(Vector2.zero, MySettings.GetNormalizedDirectionalInput());
		Platform(TargetPlatform.PC_GOG);
		Assert.True(MySettings.IsForPC() && MySettings.FlingUsingPointer() && MySettings.KeyPressed_BACK_menu());
		Assert.False(MySettings.SocialIconsEnabled() || MySettings.KeyPressed_CALLBACK());
		// On PC_GOG the InControl right stick and Action3 count as down and callback.
		InControl.InputManager.ActiveDevice.RightStick.Set(0f, -1f);
		InControl.InputManager.ActiveDevice.Action3.SetPressed(true);
		Assert.True(MySettings.KeyPressed_DOWN() && MySettings.KeyPressed_CALLBACK());
		Assert.Equal(new Vector2(0f, -1f), MySettings.GetNormalizedDirectionalInput());
	}

	[Fact]
	public void J33_DebugTools_KeyTestLogMovementAndGrassGizmos()
	{
		StringWriter log = new StringWriter();
		TextWriter console = System.Console.Out;
		GameObject mover = null;
		GrassGeneratorSettings grass = null;
		// Console output is captured to read the debug logs; the writer is restored in finally,
		// before the asserts.
		System.Console.SetOut(log);
		try
		{
			EngineHost.Build(() =>
			{
				new GameObject("KeyTest").AddComponent(typeof(KeyTest));
				new GameObject("Zzz").AddComponent(typeof(Zzz_Test));
				mover = new GameObject("Mover");
				mover.AddComponent(typeof(CharacterController));
				mover.AddComponent(typeof(Movement));
				grass = (GrassGeneratorSettings)new GameObject("Grass").AddComponent(typeof(GrassGeneratorSettings));
			});
			EngineHost.JoystickNames = new[] { "Pad" };
			EngineHost.SetAxis("Horizontal", 1f);
			EngineHost.SetAxis("myHorizontal", 0.5f);
			EngineHost.SetKey(KeyCode.F, true);
			// Ten frames with the axes and F held give KeyTest and Zzz_Test input to log and show.
			EngineHost.Step(10);
		}
		finally { System.Console.SetOut(console); }
		Assert.Contains("D: 01000000000000000000000001", log.ToString());
		Assert.Contains("JEJ: 11111111111111111111111111", log.ToString());
		List<string> labels = EngineHost.GuiLabels.ConvertAll(l => l.Text);
		Assert.Contains("Last key registered: F", labels);
		Assert.Contains("Last event type: KeyDown", labels);
		Assert.Contains("Something pressed", labels);
		Assert.Contains("analog - Horizontal: 0.5", labels);
		Assert.Contains("joystick 1 name: Pad", labels);
		// The mover ends near x 2 and stays at z 0.
		Assert.Equal(2f, mover.transform.position.x, 1);
		Assert.Equal(0f, mover.transform.position.z, 2);
		// Nothing is drawn unselected. When selected with local generation on, the grass settings
		// draw four circles with the listed radii, rounded to two decimals, the last one red.
		EngineHost.DrawGizmos(false);
		Assert.Empty(EngineHost.Gizmos);
		grass.localGenerating = true;
		grass.GrassGeneratorsActualGS = grass;
		EngineHost.DrawGizmos(true);
		Assert.Equal(new[] { 15f, 14.25f, 15.75f, 15f }, EngineHost.Gizmos.ConvertAll(g => Mathf.Round(g.Radius * 100f) / 100f));
		Assert.Equal(Color.red, EngineHost.Gizmos[3].Color);
		// A disabled prefab entry weighs 0 whatever its prefabWeight.
		Assert.Equal(0, new C_PrefabInGrassGenerator { prefabWeight = 4, enabled = false }.GetPrefabWeight());
		Assert.Equal(4, new C_PrefabInGrassGenerator { prefabWeight = 4 }.GetPrefabWeight());
	}
}
