// Stand-in for the engine (UnityEngine.Time and UnityEngine.Application): time stepped by EngineHost.Step.
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, realD, levelD;
		public static float time => (float)timeD;
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup => (float)realD;
		public static float timeSinceLevelLoad => (float)levelD;
	}

	public enum RuntimePlatform { WindowsPlayer = 2 }

	public static class Application
	{
		public static bool isPlaying { get; set; } = true;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static int levelCount => EngineHost.scenes.Count;
		public static bool isLoadingLevel => EngineHost.pendingLevel >= 0;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Fixed at WindowsPlayer in this stub, whereas Unity reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
		public static string persistentDataPath => Directory.CreateDirectory(EngineHost.DataPath).FullName;

		// Applied at the frame's end.
		public static void LoadLevel(int index)
		{
			if (EngineHost.scenes.ContainsKey(index)) EngineHost.pendingLevel = index;
			else Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
		}
		public static void LoadLevel(string name)
		{
			foreach (var s in EngineHost.scenes) if (s.Value.name == name) { LoadLevel(s.Key); return; }
			Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}
		public static void Quit()
		{
			Messages.SendToAll("OnApplicationQuit");
			EngineHost.QuitRequested = true;
		}
		/// <summary>
		/// Only records the URL in this stub, while Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => EngineHost.OpenedUrls.Add(url);
	}
}
