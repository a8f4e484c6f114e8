/// <summary>
/// Maps the single static targetPlatform to feature switches and to polled input queries for menus
/// and gameplay. The feature queries call Init, which on first use turns the enum into one boolean
/// flag per platform and never recomputes it. The KeyPressed_ methods, FlingUsingPointer and
/// GetNormalizedDirectionalInput instead switch on targetPlatform on every call. Input is read
/// mostly as held state from UnityEngine.Input or the InControl active device, so a caller polling
/// each frame sees true for as long as a binding is held. Cases that only break give false or a
/// zero vector.
/// </summary>
public class MySettings
{
	/// <summary>
	/// One flag per platform, written only by Init. After Init at most one is true, the one
	/// matching targetPlatform, and none if targetPlatform matches no case of the switch there.
	/// </summary>
	private static bool APPSTORE;
	private static bool GOOGLEPLAY;
	private static bool MOBIROO;
	private static bool STOPINDIE;
	private static bool OUYA;
	private static bool GAMESTICK;
	private static bool PC_STEAM;
	private static bool PC_GOG;
	private static bool AMAZON;
	private static bool IKOID;
	private static bool AMAZON_CONSOLE;
	/// <summary>
	/// Lets Init run its body only once. After it is set, changing targetPlatform no longer alters
	/// the flags or the answers of SocialIconsEnabled, NavigationUsingKeys, BuildHasDemo and
	/// IsForPC.
	/// </summary>
	private static bool alreadyInited;

	/// <summary>
	/// Public and writable, so it must be set before the first feature query to reach the cached
	/// flags; the input methods read it live on every call.
	/// </summary>
	public static TargetPlatform targetPlatform = TargetPlatform.PC_Steam;

