// The host program: starts the Menu scene, reads typed lines as a user's taps (see README) and after each
// runs about a second of frames and prints what changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

static class Program
{
	static Dictionary<string, string> shown = new Dictionary<string, string>();
	static string msg = "", page = "", target = "";
	static readonly object gate = new object();
	static readonly List<PosixSignalRegistration> stops = new List<PosixSignalRegistration>();
	static int urls, level = -1;

	static int Main()
	{
		EngineHost.Paced = true;
		EngineHost.Log = s => Console.WriteLine("log: " + s);
		Scenes.Register();
		Application.LoadLevel(0);
		EngineHost.Frame();
		EngineHost.RunSeconds(1);
		Print();
		// Ctrl-C or SIGTERM: save after the line being run, as at the end of input, then stop
		foreach (var signal in new[] { PosixSignal.SIGINT, PosixSignal.SIGTERM }) stops.Add(PosixSignalRegistration.Create(signal, c => Save()));
		string line;
		while ((line = Console.ReadLine()) != null) {
			var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			Console.WriteLine("> " + string.Join(" ", w));
			lock (gate) {
				float t = 1;
				try { t = Do(w); } catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
				EngineHost.RunSeconds(t);
				Print();
			}
			if (EngineHost.QuitCalled) { Console.WriteLine("quit"); break; }
		}
		Save();
		return 0;
	}

	static void Save() { lock (gate) if (Setting.isInit) Setting.SaveData(); }

	// the object at the longest run of words from w[i] that is a path; r: where the words after it start
	static GameObject Obj(string[] w, int i, out int r)
	{
		for (r = w.Length; r > i; r--)
			if (EngineHost.Find(Rest(w, i, r)) is GameObject g) return g;
		throw new Exception("no object at " + Rest(w, i));
	}
	static string Rest(string[] w, int i, int end = -1) => string.Join(" ", w[i..(end < 0 ? w.Length : end)]);
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static float Do(string[] w)
	{
		int r;
		if (w[0] == "wait") return F(w[1]);
		if (w[0] == "key") EngineHost.PressKey(Enum.Parse<KeyCode>(w[1], true));
		else if (w[0] == "notify") GoogleCloudMessagingManager.RaiseNotificationClick(Rest(w, 1));
		else if (w[0] == "set") {
			var g = Obj(w, 1, out r);
			if (g.GetComponent<UIPopupList>() is UIPopupList l) l.value = Rest(w, r);
			else (g.GetComponent<UILabel>() ?? throw new Exception("no label at " + g.name)).text = Rest(w, r);
		} else if (w[0] == "shoot") {
			GameObject ball = EngineHost.Find("Ball"), goal = EngineHost.Find("GoalTarget");
			if (goal == null) throw new Exception("no goal in this scene");
			// the goal mouth: the target's rectangle, x scale wide and z scale high
			Vector3 c = goal.transform.position, size = goal.transform.localScale, at = new Vector3(F(w[1]), F(w[2]), c.z);
			if (Mathf.Abs(at.x - c.x) > size.x / 2 || Mathf.Abs(at.y - c.y) > size.z / 2) throw new Exception("the ball misses the goal");
			var bs = ball.GetComponent<BallScript>();
			bs.goalPost = Array.IndexOf(w, "post") > 0; bs.hitWall = Array.IndexOf(w, "wall") > 0;
			ball.transform.position = at;
			goal.SendMessage("OnTriggerEnter", ball.collider);
		} else {
			var o = Obj(w, 0, out r);
			if (r == w.Length) throw new Exception("no method for " + o.name);
			if (r + 1 == w.Length) o.SendMessage(w[r]);
			else o.SendMessage(w[r], Arg(o, w[r], Rest(w, r + 1)));
		}
		return 1;
	}

