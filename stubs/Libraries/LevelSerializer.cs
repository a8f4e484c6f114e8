// Stand-in for the level serializer library (LevelSerializer and its attributes DoNotSerialize /
// SerializeThis): writes the loaded level's scene objects and their scripts' state into a checkpoint
// file (JSON in Application.persistentDataPath) and loads the level back into that state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Object = UnityEngine.Object;

[AttributeUsage(AttributeTargets.Field)]
public class DoNotSerializeAttribute : Attribute { }

[AttributeUsage(AttributeTargets.Field)]
public class SerializeThisAttribute : Attribute { }

public static class LevelSerializer
{
	// True from LoadLevelFromFile until OnDeserialized has been sent after the restored level's Start.
	public static bool IsDeserializing;

	static readonly List<string> prefabPaths = new List<string>();
	static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
	static readonly Type[] floatStructs = { typeof(Vector2), typeof(Vector3), typeof(Quaternion), typeof(Color) };
	static JsonObject pending;
	static Dictionary<GameObject, string> pathOf;
	static Dictionary<string, GameObject> byPath;
	static List<(GameObject go, JsonObject o)> restored;
	static Dictionary<string, Object> assets;

	// Thrown for a value the format does not hold: the field is then left out (on save) or untouched (on load).
	sealed class Skip : Exception { }

	public static void AddPrefabPath(string path) { if (!prefabPaths.Contains(path)) prefabPaths.Add(path); }

	static string FilePath(string fileName) { return Path.Combine(Application.persistentDataPath, fileName); }

	public static bool SaveExists(string fileName) { return File.Exists(FilePath(fileName)); }

	// ---------- scene paths: names from the root, "#k" = k-th sibling of that name ----------

	static List<(GameObject go, string path)> Scene()
	{
		List<(GameObject, string)> list = new List<(GameObject, string)>();
		Walk(GameObject.AllInScene().Where(g => g.transform.parent == null && !g.keep), null, list);
		return list;
	}

	static void Walk(IEnumerable<GameObject> gos, string prefix, List<(GameObject, string)> list)
	{
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (GameObject g in gos.ToArray())
		{
			if (!Object.Alive(g)) continue;
			seen.TryGetValue(g.name, out int k);
			seen[g.name] = k + 1;
			string p = (prefix == null ? "" : prefix + "/") + g.name + "#" + k;
			list.Add((g, p));
			Walk(g.transform.children.Select(t => t.gameObject), p, list);
		}
	}

	static IEnumerable<Component> Comps(GameObject g) { return g.comps.Where(c => Object.Alive(c) && !(c is Transform)); }

	static Component Nth(GameObject g, string type, int i)
	{
		return g.comps.Where(c => Object.Alive(c) && c.GetType().FullName == type).ElementAtOrDefault(i);
	}

	static PropertyInfo Enabled(Type t)
	{
		PropertyInfo p = t.GetProperty("enabled", typeof(bool));
		return p != null && p.CanWrite ? p : null;
	}