	private static void Init()
	{
		if (alreadyInited)
		{
			return;
		}
		// Every flag is cleared first, so only the switch below decides which one ends up true.
		APPSTORE = false;
		GOOGLEPLAY = false;
		MOBIROO = false;
		STOPINDIE = false;
		OUYA = false;
		GAMESTICK = false;
		PC_STEAM = false;
		PC_GOG = false;
		AMAZON = false;
		IKOID = false;
		AMAZON_CONSOLE = false;
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				APPSTORE = true;
				break;
			case TargetPlatform.GooglePlay:
				GOOGLEPLAY = true;
				break;
			case TargetPlatform.Mobiroo:
				MOBIROO = true;
				break;
			case TargetPlatform.StoPIndie:
				STOPINDIE = true;
				break;
			case TargetPlatform.Ouya:
				OUYA = true;
				break;
			case TargetPlatform.Gamestick:
				GAMESTICK = true;
				break;
			case TargetPlatform.PC_Steam:
				PC_STEAM = true;
				break;
			case TargetPlatform.PC_GOG:
				PC_GOG = true;
				break;
			case TargetPlatform.Amazon:
				AMAZON = true;
				break;
			case TargetPlatform.Ikoid:
				IKOID = true;
				break;
			case TargetPlatform.AmazonConsole:
				AMAZON_CONSOLE = true;
				break;
		}
		alreadyInited = true;
	}

	public static bool SocialIconsEnabled()
	{
		Init();
		// Icons are hidden on the three joystick platforms, and on PC while any joystick is
		// reported. Example: PC_Steam with one joystick name gives IsForPC true and
		// GamepadConnected true, so it returns false; with an empty name array it returns true.
		return !(OUYA || GAMESTICK || AMAZON_CONSOLE || (IsForPC() && GamepadConnected()));
	}

	public static bool NavigationUsingKeys()
	{
		Init();
		// The six store platforms AppStore, GooglePlay, Mobiroo, StoPIndie, Amazon and Ikoid get
		// false.
		return OUYA || GAMESTICK || AMAZON_CONSOLE || IsForPC();
	}

	public static bool BuildHasDemo()
	{
		Init();
		// Only the Ouya build reports a demo.
		return OUYA;
	}

	public static bool IsForPC()
	{
		Init();
		// True for either PC store, Steam or GOG.
		return PC_STEAM || PC_GOG;
	}

	public static bool GamepadConnected()
	{
		// Does not call Init and ignores targetPlatform. Any entry in Unity's joystick name array
		// counts as connected.
		return UnityEngine.Input.GetJoystickNames().Length > 0;
	}

	public static bool Gamepad360Connected()
	{
		// Case-sensitive substring match on each reported name. The first name containing "360"
		// returns true, and an empty array gives false.
		foreach (string s in UnityEngine.Input.GetJoystickNames())
		{
			if (s.Contains("360")) { return true; }
		}
		return false;
	}

	public static bool KeyPressed_UP()
	{
		// Switches on targetPlatform directly, not on the cached flags. The store platforms fall
		// out of the switch with false.
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				// Button 8, or the left or right stick's vertical raw axis below -0.5. Negative is
				// up on these axes, which is why GetNormalizedDirectionalInput negates the same
				// axes.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton8) || UnityEngine.Input.GetAxis("joystick 1 analog 1") < -0.5f || (UnityEngine.Input.GetAxis("joystick 1 analog 3") < -0.5f));
			case TargetPlatform.Gamestick:
				// Axis 3 uses a looser threshold, 0.25, than the 0.5 on axes 5 and 1.
				// AmazonConsole below runs the same three tests.
				return (UnityEngine.Input.GetAxis("joystick 1 analog 5") < -0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 1") < -0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 3") < -0.25f);
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				// Arrow and keypad keys come first, then InControl's Direction.Y above 0.5. The
				// right stick counts only when Direction.Y is exactly zero. Example: Direction.Y
				// 0.3 with RightStick.Y 0.9 gives false, while Direction.Y 0 with RightStick.Y 0.9
				// gives true.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.UpArrow) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Keypad8) || InControl.InputManager.ActiveDevice.Direction.Y > 0.5f ||
					(InControl.InputManager.ActiveDevice.Direction.Y == 0f && InControl.InputManager.ActiveDevice.RightStick.Y > 0.5f));
			case TargetPlatform.AmazonConsole:
				return (UnityEngine.Input.GetAxis("joystick 1 analog 5") < -0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 1") < -0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 3") < -0.25f);
		}
		return false;
	}

	public static TargetPlatform GetTargetPlatform()
	{
		return targetPlatform;
	}

	public static bool KeyPressed_DOWN()
	{
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				// Mirror of KeyPressed_UP, with button 9 and the comparisons flipped to positive.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton9) || UnityEngine.Input.GetAxis("joystick 1 analog 1") > 0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 3") > 0.5f);
			case TargetPlatform.Gamestick:
				return (UnityEngine.Input.GetAxis("joystick 1 analog 5") > 0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 1") > 0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 3") > 0.25f);
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				// Keypad2 also satisfies KeyPressed_CALLBACK on PC, so one key press answers both
				// queries.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.DownArrow) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Keypad2) || InControl.InputManager.ActiveDevice.Direction.Y < -0.5f ||
					(InControl.InputManager.ActiveDevice.Direction.Y == 0 && InControl.InputManager.ActiveDevice.RightStick.Y < -0.5f));
			case TargetPlatform.AmazonConsole:
				return (UnityEngine.Input.GetAxis("joystick 1 analog 5") > 0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 1") > 0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 3") > 0.25f);
		}
		return false;
	}

	public static bool KeyPressed_RIGHT()
	{
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				// Horizontal axes 0 and 2 take the place of the vertical axes 1 and 3. Positive is
				// right, with no sign flip.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton11) || UnityEngine.Input.GetAxis("joystick 1 analog 0") > 0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 2") > 0.5f);
			case TargetPlatform.Gamestick:
				// Axis 4 takes the place that UP and DOWN give to axis 5, again with the looser
				// 0.25 test on axis 2.
				return (UnityEngine.Input.GetAxis("joystick 1 analog 4") > 0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 0") > 0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 2") > 0.25f);
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				// Same rule as in UP: the right stick counts only when the primary Direction.X is
				// exactly zero.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightArrow) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Keypad6) || InControl.InputManager.ActiveDevice.Direction.X > 0.5f ||
					(InControl.InputManager.ActiveDevice.Direction.X == 0f && InControl.InputManager.ActiveDevice.RightStick.X > 0.5f));
			case TargetPlatform.AmazonConsole:
				return (UnityEngine.Input.GetAxis("joystick 1 analog 4") > 0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 0") > 0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 2") > 0.25f);
		}
		return false;
	}

	public static bool KeyPressed_LEFT()
	{
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				// Mirror of KeyPressed_RIGHT, with button 10 and negative thresholds.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton10) || UnityEngine.Input.GetAxis("joystick 1 analog 0") < -0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 2") < -0.5f);
			case TargetPlatform.Gamestick:
				return (UnityEngine.Input.GetAxis("joystick 1 analog 4") < -0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 0") < -0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 2") < -0.25f);
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftArrow) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Keypad4) || InControl.InputManager.ActiveDevice.Direction.X < -0.5f ||
					(InControl.InputManager.ActiveDevice.Direction.X == 0f && InControl.InputManager.ActiveDevice.RightStick.X < -0.5f));
			case TargetPlatform.AmazonConsole:
				return (UnityEngine.Input.GetAxis("joystick 1 analog 4") < -0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 0") < -0.5f || UnityEngine.Input.GetAxis("joystick 1 analog 2") < -0.25f);
		}
		return false;
	}

	public static bool KeyPressed_BACK_menu()
	{
		// Unlike the directional queries, every store platform except AppStore answers here, with
		// Escape alone.
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				return UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape);
			case TargetPlatform.Mobiroo:
				return UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape);
			case TargetPlatform.StoPIndie:
				return UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape);
			case TargetPlatform.Amazon:
				return UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape);
			case TargetPlatform.Ikoid:
				return UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape);
			case TargetPlatform.Ouya:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Menu) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton3));
			case TargetPlatform.Gamestick:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton10) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton1));
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				// Action2 is tested as held, but MenuWasPressed is true only on the frame the menu
				// control went down. Action2 also drives KeyPressed_PAYBACK on PC.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape) || InControl.InputManager.ActiveDevice.Action2.IsPressed || InControl.InputManager.ActiveDevice.MenuWasPressed);
			case TargetPlatform.AmazonConsole:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton1));
		}
		return false;
	}

	public static bool KeyPressed_BACK_game()
	{
		// In-game back differs from the menu version. Store platforms also accept the Menu key,
		// Ouya uses button 2 instead of 3, Gamestick uses button 3 instead of 1, and PC swaps
		// Action2 for P and Action4.
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Menu) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape));
			case TargetPlatform.Mobiroo:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Menu) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape));
			case TargetPlatform.StoPIndie:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Menu) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape));
			case TargetPlatform.Amazon:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Menu) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape));
			case TargetPlatform.Ikoid:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Menu) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape));
			case TargetPlatform.Ouya:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Menu) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton2));
			case TargetPlatform.Gamestick:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton10) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton3));
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.P) || InControl.InputManager.ActiveDevice.Action4.IsPressed || InControl.InputManager.ActiveDevice.MenuWasPressed);
			case TargetPlatform.AmazonConsole:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Menu) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton3));
		}
		return false;
	}

	public static bool KeyPressed_OK()
	{
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				// On Ouya, button 0 also reports KeyPressed_KNOCKBACK.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton0) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton6) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton7));
			case TargetPlatform.Gamestick:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton0) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton8) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton9));
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				// Space and Action1 also satisfy KeyPressed_KNOCKBACK on PC. Clicking either stick
				// counts as confirm too.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Return) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.KeypadEnter) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Space) || InControl.InputManager.ActiveDevice.Action1.IsPressed || InControl.InputManager.ActiveDevice.LeftStickButton.IsPressed || InControl.InputManager.ActiveDevice.RightStickButton.IsPressed);
			case TargetPlatform.AmazonConsole:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton0) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton8) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton9));
		}
		return false;
	}

	public static bool KeyPressed_BUY()
	{
		// Only Ouya has a binding, button 2, which on Ouya also reports KeyPressed_BACK_game.
		// Every other case falls through to false.
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				return UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton2);
			case TargetPlatform.Gamestick:
				break;
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				break;
			case TargetPlatform.AmazonConsole:
				break;
		}
		return false;
	}

	public static bool KeyPressed_KNOCKBACK()
	{
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton0));
			case TargetPlatform.Gamestick:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton0));
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				// A, the 1 key, keypad 1, Space or Action1.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.A) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Alpha1) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Keypad1) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.Space) || InControl.InputManager.ActiveDevice.Action1.IsPressed );
			case TargetPlatform.AmazonConsole:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton0));
		}
		return false;
	}

	public static bool KeyPressed_CALLBACK()
	{
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton1));
			case TargetPlatform.Gamestick:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton2));
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				// PC accepts S, 2 on the number row or the keypad, either Control or Command key,
				// or Action3.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.S) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.Alpha2) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.Keypad2) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.LeftControl) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.RightControl) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.LeftCommand) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.RightCommand) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.LeftCommand) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.RightCommand) || InControl.InputManager.ActiveDevice.Action3.IsPressed );
			case TargetPlatform.AmazonConsole:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton2));
		}
		return false;
	}

	public static bool KeyPressed_PAYBACK()
	{
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				// Gamestick and AmazonConsole use button 1 here, which they also accept for
				// KeyPressed_BACK_menu.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton3));
			case TargetPlatform.Gamestick:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton1));
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.D) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.Alpha3) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.Keypad3) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.LeftAlt) || UnityEngine.Input.GetKey (UnityEngine.KeyCode.RightAlt) || InControl.InputManager.ActiveDevice.Action2.IsPressed);
			case TargetPlatform.AmazonConsole:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton1));
		}
		return false;
	}

	public static bool KeyPressed_FLING()
	{
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				// Any one of four buttons held on Ouya; Gamestick and AmazonConsole use only
				// buttons 4 and 5.
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton4) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton5) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton12) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton13));
			case TargetPlatform.Gamestick:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton4) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton5));
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				// Any of InControl's two triggers or two bumpers held.
				return (InControl.InputManager.ActiveDevice.LeftTrigger.IsPressed ||
					InControl.InputManager.ActiveDevice.RightTrigger.IsPressed ||
					InControl.InputManager.ActiveDevice.LeftBumper.IsPressed ||
					InControl.InputManager.ActiveDevice.RightBumper.IsPressed);
			case TargetPlatform.AmazonConsole:
				return (UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton4) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.JoystickButton5));
		}
		return false;
	}

	public static bool FlingUsingPointer()
	{
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				break;
			case TargetPlatform.Gamestick:
				break;
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				// Mouse button 1 is the secondary button; F and W are keyboard alternatives. All
				// other platforms return false.
				return (UnityEngine.Input.GetMouseButton(1) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.F) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.W));
			case TargetPlatform.AmazonConsole:
				break;
		}
		return false;
	}

	public static UnityEngine.Vector2 GetNormalizedDirectionalInput()
	{
		// Stays zero for every platform whose case only breaks, and for the stick branches when
		// both sticks sit inside the 0.1 dead zone.
		UnityEngine.Vector2 ret = UnityEngine.Vector2.zero;
		switch (targetPlatform)
		{
			case TargetPlatform.AppStore:
				break;
			case TargetPlatform.GooglePlay:
				break;
			case TargetPlatform.Mobiroo:
				break;
			case TargetPlatform.StoPIndie:
				break;
			case TargetPlatform.Amazon:
				break;
			case TargetPlatform.Ikoid:
				break;
			case TargetPlatform.Ouya:
				// Y is negated so that up is positive, the opposite of the raw sign tested in
				// KeyPressed_UP. These locals are scoped to the whole switch block, which is why
				// the Gamestick and AmazonConsole cases assign them without declaring them.
				float left_x = UnityEngine.Input.GetAxis("joystick 1 analog 0");
				float left_y = -UnityEngine.Input.GetAxis("joystick 1 analog 1");
				float right_x = UnityEngine.Input.GetAxis("joystick 1 analog 2");
				float right_y = -UnityEngine.Input.GetAxis("joystick 1 analog 3");
				// Dead zone: a component counts only when its magnitude is past 0.1.
				if (UnityEngine.Mathf.Abs(left_x) > 0.1f || UnityEngine.Mathf.Abs(left_y) > 0.1f || UnityEngine.Mathf.Abs(right_x) > 0.1f || UnityEngine.Mathf.Abs(right_y) > 0.1f)
				{
					// The left stick wins if either of its components clears the dead zone, and
					// both its components are then copied. Example: left (0.05, -0.3) with right
					// (0.9, 0) gives (0.05, -0.3); left (0.05, 0.02) with right (0.9, 0) gives
					// (0.9, 0).
					if (UnityEngine.Mathf.Abs(left_x) > 0.1f || UnityEngine.Mathf.Abs(left_y) > 0.1f)
					{
						ret.x = left_x;
						ret.y = left_y;
					}
					else
					{
						ret.x = right_x;
						ret.y = right_y;
					}
				}
				break;
			case TargetPlatform.Gamestick:
				// Same reading, dead zone and stick priority as the Ouya case.
				left_x = UnityEngine.Input.GetAxis("joystick 1 analog 0");
				left_y = -UnityEngine.Input.GetAxis("joystick 1 analog 1");
				right_x = UnityEngine.Input.GetAxis("joystick 1 analog 2");
				right_y = -UnityEngine.Input.GetAxis("joystick 1 analog 3");
				if (UnityEngine.Mathf.Abs(left_x) > 0.1f || UnityEngine.Mathf.Abs(left_y) > 0.1f || UnityEngine.Mathf.Abs(right_x) > 0.1f || UnityEngine.Mathf.Abs(right_y) > 0.1f)
				{
					if (UnityEngine.Mathf.Abs(left_x) > 0.1f || UnityEngine.Mathf.Abs(left_y) > 0.1f)
					{
						ret.x = left_x;
						ret.y = left_y;
					}
					else
					{
						ret.x = right_x;
						ret.y = right_y;
					}
				}
				break;
			case TargetPlatform.PC_Steam:
			case TargetPlatform.PC_GOG:
				// Reads the custom axes "myHorizontal" and "myVertical", which must be defined in
				// the project's input settings, because Unity throws on an unknown axis name.
				// GetAxisRaw applies no smoothing.
				ret.x = UnityEngine.Input.GetAxisRaw("myHorizontal");
				ret.y = UnityEngine.Input.GetAxisRaw("myVertical");
				// Falls back to InControl's Direction only when both raw axes are exactly zero, so
				// any raw input takes priority. Example: raw (0, 0) with Direction (0.7, 0) gives
				// (0.7, 0); raw (1, 0) keeps (1, 0).
				if (ret == UnityEngine.Vector2.zero)
				{
					ret = InControl.InputManager.ActiveDevice.Direction;
				}
				// The right stick is the last resort, used only when Direction is also exactly
				// zero. This matches the right-stick rule in the directional KeyPressed_ queries.
				if (ret == UnityEngine.Vector2.zero)
				{
					ret = InControl.InputManager.ActiveDevice.RightStick.Vector;
				}
				break;
			case TargetPlatform.AmazonConsole:
				// Same as the Ouya and Gamestick cases.
				left_x = UnityEngine.Input.GetAxis("joystick 1 analog 0");
				left_y = -UnityEngine.Input.GetAxis("joystick 1 analog 1");
				right_x = UnityEngine.Input.GetAxis("joystick 1 analog 2");
				right_y = -UnityEngine.Input.GetAxis("joystick 1 analog 3");
				if (UnityEngine.Mathf.Abs(left_x) > 0.1f || UnityEngine.Mathf.Abs(left_y) > 0.1f || UnityEngine.Mathf.Abs(right_x) > 0.1f || UnityEngine.Mathf.Abs(right_y) > 0.1f)
				{
					if (UnityEngine.Mathf.Abs(left_x) > 0.1f || UnityEngine.Mathf.Abs(left_y) > 0.1f)
					{
						ret.x = left_x;
						ret.y = left_y;
					}
					else
					{
						ret.x = right_x;
						ret.y = right_y;
					}
				}
				break;
		}
		return ret;
	}
}
