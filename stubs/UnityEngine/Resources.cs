// Stand-in for the engine (UnityEngine.Resources and UnityEngine.LayerMask): prefabs and layers from the
// game's data files beside the program: Resources/<path>.txt (one component type name per line) and
// Layers.txt ("<number> <name>" lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

		// The asset (a prefab, named after the file), built once; null when there is no such file.
		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out GameObject cached) && cached) return cached;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(file)) return null;
			GameObject go = null;
			EngineHost.Build(() =>
			{
				go = new GameObject(Path.GetFileName(path));
				foreach (string name in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
				{
					Type t = Lifecycle.FindType(name);
					if (t == null) Debug.LogError("Resources.Load: unknown component " + name + " in " + path);
					else go.AddComponent(t);
				}
				EngineHost.MakePrefab(go);
			});
			return cache[path] = go;
		}
	}

	[Serializable]
	public struct LayerMask
	{
		public int value;
		static Dictionary<string, int> layers;
		static Dictionary<string, int> Layers => layers ??= (File.Exists(Path.Combine(AppContext.BaseDirectory, "Layers.txt"))
			? File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Layers.txt")) : new string[0])
			.Select(l => l.Trim().Split(' ', 2)).Where(p => p.Length == 2 && int.TryParse(p[0], out _))
			.ToDictionary(p => p[1].Trim(), p => int.Parse(p[0]));
		public static int NameToLayer(string layerName) => Layers.TryGetValue(layerName, out int n) ? n : -1;
		public static string LayerToName(int layer) => Layers.FirstOrDefault(kv => kv.Value == layer).Key ?? "";
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}
}
