// Stand-in for the Unity engine's PlayerPrefs: kept as JSON in the file PLAYERPREFS_FILE (default playerprefs.txt), or in memory only after EngineHost.Reset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// Each value is kept as text behind its type letter: i (int), f (float), s (string).
		static Dictionary<string, string> values;
		static bool memoryOnly;
		static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string f && f != "" ? f : "playerprefs.txt";
		static Dictionary<string, string> Values => values ??= !memoryOnly && File.Exists(FilePath)
			? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

		internal static void ResetInMemory() { memoryOnly = true; values = null; }

		public static void SetInt(string key, int value) => Set(key, "i" + value);
		public static void SetFloat(string key, float value) => Set(key, "f" + value.ToString(CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, "s" + value);
		public static int GetInt(string key, int def = 0) => Get(key, 'i') is string v ? int.Parse(v) : def;
		public static float GetFloat(string key, float def = 0) => Get(key, 'f') is string v ? float.Parse(v, CultureInfo.InvariantCulture) : def;
		public static string GetString(string key, string def = "") => Get(key, 's') ?? def;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() { if (!memoryOnly) File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

		static string Get(string key, char type) => Values.TryGetValue(key, out var v) && v[0] == type ? v.Substring(1) : null;
		static void Set(string key, string value) { Values[key] = value; Save(); }
	}
}
