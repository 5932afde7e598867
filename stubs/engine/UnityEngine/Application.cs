// Stand-in for the Unity engine's Application, Time, Screen, Input, Debug and Resources, answering for the simulated player.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android }
	public enum SystemLanguage { English, Turkish }
	public enum ScreenOrientation { Portrait, LandscapeLeft }
	public enum KeyCode { None, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	public static class Application
	{
		/// <summary>
		/// Always Android here, whatever the host machine is, where Unity reports the platform the
		/// player actually runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static int targetFrameRate = 60;
		public static int loadedLevel { get; internal set; }

		/// <summary>The level loads at the end of the current frame.</summary>
		public static void LoadLevel(int index) => Engine.pendingLevel = index;
		public static void LoadLevel(string name) { int i = Engine.LevelIndex(name); if (i >= 0) LoadLevel(i); }
		public static AsyncOperation LoadLevelAsync(int index)
		{
			var op = new AsyncOperation { level = index };
			Engine.asyncOps.Add(op);
			return op;
		}
		public static AsyncOperation LoadLevelAsync(string name) => LoadLevelAsync(Engine.LevelIndex(name));
		public static void Quit() { EngineHost.QuitCalled = true; Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; } = 1f / 60;
		public static float time => (float)Engine.now;
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width = 720, height = 1280;
		public static ScreenOrientation orientation;
	}

	public static class Input
	{
		/// <summary>True during the frame after EngineHost.PressKey(key).</summary>
		public static bool GetKeyUp(KeyCode key) => Engine.keysNow.Contains(key);
	}

	public static class Debug
	{
		public static void Log(object message) => EngineHost.Log?.Invoke(message?.ToString() ?? "Null");
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new();

		/// <summary>Resources/&lt;path&gt;.txt → TextAsset; a registered prefab → its inactive template; "Sounds/…" → AudioClip; else a blank Texture2D named by the path.</summary>
		public static Object Load(string path)
		{
			// A path with no text file, prefab or sound behind it still gives an object here, a
			// blank Texture2D named by the path, where Unity's Resources.Load gives null.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			if (cache.TryGetValue(path, out var o)) return o;
			if (Engine.prefabs.TryGetValue(path, out var build))
			{
				var t = new GameObject(path) { prefab = build };
				Engine.objects.Remove(t);
				o = t;
			}
			else if (path.StartsWith("Sounds/")) o = new AudioClip { name = path };
			else o = new Texture2D { name = path };
			return cache[path] = o;
		}
	}
}
