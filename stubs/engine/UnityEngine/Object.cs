// Stand-in for the Unity engine's Object and plain assets: names, destruction (a destroyed object equals null), Instantiate, DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; } = "";

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		/// <summary>Done at the end of the frame (or after the delay).</summary>
		public static void Destroy(Object obj, float delay = 0) => Engine.destroyQueue.Add((obj, Engine.now + delay));
		/// <summary>For a root object.</summary>
		public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).keep = true;

		/// <summary>A registered prefab's template runs its factory; another GameObject is cloned as a new root: names, active flags,
		/// local transforms, components with their fields copied, references into the original re-pointed to the clone.</summary>
		public static Object Instantiate(Object original)
		{
			var go = (GameObject)original;
			if (go.prefab != null) return Engine.Deferred(go.prefab);
			var map = new Dictionary<Object, Object>();
			return Engine.Deferred(() =>
			{
				var clone = CloneTree(go, null, map);
				foreach (var p in map)
					if (p.Key is Component src && !(src is Transform))
					{
						if (src is Behaviour b) ((Behaviour)p.Value).enabled = b.enabled;
						for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
							foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
								f.SetValue(p.Value, f.GetValue(src) is Object o && map.TryGetValue(o, out var n) ? n : f.GetValue(src));
					}
				return clone;
			});
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name) { tag = src.tag, activeSelf = src.activeSelf };
			Transform t = dst.transform, s = src.transform;
			map[src] = dst;
			map[s] = t;
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			foreach (var c in src.components)
				if (!(c is Transform)) map[c] = dst.AddComponent(c.GetType());
			foreach (Transform ch in s) CloneTree(ch.gameObject, t, map);
			return dst;
		}
	}

	public class TextAsset : Object { public string text; }
	public class Texture : Object { }
	/// <summary>A blank picture; bytes holds what a download gave.</summary>
	public class Texture2D : Texture { public byte[] bytes; }
	/// <summary>A placeholder named by its Resources path.</summary>
	public class AudioClip : Object { }

	/// <summary>Keeps what was set on it so it can be read back.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new();
		public Color color = Color.white;
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetTexture(string prop, Texture t) => props[prop] = t;
		/// <summary>Kept under the name "#id".</summary>
		public void SetTexture(int id, Texture t) => props["#" + id] = t;
		public Texture GetTexture(string prop) => props.GetValueOrDefault(prop) as Texture;
		public Texture GetTexture(int id) => GetTexture("#" + id);
		public void SetTextureScale(string prop, Vector2 s) => props["scale" + prop] = s;
		public void SetTextureOffset(string prop, Vector2 o) => props["offset" + prop] = o;
		public Vector2 GetTextureScale(string prop) => props.GetValueOrDefault("scale" + prop) is Vector2 v ? v : Vector2.one;
		public Vector2 GetTextureOffset(string prop) => props.GetValueOrDefault("offset" + prop) is Vector2 v ? v : Vector2.zero;
	}

	public class HideInInspector : Attribute { }
}
