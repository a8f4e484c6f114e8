// Stand-in for the engine (UnityEngine): the host's side of input, screen, GUI output and gizmos
// (the periphery part of EngineHost).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		// Input: held state for this frame; a key held now but not last frame is "down" this frame.
		public static void SetKey(KeyCode key, bool held)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2) { SetMouseButton(key - KeyCode.Mouse0, held); return; }
			if (held) Input.keys.Add(key); else Input.keys.Remove(key);
		}
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetMouse(Vector3 screenPosition) { Input.mouse = screenPosition; }
		public static void SetMouseButton(int button, bool held) { Input.buttons[button] = held; }
		// Touches stay until set again; after each frame Began/Moved become Stationary, Ended/Canceled go.
		public static void SetTouches(params Touch[] touches) { Input.touchList = new List<Touch>(touches); }
		public static string[] JoystickNames { get { return Input.joysticks; } set { Input.joysticks = value ?? new string[0]; } }
		// The next GUI mouse down / up event has clickCount 2.
		public static bool DoubleClick;

		public static void ScreenSize(int width, int height) { Screen.w = width; Screen.h = height; }

		// What the last frame's Repaint drew (GUI coordinates, y down).
		public static readonly List<(Rect Rect, Texture Texture, Color Color)> GuiDraws = new List<(Rect, Texture, Color)>();
		public static readonly List<(Rect Rect, string Text)> GuiLabels = new List<(Rect, string)>();
		public static readonly List<(Rect Rect, string Text, Texture Image)> GuiButtons = new List<(Rect, string, Texture)>();
		// Gizmo draws since the last DrawGizmos (Kind: Line, WireSphere, Sphere, WireCube, Cube;
		// A = from / center, B = to / size, Radius for spheres).
		public static readonly List<(string Kind, Vector3 A, Vector3 B, float Radius, Color Color)> Gizmos = new List<(string, Vector3, Vector3, float, Color)>();

		// As the editor does: OnDrawGizmos to all, and OnDrawGizmosSelected when selected.
		public static void DrawGizmos(bool selected)
		{
			Gizmos.Clear();
			UnityEngine.Gizmos.color = Color.white;
			Messages.SendToAll("OnDrawGizmos");
			if (selected) Messages.SendToAll("OnDrawGizmosSelected");
		}
	}
}
