// The host program: starts the Menu scene, reads typed lines as a user's taps (see README) and after each
// runs about a second of frames and prints what changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

static class Program
{
	static Dictionary<string, string> shown = new Dictionary<string, string>();
	static string msg = "", page = "";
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
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim() == "") continue;
			Console.WriteLine("> " + line.Trim());
			float t = 1;
			try { t = Do(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
			EngineHost.RunSeconds(t);
			Print();
			if (EngineHost.QuitCalled) { Console.WriteLine("quit"); break; }
		}
		return 0;
	}

	// the object named by the longest run of words from w[from] that is a path, and where the rest starts
	static GameObject Obj(string[] w, int from, out int rest)
	{
		for (rest = w.Length; rest > from; rest--) {
			GameObject g = EngineHost.Find(string.Join(" ", w, from, rest - from));
			if (g != null) return g;
		}
		throw new Exception("no object at " + (w.Length > from ? w[from] : "?"));
	}
	static string Rest(string[] w, int i) { return string.Join(" ", w, i, w.Length - i); }
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static float Do(string[] w)
	{
		int r;
		switch (w[0]) {
		case "wait": return F(w[1]);
		case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); return 1;
		case "set": {
			GameObject g = Obj(w, 1, out r);
			UIPopupList list = g.GetComponent<UIPopupList>();
			if (list != null) list.value = Rest(w, r);
			else if (g.GetComponent<UILabel>() != null) g.GetComponent<UILabel>().text = Rest(w, r);
			else throw new Exception("no label or popup list at " + g.name);
			return 1;
		}
		case "shoot": {
			GameObject ball = EngineHost.Find("Ball"), goal = EngineHost.Find("GoalTarget");
			if (ball == null || goal == null) throw new Exception("no ball or goal in this scene");
			BallScript bs = ball.GetComponent<BallScript>();
			bs.goalPost = Array.IndexOf(w, "post") > 0; bs.hitWall = Array.IndexOf(w, "wall") > 0;
			ball.transform.position = new Vector3(F(w[1]), F(w[2]), goal.transform.position.z);
			goal.SendMessage("OnTriggerEnter", ball.collider);
			return 1;
		}
		}
		GameObject o = Obj(w, 0, out r);
		if (r >= w.Length) throw new Exception("no method for " + o.name);
		if (r + 1 >= w.Length) o.SendMessage(w[r]);
		else {
			o.SendMessage(w[r], Arg(o, w[r], Rest(w, r + 1)));
		}
		return 1;
	}

	// the argument as the method's parameter takes it: a number, bool or enum from the text, else the object at
	// that path if there is one, else the text
	static object Arg(GameObject o, string method, string text)
	{
		foreach (MonoBehaviour mb in o.GetComponents<MonoBehaviour>())
			foreach (MethodInfo mi in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (mi.Name == method && mi.GetParameters().Length == 1) {
					Type t = mi.GetParameters()[0].ParameterType;
					if (t.IsEnum) return Enum.Parse(t, text, true);
					if (t.IsPrimitive) return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
					if (t == typeof(string)) return text;
				}
		return (object)EngineHost.Find(text) ?? text;
	}

	static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

	// visible labels: active, not inside a closed popup, not the message box (printed on its own)
	static void Labels(Transform t, Dictionary<string, string> now)
	{
		if (!t.gameObject.activeSelf || t.name == "MessageBox" || !Scenes.Open(t.gameObject)) return;
		UILabel l = t.GetComponent<UILabel>();
		if (l != null && l.enabled) now[Path(t)] = l.text;
		for (int i = 0; i < t.childCount; i++) Labels(t.GetChild(i), now);
	}

	static void Print()
	{
		if (Application.loadedLevel != level) {
			level = Application.loadedLevel;
			Console.WriteLine("level: " + level + (level == 0 ? " (Menu)" : " (Game)"));
		}
		var now = new Dictionary<string, string>();
		foreach (GameObject g in Scenes.Roots) if (g != null) Labels(g.transform, now);
		foreach (var kv in now)
			if (shown.TryGetValue(kv.Key, out string old) ? old != kv.Value : kv.Value != "") Console.WriteLine(kv.Key + " = " + kv.Value);
		shown = now;

		string m = "message: closed";
		GameObject box = EngineHost.Find("MessageBox/Popup");
		if (MessageBox.messageType != MessageBoxType.None && box != null) {
			m = "message: " + box.transform.Find("Text").GetComponent<UILabel>().text;
			foreach (string b in new[] { "ButtonOk", "ButtonCancel" }) {
				Transform bt = box.transform.Find(b);
				if (bt.gameObject.activeSelf) m += "  [" + b + ": " + bt.Find("Text").GetComponent<UILabel>().text + "]";
			}
			if (box.transform.Find("Waiting").gameObject.activeSelf) m += "  [waiting]";
		}
		if (m != msg) Console.WriteLine(msg = m);

		GameObject ms = EngineHost.Find("MenuScript"), ft = EngineHost.Find("Footer");
		string p = ms == null ? "" : "page: " + ms.GetComponent<MenuScript>().currentPage
			+ (ft == null ? "" : " (footer " + ft.GetComponent<MenuFooter>().currentPage + ")");
		GameObject gso = EngineHost.Find("GameScript");
		if (gso != null) { GameScript gs = gso.GetComponent<GameScript>(); p = "score: " + gs.score + " after " + gs.shots + " shots"; }
		GameObject pg = EngineHost.Find("PracticeGUI");
		if (pg != null) { var pr = pg.GetComponent<PracticeGUI>(); p += ", practice: " + pg.transform.Find("Container/" + pr.index).GetComponent<UILabel>().text; }
		if (p != page && p != "") Console.WriteLine(p);
		page = p;

		for (; urls < EngineHost.OpenedUrls.Count; urls++) Console.WriteLine("url opened: " + EngineHost.OpenedUrls[urls]);
	}
}
