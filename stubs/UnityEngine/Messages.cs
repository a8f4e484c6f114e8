// Stand-in for the engine's messaging and object lifecycle (Awake/OnEnable/Start/OnDisable/OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		// Methods of that name with 0 or 1 parameter, public or not, in the most derived game class declaring one.
		static MethodInfo[] Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			MethodInfo[] list = new MethodInfo[0];
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && list.Length == 0; t = t.BaseType)
				list = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					.OrderByDescending(m => m.GetParameters().Length).ToArray();
			return cache[(type, name)] = list;
		}

		// Calls the method on c; an IEnumerator result runs as a coroutine when asCoroutine.
		internal static object Call(Component c, string method, object arg, bool asCoroutine = true)
		{
			foreach (MethodInfo m in Find(c.GetType(), method))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && !(arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) continue;
				object result;
				try { result = m.Invoke(c, ps.Length == 1 ? new[] { arg } : null); }
				catch (TargetInvocationException ex) { EngineHost.Report(ex.InnerException); return null; }
				if (asCoroutine && result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
				return result;
			}
			return null;
		}

		// To every component of an active object, enabled or not (as the engine sends SendMessage and physics messages).
		public static void Send(GameObject go, string method, object arg)
		{
			if (!Object.Alive(go) || go.isAsset || !go.activeInHierarchy) return;
			foreach (Component c in go.comps.ToArray())
				if (Object.Alive(c) && (c.awoken || EngineHost.building > 0)) Call(c, method, arg);
		}

		// To every running (awake, enabled, active) component; OnDrawGizmos* to every enabled one, as the editor does.
		public static void SendToAll(string method, object arg = null)
		{
			bool gizmo = method.StartsWith("OnDrawGizmos");
			foreach (Component c in Lifecycle.comps.ToArray())
				if (Object.Alive(c) && !c.go.isAsset && (gizmo ? c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled) : c.running))
					Call(c, method, arg);
		}
	}

	internal static class Lifecycle
	{
		internal static readonly List<Component> comps = new List<Component>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			if (!types.TryGetValue(name, out Type t))
				types[name] = t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name))
					.FirstOrDefault(x => x != null && typeof(Component).IsAssignableFrom(x));
			return t;
		}

		// Brings a component in line with its object's activation and its enabled flag: Awake (and Main) at the
		// first activation, then OnEnable / OnDisable; deactivation stops its coroutines.
		internal static void Refresh(Component c)
		{
			if (!Object.Alive(c) || c.go.isAsset || EngineHost.building > 0 && !c.awoken || c is Transform) return;
			if (!Application.isPlaying && !c.GetType().IsDefined(typeof(ExecuteInEditMode), true)) return;
			bool act = c.go.activeInHierarchy;
			if (act && !c.awoken)
			{
				c.awoken = true;
				Messages.Call(c, "Awake", null);
				Messages.Call(c, "Main", null);
				if (!Object.Alive(c)) return;
				act = c.go.activeInHierarchy;
			}
			bool want = act && c.awoken && (!(c is Behaviour b) || b.enabled);
			if (!act && c is MonoBehaviour mb) Coroutine.Stop(mb, x => true);
			if (want == c.running) return;
			c.running = want;
			Messages.Call(c, want ? "OnEnable" : "OnDisable", null);
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.comps.ToArray()) Refresh(c);
			foreach (Transform t in go.transform.children.ToArray()) RefreshTree(t.gameObject);
		}

		internal static void Tree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform t in go.transform.children) Tree(t.gameObject, into);
		}

		// OnDisable, then OnDestroy to every component of the object and its children (or to the one component).
		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
			List<GameObject> gos = new List<GameObject>();
			if (o is GameObject go) Tree(go, gos);
			else if (!(o is Component)) { o.destroyed = true; return; }
			List<Component> cs = o is Component oc ? new List<Component> { oc } : gos.SelectMany(g => g.comps).ToList();
			foreach (Component c in cs) if (c.running && !c.destroyed) { c.running = false; Messages.Call(c, "OnDisable", null); }
			foreach (Component c in cs) if (c.awoken && !c.destroyed) { c.awoken = false; Messages.Call(c, "OnDestroy", null); }
			// removed before marked (a destroyed object Equals any other destroyed one)
			if (o is GameObject root) root.transform.parent?.children.Remove(root.transform);
			foreach (Component c in cs)
			{
				c.go.comps.Remove(c);
				c.destroyed = true;
				if (c is MonoBehaviour mb) Coroutine.Stop(mb, x => true);
			}
			foreach (GameObject g in gos) g.destroyed = true;
		}

		// Start for every running component not started yet (also those added meanwhile).
		internal static void StartPass()
		{
			for (int i = 0; i < comps.Count; i++)
			{
				Component c = comps[i];
				if (c.running && !c.destroyed && !c.started) { c.started = true; Messages.Call(c, "Start", null); }
			}
		}

		internal static void UpdatePass(string method)
		{
			int n = comps.Count;
			for (int i = 0; i < n; i++)
			{
				Component c = comps[i];
				if (c.running && c.started && !c.destroyed) Messages.Call(c, method, null);
			}
		}
	}
}