	// Instance fields saved for a script or [Serializable] class: public or [SerializeThis], not
	// [DoNotSerialize] / [NonSerialized] / readonly / const.
	static FieldInfo[] Fields(Type type)
	{
		if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
		List<FieldInfo> list = new List<FieldInfo>();
		for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t.Assembly != typeof(object).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly && !f.IsNotSerialized && !f.IsDefined(typeof(DoNotSerializeAttribute), true)
					&& (f.IsPublic || f.IsDefined(typeof(SerializeThisAttribute), true)) && !list.Any(x => x.Name == f.Name))
					list.Add(f);
		return fieldCache[type] = list.ToArray();
	}

	static bool Plain(Type t)
	{
		return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum
			&& t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly;
	}

	static bool IsList(Type t) { return t.IsArray && t.GetArrayRank() == 1 || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

	static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

	// ---------- saving ----------

	public static void SerializeLevelToFile(string fileName)
	{
		List<(GameObject go, string path)> scene = Scene();
		pathOf = scene.ToDictionary(e => e.go, e => e.path);
		Dictionary<string, string> prefabOf = new Dictionary<string, string>();
		JsonArray objects = new JsonArray();
		try
		{
			foreach ((GameObject go, string path) in scene)
			{
				Transform t = go.transform;
				JsonObject o = new JsonObject
				{
					["path"] = path, ["active"] = go.activeSelf,
					["pos"] = Write(t.localPosition, 0), ["rot"] = Write(t.localRotation, 0), ["scale"] = Write(t.localScale, 0),
				};
				string prefab = PrefabOf(go.name, prefabOf);
				if (prefab != null) o["prefab"] = prefab;
				JsonArray comps = new JsonArray();
				foreach (Component c in Comps(go))
				{
					JsonObject co = new JsonObject { ["type"] = c.GetType().FullName };
					PropertyInfo en = Enabled(c.GetType());
					if (en != null) co["enabled"] = (bool)en.GetValue(c);
					if (c is MonoBehaviour) co["fields"] = WriteFields(c, 0);
					comps.Add(co);
				}
				o["components"] = comps;
				objects.Add(o);
			}
		}
		finally { pathOf = null; }
		JsonObject root = new JsonObject { ["level"] = Application.loadedLevel, ["objects"] = objects };
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(FilePath(fileName), root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
	}

	// "path/name" of the prefab (under a path given to AddPrefabPath) that a run-time clone was made from.
	static string PrefabOf(string name, Dictionary<string, string> known)
	{
		if (!name.EndsWith("(Clone)")) return null;
		name = name.Substring(0, name.Length - 7).TrimEnd();
		if (known.TryGetValue(name, out string found)) return found;
		foreach (string dir in prefabPaths)
		{
			Object asset = null;
			try { asset = Resources.Load(dir + "/" + name); } catch (Exception) { }
			if (asset is GameObject) { found = dir + "/" + name; break; }
		}
		return known[name] = found;
	}

	static JsonObject WriteFields(object obj, int depth)
	{
		JsonObject o = new JsonObject();
		foreach (FieldInfo f in Fields(obj.GetType()))
		{
			try { o[f.Name] = Write(f.GetValue(obj), depth); }
			catch (Skip) { }
		}
		return o;
	}

	static JsonNode Number(double d)
	{
		return double.IsFinite(d) ? JsonValue.Create(d) : JsonValue.Create(d.ToString(CultureInfo.InvariantCulture));
	}

	static JsonNode Write(object v, int depth)
	{
		if (v is Object uo) return WriteRef(uo);
		if (v == null) return null;
		Type t = v.GetType();
		if (v is bool b) return b;
		if (v is string s) return s;
		if (v is char ch) return (int)ch;
		if (t.IsEnum) return Convert.ToInt64(v);
		if (t.IsPrimitive || v is decimal) return Number(Convert.ToDouble(v, CultureInfo.InvariantCulture));
		if (floatStructs.Contains(t))
			return new JsonArray(t.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => Number((float)f.GetValue(v))).ToArray());
		if (depth < 8 && IsList(t))
		{
			JsonArray a = new JsonArray();
			foreach (object e in (IList)v) a.Add(Write(e, depth + 1));
			return a;
		}
		if (depth < 8 && Plain(t)) return WriteFields(v, depth + 1);
		throw new Skip();
	}

	// A scene object by path (and component type / index); an asset by type and name; destroyed = null.
	static JsonNode WriteRef(Object o)
	{
		if (!Object.Alive(o)) return null;
		GameObject g = o as GameObject ?? (o as Component)?.gameObject;
		if (g != null && !g.isAsset)
		{
			if (!pathOf.TryGetValue(g, out string p)) throw new Skip();
			JsonObject r = new JsonObject { ["ref"] = p };
			if (o is Component c)
			{
				string type = c.GetType().FullName;
				r["type"] = type;
				r["index"] = g.comps.Where(x => Object.Alive(x) && x.GetType().FullName == type).ToList().IndexOf(c);
			}
			return r;
		}
		return new JsonObject { ["asset"] = o.name, ["type"] = o.GetType().FullName };
	}

	// ---------- loading ----------

	// Loads the saved level and brings it back to the saved state; false when there is no such file.
	public static bool LoadLevelFromFile(string fileName)
	{
		if (!SaveExists(fileName)) return false;
		pending = JsonNode.Parse(File.ReadAllText(FilePath(fileName))).AsObject();
		IsDeserializing = true;
		EngineHost.LevelLoaded -= OnLevelLoaded;
		EngineHost.LevelLoaded += OnLevelLoaded;
		Application.LoadLevel((int)pending["level"]);
		return true;
	}

	// The scene is built and Awake sent: objects, activation, values and enabled states are made to
	// match the save before any Start runs; poses follow after the Start pass (Starts such as
	// GateOpener's read the scene's poses), right before OnDeserialized.
	static void OnLevelLoaded(int level)
	{
		// Another level finishing while the saved one is still to come is let pass.
		if (pending != null && level != (int)pending["level"] && Application.isLoadingLevel) return;
		EngineHost.LevelLoaded -= OnLevelLoaded;
		JsonObject save = pending;
		pending = null;
		if (save == null || level != (int)save["level"]) { IsDeserializing = false; return; }
		try { Restore(save); }
		catch (Exception ex) { Debug.LogError("LevelSerializer: " + ex); }
		finally { byPath = null; assets = null; }
		EngineHost.StartsDone -= OnStartsDone;
		EngineHost.StartsDone += OnStartsDone;
	}

	static void OnStartsDone()
	{
		EngineHost.StartsDone -= OnStartsDone;
		foreach ((GameObject g, JsonObject o) in restored ?? new List<(GameObject, JsonObject)>())
		{
			if (!Object.Alive(g)) continue;
			Transform t = g.transform;
			t.localPosition = (Vector3)Read(o["pos"], typeof(Vector3), null);
			t.localRotation = (Quaternion)Read(o["rot"], typeof(Quaternion), null);
			t.localScale = (Vector3)Read(o["scale"], typeof(Vector3), null);
		}
		restored = null;
		foreach ((GameObject go, string path) in Scene()) Messages.Send(go, "OnDeserialized", null);
		IsDeserializing = false;
	}

	static void Restore(JsonObject save)
	{
		byPath = Scene().ToDictionary(e => e.path, e => e.go);
		List<JsonObject> saved = save["objects"].AsArray().Select(n => n.AsObject()).ToList();
		HashSet<string> savedPaths = new HashSet<string>(saved.Select(o => (string)o["path"]));
		// Objects made at run time from prefabs are made again.
		foreach (JsonObject o in saved)
		{
			string path = (string)o["path"], prefab = (string)o["prefab"];
			if (prefab == null || byPath.ContainsKey(path)) continue;
			int cut = path.LastIndexOf('/');
			GameObject parent = null;
			if (cut >= 0 && !byPath.TryGetValue(path.Substring(0, cut), out parent)) continue;
			GameObject asset = Resources.Load(prefab) as GameObject;
			if (asset == null) continue;
			GameObject made = (GameObject)Object.Instantiate(asset);
			string seg = path.Substring(cut + 1);
			made.name = seg.Substring(0, seg.LastIndexOf('#'));
			if (parent != null) made.transform.parent = parent.transform;
			List<(GameObject, string)> tree = new List<(GameObject, string)>();
			Walk(new[] { made }, null, tree);
			foreach ((GameObject g, string p) in tree) byPath[path + p.Substring(tree[0].Item2.Length)] = g;
		}
		// Assets that saved references name are gathered first, as a removed object may hold the only one.
		CollectAssets();
		// Scene objects the save lacks are removed.
		foreach (KeyValuePair<string, GameObject> e in byPath.ToArray())
			if (!savedPaths.Contains(e.Key) && Object.Alive(e.Value)) Object.DestroyImmediate(e.Value);
		restored = saved.Select(o => (go: byPath.GetValueOrDefault((string)o["path"]), o)).Where(e => Object.Alive(e.go)).ToList();
		foreach ((GameObject g, JsonObject o) in restored) if (Object.Alive(g)) g.SetActive((bool)o["active"]);
		foreach ((GameObject g, JsonObject o) in restored)
		{
			if (!Object.Alive(g)) continue;
			Dictionary<string, int> count = new Dictionary<string, int>();
			foreach (JsonNode n in o["components"].AsArray())
			{
				string type = (string)n["type"];
				count.TryGetValue(type, out int i);
				count[type] = i + 1;
				Component c = Nth(g, type, i);
				if (c == null) continue;
				if (n["fields"] is JsonObject fields) ReadFields(c, fields);
				PropertyInfo en = Enabled(c.GetType());
				if (en != null && n["enabled"] != null && Object.Alive(c)) en.SetValue(c, (bool)n["enabled"]);
			}
		}
	}

	static void ReadFields(object obj, JsonObject fields)
	{
		foreach (FieldInfo f in Fields(obj.GetType()))
		{
			if (!fields.TryGetPropertyValue(f.Name, out JsonNode n)) continue;
			try { f.SetValue(obj, Read(n, f.FieldType, f.GetValue(obj))); }
			catch (Skip) { }
			catch (Exception ex) when (ex is InvalidOperationException || ex is FormatException || ex is InvalidCastException || ex is ArgumentException)
			{ Debug.LogWarning("LevelSerializer: " + obj.GetType().Name + "." + f.Name + " not restored: " + ex.Message); }
		}
	}

	static double Num(JsonNode n)
	{
		return n.GetValueKind() == JsonValueKind.String ? double.Parse((string)n, CultureInfo.InvariantCulture) : (double)n;
	}

	// The saved value n as type t; cur is the field's value now (kept for values that cannot be resolved).
	static object Read(JsonNode n, Type t, object cur)
	{
		if (n == null) return t.IsValueType ? cur : null;
		if (typeof(Object).IsAssignableFrom(t)) return ReadRef(n.AsObject(), t, cur);
		if (t == typeof(bool)) return (bool)n;
		if (t == typeof(string)) return (string)n;
		if (t == typeof(char)) return (char)(int)n;
		if (t.IsEnum) return Enum.ToObject(t, (long)n);
		if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(Num(n), t, CultureInfo.InvariantCulture);
		if (floatStructs.Contains(t))
		{
			object v = Activator.CreateInstance(t);
			FieldInfo[] fs = t.GetFields(BindingFlags.Public | BindingFlags.Instance);
			JsonArray a = n.AsArray();
			for (int i = 0; i < fs.Length; i++) fs[i].SetValue(v, (float)Num(a[i]));
			return v;
		}
		if (IsList(t))
		{
			JsonArray a = n.AsArray();
			Type et = ElementType(t);
			IList old = cur as IList;
			IList list = t.IsArray ? Array.CreateInstance(et, a.Count) : (IList)Activator.CreateInstance(t);
			for (int i = 0; i < a.Count; i++)
			{
				object e = Read(a[i], et, old != null && i < old.Count ? old[i] : null);
				if (t.IsArray) list[i] = e; else list.Add(e);
			}
			return list;
		}
		if (Plain(t))
		{
			object o = cur ?? Activator.CreateInstance(t, true);
			ReadFields(o, n.AsObject());
			return o;
		}
		throw new Skip();
	}

	static object ReadRef(JsonObject n, Type t, object cur)
	{
		string type = (string)n["type"];
		if (n["ref"] != null)
		{
			if (!byPath.TryGetValue((string)n["ref"], out GameObject g) || !Object.Alive(g)) return null;
			Object o = type == null ? g : Nth(g, type, (int)n["index"]);
			return t.IsInstanceOfType(o) ? o : null;
		}
		string name = (string)n["asset"];
		if (cur is Object c && Object.Alive(c) && c.name == name && c.GetType().FullName == type) return cur;
		if (assets.TryGetValue(type + "|" + name, out Object found) && t.IsInstanceOfType(found)) return found;
		throw new Skip();
	}

	// Assets (clips, textures, prefabs ...) that any object's fields refer to, by type and name.
	static void CollectAssets()
	{
		assets = new Dictionary<string, Object>();
		foreach (GameObject g in GameObject.all.ToArray())
		{
			if (!Object.Alive(g)) continue;
			if (g.isAsset) Note(g);
			foreach (Component c in g.comps.ToArray()) Scan(c, 0);
		}
	}

	static void Scan(object obj, int depth)
	{
		for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				object v = f.GetValue(obj);
				if (v is Object o) Note(o);
				else if (v != null && depth < 4 && IsList(v.GetType()))
				{
					foreach (object e in (IList)v)
						if (e is Object eo) Note(eo);
						else if (e != null && Plain(e.GetType())) Scan(e, depth + 1);
				}
				else if (v != null && depth < 4 && Plain(v.GetType())) Scan(v, depth + 1);
			}
	}

	static void Note(Object o)
	{
		if (!Object.Alive(o)) return;
		GameObject g = o as GameObject ?? (o as Component)?.gameObject;
		if (g != null && !g.isAsset) return;
		string key = o.GetType().FullName + "|" + o.name;
		if (!assets.ContainsKey(key)) assets[key] = o;
	}
}
