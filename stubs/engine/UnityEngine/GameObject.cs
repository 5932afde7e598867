// Stand-in for the Unity engine's GameObject (plain, no rendering): components, activation, lookups, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new();
		internal bool keep;
		internal Func<GameObject> prefab;
		public Transform transform { get; } = new Transform();
		public bool activeSelf { get; internal set; } = true;
		public string tag = "Untagged";

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeInHierarchy => !destroyed && prefab == null && activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			foreach (var b in GetComponentsInChildren<MonoBehaviour>(true)) Engine.Sync(b);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			// Awake and OnEnable run inside AddComponent here unless a scene builder or prefab
			// factory is running, which defers them until it finishes; Unity runs them inside
			// AddComponent whenever the object is active.
			if (c is MonoBehaviour mb) { Engine.behaviours.Add(mb); Engine.Sync(mb); }
			return c;
		}

		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		/// <summary>This object's and its descendants' components, depth first; active objects only unless includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy) return new T[0];
			return GetComponents<T>().Concat(transform.children.ToArray().SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
		}

		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		/// <summary>"name": the first active object of that name; "a/b/c": a path from an active root.</summary>
		public static GameObject Find(string path)
		{
			var p = path.TrimStart('/').Split('/', 2);
			if (p.Length == 1) return Engine.objects.FirstOrDefault(g => g.name == path && g.activeInHierarchy);
			foreach (var r in Engine.Roots())
				if (r.name == p[0] && r.transform.Find(p[1]) is Transform t && t.gameObject.activeInHierarchy) return t.gameObject;
			return null;
		}

		/// <summary>Calls the method (private ones too; with the argument if it takes one) on every MonoBehaviour of this active object.</summary>
		public void SendMessage(string method, object arg = null)
		{
			if (!activeInHierarchy) { Debug.Log("SendMessage " + method + ": " + name + " is inactive"); return; }
			bool found = false;
			foreach (var mb in GetComponents<MonoBehaviour>())
				if ((Engine.FindMethod(mb.GetType(), method, 1) ?? Engine.FindMethod(mb.GetType(), method, 0)) is var m && m != null)
				{
					found = true;
					Engine.Call(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
				}
			if (!found) Debug.Log("SendMessage " + method + " has no receiver on " + name);
		}
	}
}
