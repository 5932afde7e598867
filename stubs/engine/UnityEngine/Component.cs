// Stand-in for the Unity engine's Component, Behaviour and Transform (positions and angles add up plainly; no scaling of children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string t) => gameObject.tag == t;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string method, object arg = null) => gameObject.SendMessage(method, arg);
		public Collider collider => gameObject.collider;
		public Renderer renderer => gameObject.renderer;
		public Animation animation => gameObject.animation;
		public ParticleSystem particleSystem => gameObject.particleSystem;
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour mb) Engine.Sync(mb); }
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new();
		Transform _parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation;

		public Transform parent { get => _parent; set => SetParent(value); }
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		/// <summary>worldPositionStays (the default, as for parent =) keeps position and eulerAngles as they were.</summary>
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position, euler = eulerAngles;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays) { position = pos; eulerAngles = euler; }
			foreach (var b in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Engine.Sync(b);
		}

		public Vector3 position
		{
			// The parent's position plus localPosition, with the parent's rotation and scale
			// ignored, where Unity applies both to localPosition. Example: a parent at (1, 0, 0)
			// turned 90° about y and a child at local (0, 0, 1) gives (1, 0, 1) here.
			get => _parent == null ? localPosition : _parent.position + localPosition;
			set => localPosition = _parent == null ? value : value - _parent.position;
		}
		public Vector3 eulerAngles
		{
			// Angles simply add per axis here, where Unity composes the two rotations as
			// quaternions, so the results agree only for turns about a single axis.
			get => _parent == null ? localRotation.eulerAngles : _parent.eulerAngles + localRotation.eulerAngles;
			set => localRotation.eulerAngles = _parent == null ? value : value - _parent.eulerAngles;
		}

		/// <summary>"a/b/c" below this transform, inactive children included.</summary>
		public Transform Find(string path)
		{
			var p = path.Split('/', 2);
			foreach (var c in children)
				if (c.name == p[0] && (p.Length == 1 ? c : c.Find(p[1])) is Transform r) return r;
			return null;
		}
		public Transform FindChild(string path) => Find(path);
	}
}
