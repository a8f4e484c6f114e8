// Stand-in for the engine (UnityEngine.PlayerPrefs): kept in PlayerPrefs.txt in EngineHost.DataPath,
// one "key value" line each (escaped), the value prefixed with its type: i, f or s.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string FilePath => Path.Combine(EngineHost.DataPath, "PlayerPrefs.txt");
		internal static void Forget() => prefs = null;
		static Dictionary<string, string> Prefs => prefs ??= !File.Exists(FilePath) ? new Dictionary<string, string>() :
			File.ReadAllLines(FilePath).Select(l => l.Split(' ')).Where(p => p.Length == 2)
				.ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]));

		public static void Save()
		{
			Directory.CreateDirectory(EngineHost.DataPath);
			File.WriteAllLines(FilePath, Prefs.Select(kv => Uri.EscapeDataString(kv.Key) + " " + Uri.EscapeDataString(kv.Value)));
		}
		/// <summary>
		/// Each Set, DeleteKey and DeleteAll rewrites the whole file at once here; Unity keeps
		/// changes in memory and writes them to disk only on Save or when the application quits.
		/// </summary>
		static void Set(string key, char type, string value) { Prefs[key] = type + value; Save(); }
		static string Get(string key, char type) => Prefs.TryGetValue(key, out string v) && v[0] == type ? v.Substring(1) : null;

		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, 's', value ?? "");
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}
}
