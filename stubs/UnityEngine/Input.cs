// Stand-in for the engine's input (UnityEngine.Input, KeyCode, Touch, TouchPhase):
// answers from the state the host sets through EngineHost (SetKey, SetAxis, SetMouse, ...).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// This is only a subset of Unity's key codes, numbered in order from 0, so their integer
	/// values differ from Unity's (there Return is 13).
	/// </summary>
	public enum KeyCode
	{
		None, Return, Escape, Space, Alpha1, Alpha2, Alpha3, A, D, F, P, S, W,
		Keypad1, Keypad2, Keypad3, Keypad4, Keypad6, Keypad8, KeypadEnter,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand, Menu,
		Mouse0, Mouse1, Mouse2,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId; this.position = position; this.phase = phase;
			deltaPosition = Vector2.zero; deltaTime = 0.02f; tapCount = 1;
		}
	}

	public static class Input
	{
		// Host-set state; "prev" is the state at the end of the previous frame.
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
		internal static bool[] buttons = new bool[3], prevButtons = new bool[3];
		internal static Vector3 mouse, prevMouse;
		internal static List<Touch> touchList = new List<Touch>();
		internal static string[] joysticks = new string[0];

		internal static void Reset()
		{
			keys.Clear(); prevKeys.Clear(); axes.Clear(); touchList.Clear();
			buttons = new bool[3]; prevButtons = new bool[3];
			mouse = prevMouse = Vector3.zero; joysticks = new string[0];
		}

		// End of frame: remember this frame's state; touches move on (Began -> Stationary, Ended dropped).
		internal static void EndFrame()
		{
			prevKeys = new HashSet<KeyCode>(keys);
			prevButtons = (bool[])buttons.Clone();
			prevMouse = mouse;
			var next = new List<Touch>();
			foreach (var t in touchList)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
				var n = t; n.phase = TouchPhase.Stationary; n.deltaPosition = Vector2.zero;
				next.Add(n);
			}
			touchList = next;
		}

		static bool Held(KeyCode k, HashSet<KeyCode> set, bool[] mb)
		{
			if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2) return mb[k - KeyCode.Mouse0];
			return set.Contains(k);
		}

		public static bool GetKey(KeyCode key) { return Held(key, keys, buttons); }
		public static bool GetKeyDown(KeyCode key) { return Held(key, keys, buttons) && !Held(key, prevKeys, prevButtons); }
		public static bool GetKeyUp(KeyCode key) { return !Held(key, keys, buttons) && Held(key, prevKeys, prevButtons); }

		// Unless the host sets them, "Mouse X" / "Mouse Y" follow the mouse's movement this frame, as the
		// engine's default input settings give (sensitivity 0.1).
		public static float GetAxis(string name)
		{
			float v;
			if (axes.TryGetValue(name, out v)) return v;
			if (string.Equals(name, "mouse x", StringComparison.OrdinalIgnoreCase)) return (mouse.x - prevMouse.x) * 0.1f;
			if (string.Equals(name, "mouse y", StringComparison.OrdinalIgnoreCase)) return (mouse.y - prevMouse.y) * 0.1f;
			// An axis that the host has not set and that is not a mouse axis reads 0 here, while
			// Unity throws for an axis missing from its input settings.
			return 0f;
		}
		/// <summary>
		/// This gives the same value as GetAxis here, while in Unity GetAxisRaw skips the smoothing
		/// that GetAxis applies to keyboard and joystick axes.
		/// </summary>
		public static float GetAxisRaw(string name) { return GetAxis(name); }

		public static bool GetMouseButton(int b) { return b >= 0 && b < 3 && buttons[b]; }
		public static bool GetMouseButtonDown(int b) { return b >= 0 && b < 3 && buttons[b] && !prevButtons[b]; }
		public static bool GetMouseButtonUp(int b) { return b >= 0 && b < 3 && !buttons[b] && prevButtons[b]; }

		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static Touch GetTouch(int i) { return touchList[i]; }
		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }

		public static bool anyKey
		{
			get { return keys.Count > 0 || buttons[0] || buttons[1] || buttons[2]; }
		}
		public static bool anyKeyDown
		{
			get
			{
				foreach (var k in keys) if (!prevKeys.Contains(k)) return true;
				for (int b = 0; b < 3; b++) if (buttons[b] && !prevButtons[b]) return true;
				return false;
			}
		}
	}
}
