// Stand-in for the engine's serializer: the defaults a new component gets, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		/// <summary>
		/// Nesting stops after 7 levels here, with each array, list or class step counting as one;
		/// Unity's serializer stops at a depth limit of 10.
		/// </summary>
		const int MaxDepth = 7;
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static bool Native(FieldInfo f) => f.DeclaringType.Assembly == typeof(Object).Assembly;

		// Fields the engine serializes: public or [SerializeField], not static, [NonSerialized] or readonly.
		// The stand-in's own components (native in the engine) keep all their fields but [NonSerialized] ones.
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetFields(Flags).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
					&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || Native(f))));
			return fieldCache[type] = list.ToArray();
		}

		static bool IsClass(Type t)
		{
			string ns = t.Namespace ?? "";
			return t.IsClass && !t.IsAbstract && !t.IsArray && !t.IsGenericType && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& !ns.StartsWith("System") && !ns.StartsWith("Boo") && !ns.StartsWith("UnityScript");
		}
		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static Type Element(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
		static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		// Null arrays / lists become empty, null [Serializable] class fields and array elements new instances.
		internal static void ApplyDefaults(object obj, int depth)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (Native(f)) continue;
				Type ft = f.FieldType, et = Element(ft);
				object v = f.GetValue(obj);
				if (v == null)
				{
					if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(et, 0);
					else if (IsList(ft)) v = Activator.CreateInstance(ft);
					else if (IsClass(ft) && depth < MaxDepth) v = New(ft);
					else continue;
					f.SetValue(obj, v);
				}
				if (depth >= MaxDepth) continue;
				if (et != null && IsClass(et) && v is IList list)
					for (int i = 0; i < list.Count; i++) ApplyDefaults(list[i] ??= New(et), depth + 1);
				else if (IsClass(ft)) ApplyDefaults(v, depth + 1);
			}
		}

		// A copy as the serializer makes it, references into the cloned hierarchy repointed (map);
		// false for values it does not keep (the clone keeps its initial value).
		static bool Copy(object v, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = v;
			// A null is copied as null here; Unity's serializer gives the clone an empty array or
			// list, or a new instance, for a null field of those kinds.
			if (v == null) return true;
			if (v is Object o) { if (map.TryGetValue(o, out Object m)) result = m; return true; }
			// The value's own runtime type is copied, so a derived [Serializable] instance stays
			// derived; Unity's serializer, without SerializeReference, rebuilds it as the field's
			// declared type.
			Type t = v.GetType();
			if (t.IsValueType || t == typeof(string)) return true;
			if (depth >= MaxDepth) return false;
			if (v is Array a && t.GetArrayRank() == 1)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (Copy(a.GetValue(i), map, depth + 1, out object e)) r.SetValue(e, i);
				result = r;
			}
			else if (IsList(t))
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) { Copy(x, map, depth + 1, out object e); r.Add(e); }
				result = r;
			}
			else if (IsClass(t)) { result = New(t); CopyFields(v, result, map, depth + 1); }
			else return false;
			return true;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				Type ft = f.FieldType;
				// native components: only values, strings, arrays and object references (collections are runtime state)
				if (Native(f) && !ft.IsValueType && !ft.IsArray && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft)) continue;
				if (Copy(f.GetValue(src), map, depth, out object v) && (v == null ? !ft.IsValueType : ft.IsInstanceOfType(v))) f.SetValue(dst, v);
			}
		}

		internal static Object Clone(Object original, Vector3 pos, Quaternion rot, bool setPose)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.CloneAsset();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root;
			EngineHost.building++;
			try
			{
				root = CloneTree(src, null, map);
				foreach (var kv in map.ToArray())
					if (kv.Key is Component c && !(c is Transform))
					{
						if (c is Behaviour b) ((Behaviour)kv.Value).on = b.on;
						CopyFields(c, kv.Value, map, 0);
					}
			}
			finally { EngineHost.building--; }
			root.name = src.name + "(Clone)";
			root.transform.position = setPose ? pos : src.transform.position;
			root.transform.rotation = setPose ? rot : src.transform.rotation;
			root.transform.localScale = src.transform.localScale;
			if (EngineHost.building == 0) Lifecycle.RefreshTree(root);
			return original is Component ? map[original] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name) { layer = src.layer, tag = src.tag, self = src.self };
			Transform st = src.transform, t = go.transform;
			map[src] = go;
			map[st] = t;
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in src.comps.ToArray())
				if (Object.Alive(c) && !(c is Transform)) map[c] = go.AddRaw(c.GetType());
			foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, t, map);
			return go;
		}
	}
}
