using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine, fresh progress and the game's statics as at start-up,
// the outside libraries' stand-ins as new, with the example's scenes registered.
public abstract class GameTest : IDisposable
{
	static List<(FieldInfo Field, object Value)> statics;

	protected GameTest()
	{
		EngineHost.Reset();
		if (statics == null)
		{
			statics = new List<(FieldInfo, object)>();
			var types = new List<Type>(typeof(GlobalUpdater).Assembly.GetTypes());
			types.AddRange(Array.FindAll(typeof(LevelSerializer).Assembly.GetTypes(), t => t.Namespace != "UnityEngine"));
			foreach (Type t in types)
			{
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, f.GetValue(null)));
			}
		}
		foreach (var s in statics) s.Field.SetValue(null, s.Value);
		InControl.InputManager.ActiveDevice = new InControl.InputDevice();
		Steamworks.Achievements.Clear();
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "herotests", Guid.NewGuid().ToString("N"));
		EngineHost.ScreenSize(1280, 720);
		Scenes.RegisterAll();
	}

	public void Dispose()
	{
		EngineHost.Reset();
	}

	// Loads a scene and runs frames until it has started.
	protected static void Load(int buildIndex, int frames = 2)
	{
		EngineHost.LoadLevelNow(buildIndex);
		EngineHost.Step(frames);
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}
}
