// Stand-in for the Unity engine's player loop: life cycle, frames on a simulated clock, invokes, coroutines, destruction, level loading; EngineHost is its face to the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static bool Paced;
		public static List<string> OpenedUrls = new();
		public static bool QuitCalled;
		public static Action<string> Log = Console.WriteLine;
		/// <summary>Exceptions thrown by scripts, which are logged and swallowed as Unity does.</summary>
		public static List<string> Errors = new();

		public static void RegisterLevel(int index, string name, Action build) => Engine.levels[index] = (name, build);
		public static void RegisterPrefab(string name, Func<GameObject> build) => Engine.prefabs[name] = build;
		public static void PressKey(KeyCode key) => Engine.keysPressed.Add(key);
		public static void Frame() => Engine.Frame();
		public static void RunSeconds(float seconds)
		{
			double end = Engine.now + seconds - 1e-6;
			for (int n = 0; Engine.now < end && (Time.timeScale > 0 || n < seconds * 60); n++) Engine.Frame();
		}

		/// <summary>"a/b/c" from a root object, inactive objects included.</summary>
		public static GameObject Find(string path)
		{
			var p = path.TrimStart('/').Split('/', 2);
			foreach (var r in Engine.Roots())
				if (r.name == p[0] && (p.Length == 1 ? r.transform : r.transform.Find(p[1])) is Transform t) return t.gameObject;
			return p.Length == 1 ? Engine.objects.FirstOrDefault(g => g.name == p[0]) : null;
		}

		public static void Reset()
		{
			foreach (var g in Engine.objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
			foreach (IList l in new IList[] { Engine.objects, Engine.behaviours, Engine.invokes, Engine.coroutines, Engine.destroyQueue,
				Engine.pending, Engine.asyncOps, OpenedUrls, Errors }) l.Clear();
			Engine.now = 0; Engine.pendingLevel = -1; Time.frameCount = 0; Time.timeScale = 1;
			QuitCalled = false; Application.loadedLevel = 0;
			PlayerPrefs.ResetInMemory();
			PluginStandIn.Reset();
			Localization.language = "English";
			UIPopupList.current = null;
		}
	}

	internal static class Engine
	{
		internal class Inv { public MonoBehaviour mb; public string name; public double at; public float rate; public bool dead; }

		internal static readonly List<GameObject> objects = new();
		internal static readonly List<MonoBehaviour> behaviours = new(), pending = new();
		internal static readonly List<Inv> invokes = new();
		internal static readonly List<Coroutine> coroutines = new();
		internal static readonly List<(Object obj, double at)> destroyQueue = new();
		internal static readonly List<AsyncOperation> asyncOps = new();
		internal static readonly Dictionary<int, (string name, Action build)> levels = new();
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new();
		internal static HashSet<KeyCode> keysPressed = new(), keysNow = new();
		internal static double now;
		internal static int defer, pendingLevel = -1;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		static double pacedAt;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();

		internal static GameObject[] Roots() => objects.Where(g => g.transform.parent == null).ToArray();

		/// <summary>An instance method by name and parameter count, private ones and base classes' included.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out var m)) return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return methods[(type, name, args)] = m;
		}

		internal static void Call(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Fail(e.InnerException); }
			catch (ArgumentException e) { Fail(e); }
		}
		internal static void Call(MonoBehaviour mb, string name)
		{
			if (FindMethod(mb.GetType(), name, 0) is MethodInfo m) Call(mb, m, null);
		}
		static void Fail(Exception e)
		{
			EngineHost.Errors.Add(e.ToString());
			Debug.Log(e.ToString());
		}

		/// <summary>Brings Awake/OnEnable/OnDisable in line with the behaviour's state; Awake waits while a builder runs.</summary>
		internal static void Sync(MonoBehaviour b)
		{
			bool active = !b.destroyed && b.gameObject.activeInHierarchy;
			if (active && !b.awoken)
			{
				if (defer > 0) { pending.Add(b); return; }
				b.awoken = true;
				Call(b, "Awake");
				active = !b.destroyed && b.gameObject.activeInHierarchy;
			}
			bool on = active && b.awoken && b.enabled;
			if (on != b.onEnabled) { b.onEnabled = on; Call(b, on ? "OnEnable" : "OnDisable"); }
			if (!active) StopCoroutines(b);
		}

		/// <summary>Runs a scene builder or prefab factory, then the Awake/OnEnable it deferred, in the order the components were added.</summary>
		internal static GameObject Deferred(Func<GameObject> build)
		{
			defer++;
			try { return build(); }
			finally
			{
				if (--defer == 0)
					while (pending.Count > 0)
					{
						var list = pending.ToArray();
						pending.Clear();
						foreach (var b in list) Sync(b);
					}
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform ch in g.transform) DestroyNow(ch.gameObject);
				foreach (var c in g.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				g.transform.destroyed = g.destroyed = true;
				g.transform.parent?.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour b)
				{
					if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
					if (b.awoken) Call(b, "OnDestroy");
					behaviours.Remove(b);
					StopCoroutines(b);
					invokes.RemoveAll(i => i.mb == b && (i.dead = true));
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string name)
		{
			if (e == null) return null;
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) { Debug.Log("Coroutine not started: " + mb.name + " is inactive"); return null; }
			var co = new Coroutine { mb = mb, name = name };
			co.stack.Push(e);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb) => coroutines.ForEach(c => c.done |= c.mb == mb);

		// Runs the coroutine up to its next yield; a yielded IEnumerator runs nested at once.
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Fail(e); co.done = true; return; }
				if (co.done) return;
				if (!more) { co.stack.Pop(); co.done = co.stack.Count == 0; continue; }
				if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = top.Current;
				co.frame = Time.frameCount;
				co.until = top.Current is WaitForSeconds w ? now + w.seconds - 1e-6 : 0;
				return;
			}
		}

		/// <summary>
		/// WaitForEndOfFrame falls to the last case, so it resumes on the next frame after Update
		/// rather than at the end of the frame it was yielded in, as Unity does.
		/// </summary>
		static bool Ready(Coroutine co) => co.wait switch
		{
			WaitForSeconds _ => now >= co.until,
			WWW w => w.isDone,
			AsyncOperation a => a.isDone,
			Coroutine c => c.done,
			_ => Time.frameCount > co.frame,
		};

		internal static void Frame()
		{
			Time.frameCount++;
			// deltaTime is always timeScale/60 and the clock advances by exactly that much,
			// whatever real time has passed, where Unity measures the real time between frames.
			Time.deltaTime = Time.timeScale / 60f;
			now += Time.deltaTime;
			keysNow = keysPressed;
			keysPressed = new();

			var snap = behaviours.ToArray();
			foreach (var b in snap)
				if (b.onEnabled && !b.started) { b.started = true; Call(b, "Start"); }
			// FixedUpdate runs once a frame, right after every Update, where Unity runs it on its
			// own fixed time step, before Update, zero or more times in a frame.
			foreach (var name in new[] { "Update", "FixedUpdate" })
				foreach (var b in snap)
					if (b.onEnabled && b.started) Call(b, name);

			foreach (var inv in invokes.ToArray())
				for (int n = 0; !inv.dead && now >= inv.at - 1e-6 && n < 100; n++)
				{
					if (inv.rate < 0) { inv.dead = true; invokes.Remove(inv); }
					else inv.at += Math.Max(inv.rate, 1e-4);
					if (FindMethod(inv.mb.GetType(), inv.name, 0) is MethodInfo m) Call(inv.mb, m, null);
					else Debug.Log("Invoke: no method " + inv.name);
				}

			foreach (var co in coroutines.ToArray())
			{
				co.done |= co.mb.destroyed || !co.mb.gameObject.activeInHierarchy;
				if (!co.done && Ready(co)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);

			foreach (var b in behaviours.ToArray())
				if (b.onEnabled && b.started) Call(b, "LateUpdate");

			foreach (var d in destroyQueue.ToArray())
				if (now >= d.at - 1e-6) { destroyQueue.Remove(d); DestroyNow(d.obj); }

			foreach (var op in asyncOps)
				if ((op.progress = Math.Min(0.9f, op.progress + 0.3f)) >= 0.9f && pendingLevel < 0) pendingLevel = op.level;
			if (pendingLevel >= 0) LoadLevel();

			if (EngineHost.Paced)
			{
				double next = pacedAt + 1.0 / 60, cur = clock.Elapsed.TotalSeconds;
				if (next > cur) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(next - cur));
				pacedAt = Math.Max(next, cur - 0.1);
			}
		}

		// Destroys every object not kept by DontDestroyOnLoad, then builds the level.
		static void LoadLevel()
		{
			int level = pendingLevel;
			pendingLevel = -1;
			foreach (var r in Roots()) if (!r.keep) DestroyNow(r);
			Application.loadedLevel = level;
			Deferred(() => { levels[level].build(); return null; });
			foreach (var op in asyncOps) op.isDone = (op.progress = op.level == level ? 1 : op.progress) == 1;
			asyncOps.RemoveAll(o => o.isDone);
		}

		internal static int LevelIndex(string name)
		{
			foreach (var l in levels) if (l.Value.name == name) return l.Key;
			Debug.Log("No level " + name);
			return -1;
		}
	}
}
