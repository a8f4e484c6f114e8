// Stand-in for the engine (UnityEngine.GameObject): components, activation, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, keep, isAsset;
		Transform tr;
		/// <summary>
		/// Neither layer nor tag is checked here, while Unity rejects a layer outside 0..31 and a
		/// tag that is not defined in its tag manager.
		/// </summary>
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			all.Add(this);
			tr = (Transform)AddComponent(typeof(Transform));
			foreach (Type t in components) AddComponent(t);
		}

		// All live scene objects (active or not, no prefabs), in creation order.
		public static GameObject[] AllInScene() => all.Where(g => !g.destroyed && !g.isAsset).ToArray();
		/// <summary>
		/// Only the whole name is compared, while Unity's Find also takes a path through the
		/// hierarchy such as parent/child.
		/// </summary>
		public static GameObject Find(string name) => all.FirstOrDefault(g => Alive(g) && !g.isAsset && g.name == name && g.activeInHierarchy);

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			Lifecycle.RefreshTree(this);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in tr.children.ToArray()) t.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}
		public bool CompareTag(string t) => tag == t;

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			return AddRaw(type);
		}
		internal Component AddRaw(Type type)
		{
			if (type == typeof(Transform) && tr != null) return tr;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Lifecycle.comps.Add(c);
			if (c is MonoBehaviour) Serialization.ApplyDefaults(c, 0);
			if (tr != null) Lifecycle.Refresh(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Lifecycle.FindType(className));

		public Component GetComponent(Type type) => comps.FirstOrDefault(c => Alive(c) && type.IsInstanceOfType(c));
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(string type) { Type t = Lifecycle.FindType(type); return t == null ? null : GetComponent(t); }
		public Component[] GetComponents(Type type) => Typed<Component>(type, comps.Where(c => Alive(c) && type.IsInstanceOfType(c)));
		public T[] GetComponents<T>() where T : Component => (T[])GetComponents(typeof(T));
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();
		public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			return Typed<Component>(type, found);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => (T[])GetComponentsInChildren(typeof(T), includeInactive);
		void Collect(Type type, bool inactive, List<Component> found)
		{
			if (!inactive && !activeInHierarchy) return;
			found.AddRange(comps.Where(c => Alive(c) && type.IsInstanceOfType(c)));
			foreach (Transform t in tr.children) t.gameObject.Collect(type, inactive, found);
		}
		// An array whose runtime type is type[] (so casts like (Rigidbody[]) work).
		static T[] Typed<T>(Type type, IEnumerable<Component> items)
		{
			Component[] src = items.ToArray();
			Array arr = Array.CreateInstance(type, src.Length);
			Array.Copy(src, arr, src.Length);
			return (T[])(object)arr;
		}

		public void SendMessage(string methodName, object value = null) => Messages.Send(this, methodName, value);

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
		public Camera camera => GetComponent<Camera>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
	}
}
