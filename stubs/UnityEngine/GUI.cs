// Stand-in for the engine's immediate-mode GUI and screen (UnityEngine.GUI, GUIStyle, Event, EventType,
// Gizmos, Screen, Cursor and their enums): draws are recorded into EngineHost for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, Used, Ignore, ContextClick }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public enum CursorMode { Auto, ForceSoftware }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public class Event
	{
		public static Event current;
		public EventType type;
		public KeyCode keyCode;
		public int clickCount;
		public int button;
		public Vector2 mousePosition;
		public Vector2 delta;
		public Event() { }
		public Event(EventType type) { this.type = type; }
		public void Use() { type = EventType.Used; }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		/// <summary>
		/// The value is kept but never used: draws are recorded in call order, while Unity orders
		/// the OnGUI output of scripts by depth.
		/// </summary>
		public static int depth;
		public static bool enabled = true;

		// Only the Repaint event draws; the host reads the draws of the last Repaint.
		static bool Repaint { get { return Event.current != null && Event.current.type == EventType.Repaint; } }

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			if (Repaint) EngineHost.GuiDraws.Add((position, image, color));
		}

		public static void Label(Rect position, string text) { Label(position, text, null); }
		public static void Label(Rect position, string text, GUIStyle style)
		{
			if (Repaint) EngineHost.GuiLabels.Add((position, text));
		}

		public static bool Button(Rect position, string text) { return DoButton(position, text, null); }
		public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(position, text, null); }
		public static bool Button(Rect position, Texture image) { return DoButton(position, null, image); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return DoButton(position, null, image); }

		// A click: the mouse went down inside the rect and now comes up inside it.
		static bool DoButton(Rect r, string text, Texture image)
		{
			var e = Event.current;
			if (e == null) return false;
			if (e.type == EventType.Repaint) { EngineHost.GuiButtons.Add((r, text, image)); return false; }
			if (!enabled || e.type != EventType.MouseUp || e.button != 0) return false;
			if (!r.Contains(e.mousePosition) || !r.Contains(Periphery.guiDownPos)) return false;
			e.Use();
			return true;
		}
	}

	/// <summary>
	/// Each call is only recorded into EngineHost.Gizmos, while Unity draws the gizmos in the Scene
	/// view.
	/// </summary>
	public static class Gizmos
	{
		public static Color color = Color.white;
		static void Add(string kind, Vector3 a, Vector3 b, float r) { EngineHost.Gizmos.Add((kind, a, b, r, color)); }
		public static void DrawLine(Vector3 from, Vector3 to) { Add("Line", from, to, 0f); }
		public static void DrawWireSphere(Vector3 center, float radius) { Add("WireSphere", center, center, radius); }
		public static void DrawSphere(Vector3 center, float radius) { Add("Sphere", center, center, radius); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { Add("WireCube", center, size, 0f); }
		public static void DrawCube(Vector3 center, Vector3 size) { Add("Cube", center, size, 0f); }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is 1024 × 768 until EngineHost.ScreenSize changes it, while Unity reports the
		/// real size of the game window.
		/// </summary>
		internal static int w = 1024, h = 768;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		/// <summary>
		/// The value is only stored, so setting false hides nothing, unlike Unity, where false
		/// hides the system cursor.
		/// </summary>
		public static bool showCursor = true;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public static class Cursor
	{
		public static Texture2D texture;
		public static Vector2 hotspot;
		/// <summary>
		/// The texture and hotspot are only stored for the host to read, while Unity changes the
		/// cursor drawn on screen.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { Cursor.texture = texture; Cursor.hotspot = hotspot; }
	}
}