	// the argument as the method takes it: a number, bool, enum or string from the text, else the object at that path
	static object Arg(GameObject o, string method, string text)
	{
		foreach (var mb in o.GetComponents<MonoBehaviour>())
			foreach (var mi in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (mi.Name == method && mi.GetParameters().Length == 1) {
					Type t = mi.GetParameters()[0].ParameterType;
					if (t.IsEnum) return Enum.Parse(t, text, true);
					if (t.IsPrimitive) return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
					if (t == typeof(string)) return text;
				}
		return (object)EngineHost.Find(text) ?? text;
	}

	static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	static string Text(Transform t, string path) => t.Find(path).GetComponent<UILabel>().text;

	// visible labels: active, not faded out, not in a closed popup nor in the message box (printed on its own)
	static void Labels(Transform t, Dictionary<string, string> now)
	{
		if (!t.gameObject.activeSelf || t.name == "MessageBox" || !Scenes.Open(t.gameObject)) return;
		var l = t.GetComponent<UILabel>();
		if (l != null && l.enabled && l.alpha > 0.01f) now[Path(t)] = l.text;
		foreach (Transform c in t) Labels(c, now);
	}

	static void Print()
	{
		if (Application.loadedLevel != level) Console.WriteLine("level: " + (level = Application.loadedLevel) + (level == 0 ? " (Menu)" : " (Game)"));
		var now = new Dictionary<string, string>();
		foreach (var g in Scenes.Roots) if (g != null) Labels(g.transform, now);
		foreach (var kv in now)
			if (shown.TryGetValue(kv.Key, out string old) ? old != kv.Value : kv.Value != "") Console.WriteLine(kv.Key + " = " + kv.Value);
		var gone = new SortedSet<string>();
		foreach (var k in shown.Keys) if (!now.ContainsKey(k)) gone.Add(k.Split('/')[0]);
		if (gone.Count > 0) Console.WriteLine("hidden: " + string.Join(", ", gone));
		shown = now;

		string m = "message: closed";
		var box = EngineHost.Find("MessageBox/Popup")?.transform;
		if (MessageBox.messageType != MessageBoxType.None && box != null && Scenes.Open(box.parent.gameObject) && box.parent.GetComponent<AnimatedAlpha>().alpha > 0) {
			m = "message: " + Text(box, "Text");
			foreach (string b in new[] { "ButtonOk", "ButtonCancel" })
				if (box.Find(b).gameObject.activeSelf) m += "  [" + b + ": " + Text(box, b + "/Text") + "]";
			if (box.Find("Waiting").gameObject.activeSelf) m += "  [waiting]";
		}
		if (m != msg) Console.WriteLine(msg = m);

		// the menu's page, or the game's score and practice choice
		string p = "";
		if (EngineHost.Find("MenuScript") is GameObject ms)
			p = "page: " + ms.GetComponent<MenuScript>().currentPage + " (footer " + EngineHost.Find("Footer").GetComponent<MenuFooter>().currentPage + ")";
		if (EngineHost.Find("GameScript")?.GetComponent<GameScript>() is GameScript gs) p = "score: " + gs.score + " after " + gs.shots + " shots";
		if (EngineHost.Find("PracticeGUI")?.GetComponent<PracticeGUI>() is PracticeGUI pg) p += ", practice: " + Text(pg.transform, "Container/" + pg.index);
		if (p != page && p != "") Console.WriteLine(p);
		page = p;

		// the moving target's centre in the Target mode, where OnTriggerEnter scores from
		string tp = "";
		const BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
		if (EngineHost.Find("GoalTarget")?.GetComponent<GoalTarget>() is GoalTarget gt && (bool)typeof(GoalTarget).GetField("targetActive", own).GetValue(gt)) {
			var v = (Vector2)typeof(GoalTarget).GetMethod("targetPoint", own).Invoke(gt, null);
			tp = string.Format(CultureInfo.InvariantCulture, "target: {0:0.00}, {1:0.00}", v.x, v.y);
		}
		if (tp != target && tp != "") Console.WriteLine(tp);
		target = tp;

		for (; urls < EngineHost.OpenedUrls.Count; urls++) Console.WriteLine("url opened: " + EngineHost.OpenedUrls[urls]);
	}
}
