// Stand-in for the engine (UnityEngine.Component): what every component has.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, running, started;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		/// <summary>
		/// The tag strings are compared as they are, while Unity reports an error when the tag is
		/// not defined.
		/// </summary>
		public bool CompareTag(string t) => go.tag == t;

		public Rigidbody rigidbody => go.rigidbody;
		public Renderer renderer => go.renderer;
		public AudioSource audio => go.audio;
		public Collider collider => go.collider;
		public Camera camera => go.camera;
		public ParticleSystem particleSystem => go.particleSystem;

		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
	}
}
