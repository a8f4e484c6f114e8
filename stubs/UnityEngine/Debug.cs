// Stand-in for the engine (UnityEngine.Debug): messages go to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message, Object context = null) => Console.WriteLine(message);
		public static void LogWarning(object message, Object context = null) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message, Object context = null) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
		/// <summary>
		/// Nothing is drawn here, while Unity shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
	}
}
