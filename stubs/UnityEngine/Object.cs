// Stand-in for the engine (UnityEngine.Object): the null rule, Instantiate, Destroy, Find*.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		static int nextId;
		int id = ++nextId;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		public int GetInstanceID() => id;
		public override int GetHashCode() => id;
		public override bool Equals(object o) => o is Object b ? this == b : o == null && destroyed;
		/// <summary>
		/// Gives the short type name, as in "Cube (GameObject)", where Unity prints the full type
		/// name, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() => name + " (" + GetType().Name + ")";

		// A destroyed object equals null and converts to false.
		internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public static Object Instantiate(Object original) => Serialization.Clone(original, Vector3.zero, Quaternion.identity, false);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Serialization.Clone(original, position, rotation, true);
		internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.id = ++nextId; o.name = name + "(Clone)"; return o; }

		// Applied at the frame's end (or t seconds of game time later).
		public static void Destroy(Object obj, float t = 0f) { if (Alive(obj)) EngineHost.pendingDestroy.Add((obj, Time.timeD + t)); }
		public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (Alive(go)) go.transform.root.gameObject.keep = true;
		}

		// Components (and GameObjects) of active scene objects; the array's runtime type is type[].
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.AllInScene())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				found.AddRange(go.comps.Where(c => Alive(c) && type.IsInstanceOfType(c)));
			}
			Array arr = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			Array.Copy(found.ToArray(), arr, found.Count);
			return (Object[])arr;
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
	}
}
