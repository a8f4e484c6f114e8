// Stand-in for the engine's player loop and scene management: the host API the example and the tests drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		public const float FrameSeconds = 0.02f;
		internal static int building, pendingLevel = -1;
		internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
		internal static readonly SortedDictionary<int, (string name, Action build)> scenes = new SortedDictionary<int, (string, Action)>();
		static string dataPath;

		public static event Action<int> LevelLoaded;
		public static event Action StartsDone;
		public static bool QuitRequested { get; set; }
		public static List<string> OpenedUrls { get; } = new List<string>();
		// Exceptions thrown by game code in messages and coroutines: logged, and the frame goes on, as in the engine.
		public static List<Exception> Errors { get; } = new List<Exception>();
		internal static void Report(Exception ex) { Errors.Add(ex); Debug.LogException(ex); }

		public static string DataPath { get => dataPath ?? Path.Combine(AppContext.BaseDirectory, "data"); set { dataPath = value; PlayerPrefs.Forget(); } }
		public static string[] SceneNames
		{
			get
			{
				string[] names = new string[scenes.Count == 0 ? 0 : scenes.Keys.Max() + 1];
				foreach (var s in scenes) names[s.Key] = s.Value.name;
				return names;
			}
		}
		public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray()) Lifecycle.DestroyNow(go);
			GameObject.all.Clear();
			Lifecycle.comps.Clear();
			Coroutine.all.Clear();
			Resources.cache.Clear();
			pendingDestroy.Clear();
			scenes.Clear();
			pendingLevel = -1;
			building = 0;
			Time.timeD = Time.realD = Time.levelD = 0;
			Time.frameCount = 0;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = FrameSeconds;
			Application.isPlaying = true;
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			QuitRequested = false;
			OpenedUrls.Clear();
			Errors.Clear();
			LevelLoaded = null;
			StartsDone = null;
			PlayerPrefs.Forget();
			Periphery.Reset();
			InControl.InputManager.ActiveDevice = new InControl.InputDevice();
			Random.seed = 0;
		}

		// Runs code that creates objects as a scene load does: Awake / OnEnable wait until it returns.
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0) foreach (Component c in Lifecycle.comps.ToArray()) if (!c.awoken) Lifecycle.Refresh(c);
		}

		// Destroys every scene object not kept by DontDestroyOnLoad, builds the scene, sends OnLevelWasLoaded.
		public static void LoadLevelNow(int index)
		{
			if (!scenes.TryGetValue(index, out var scene)) { Debug.LogError("Level " + index + " is not registered."); return; }
			pendingLevel = -1;
			foreach (GameObject go in GameObject.AllInScene()) if (go.transform.parent == null && !go.keep) Lifecycle.DestroyNow(go);
			Application.loadedLevel = index;
			Application.loadedLevelName = scene.name;
			Time.levelD = 0;
			Build(scene.build);
			Messages.SendToAll("OnLevelWasLoaded", index);
			LevelLoaded?.Invoke(index);
		}

		// Turns an object and its children into an asset (a prefab): out of the scene, no messages.
		public static void MakePrefab(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			Lifecycle.Tree(go, tree);
			foreach (GameObject g in tree)
			{
				g.isAsset = true;
				foreach (Component c in g.comps)
				{
					c.running = false;
					if (c is MonoBehaviour mb) Coroutine.Stop(mb, x => true);
				}
			}
		}

		public static void Step(int frames = 1)
		{
			for (int f = 0; f < frames; f++) Frame();
		}

		static void Frame()
		{
			Time.frameCount++;
			// Each frame lasts exactly FrameSeconds scaled by timeScale, while Unity takes
			// deltaTime from the measured length of the real frame.
			Time.deltaTime = FrameSeconds * Time.timeScale;
			Time.timeD += Time.deltaTime;
			Time.levelD += Time.deltaTime;
			Time.realD += FrameSeconds;

			Lifecycle.StartPass();
			StartsDone?.Invoke();
			// deltaTime already equals FrameSeconds × timeScale, so FixedUpdate runs exactly once
			// per frame here (none at timeScale 0). Unity runs it zero or more times a frame to
			// keep pace with fixedDeltaTime.
			if (Time.timeScale > 0f)
			{
				Lifecycle.UpdatePass("FixedUpdate");
				Periphery.Simulate(Time.deltaTime);
			}
			Lifecycle.UpdatePass("Update");
			Coroutine.Pass(0);
			Lifecycle.UpdatePass("LateUpdate");
			Periphery.AfterUpdate(Time.deltaTime);
			Periphery.RunGUI(() => Messages.SendToAll("OnGUI"));
			Coroutine.Pass(2);

			var due = pendingDestroy.Where(p => p.at <= Time.timeD + 1e-6).ToList();
			pendingDestroy.RemoveAll(p => p.at <= Time.timeD + 1e-6);
			foreach (var p in due) Lifecycle.DestroyNow(p.obj);
			if (pendingLevel >= 0) LoadLevelNow(pendingLevel);
			Periphery.EndFrame();
			GameObject.all.RemoveAll(g => g.destroyed);
			Lifecycle.comps.RemoveAll(c => c.destroyed);
		}
	}
}
