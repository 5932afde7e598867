// Stand-in for the game's servers on 127.0.0.1: the HTTP API (userNew.php, pushNew.php) and the multiplayer server; players in memory.
//
// Multiplayer protocol: TCP, one UTF-8 text line a message ending in "\n", fields split by '|'.
// client -> server, and what the server answers:
//   LOGIN|playerId|name|rank|version|country|avatar_url|skin
//                   OK, or UPDATE (version below the minimum), or ERROR|text (no player id);
//                   after OK, NOTICE|text when the server has a notice
//   ROOMS           ROOMS|Amateur,100|SemiPro,250|Professional,500|Champions,1000|SuperStars,2500   (room id = place, from 0)
//   ENTER|roomId|rank  waits in the room with the player's current rank; the first two waiting in a room are paired and each gets the other's profile:
//                   MATCH|mode|stadium|stake|name|rank|country|avatar_url|skin   (mode Skill, Target or Dribbling by room; stadium = room id)
//   ESCAPE          leaves the room or the match; the other player gets ESCAPED (a closed connection does the same)
//   NAME|name       the name the opponent will see
//   SHOT|points     a shot's points in the match; when both have sent 5, each gets
//                   RESULT|win|myPoints|otherPoints or RESULT|lose|myPoints|otherPoints (more points wins; a draw is lose for both)
// A command before login, an unknown room or an unknown command is answered ERROR|text.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

public sealed class ServerOptions {
	public int MinimumVersion;
	public bool Promotion;
	public bool EndGameAd;
	public string Notice;
}

public sealed class GameServer : IDisposable {
	static readonly string[] RoomNames = { "Amateur", "SemiPro", "Professional", "Champions", "SuperStars" };
	static readonly int[] Stakes = { 100, 250, 500, 1000, 2500 };
	static readonly string[] Modes = { "Skill", "Target", "Dribbling" };
	static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

	class Account {
		public string Name = "", Avatar = "", Country = "";
		public DateTime LastDay;
	}

	class Client {
		public TcpClient Tcp;
		public StreamWriter Out;
		public string Id, Name, Rank, Country, Avatar, Skin;
		public int Room = -1, Points, Shots;
		public Client Opponent;
		public void Send(string line) {
			try { Out.WriteLine(line); } catch (Exception) { }
		}
	}

	readonly ServerOptions options;
	readonly int httpPort;
	readonly HttpListener http = new HttpListener();
	readonly TcpListener tcp;
	readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
	readonly Dictionary<string, string> pushTokens = new Dictionary<string, string>();
	readonly List<Client> clients = new List<Client>();
	readonly List<Client> waiting = new List<Client>();
	readonly object gate = new object();

	public GameServer(int httpPort, int tcpPort, ServerOptions options) {
		this.options = options ?? new ServerOptions();
		this.httpPort = httpPort;
		http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
		http.Start();
		tcp = new TcpListener(IPAddress.Loopback, tcpPort);
		tcp.Start();
		new Thread(ServeHttp) { IsBackground = true }.Start();
		new Thread(ServeTcp) { IsBackground = true }.Start();
	}

	public void Dispose() {
		http.Close();
		tcp.Stop();
		lock (gate) foreach (Client c in clients) c.Tcp.Close();
	}

	// ---- HTTP ----

	void ServeHttp() {
		while (true) {
			HttpListenerContext ctx;
			try { ctx = http.GetContext(); } catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
		}
	}

	void Answer(HttpListenerContext ctx) {
		try {
			string path = ctx.Request.Url.AbsolutePath;
			byte[] body = BlankPng;
			if (path != "/endgame.png") {
				NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
				string text = path == "/userNew.php" && form["cmd"] == "info" ? UserInfo(form) : path == "/pushNew.php" ? Push(form) : null;
				if (text == null) ctx.Response.StatusCode = 404;
				body = Encoding.UTF8.GetBytes(text ?? "not found");
			}
			ctx.Response.OutputStream.Write(body);
			ctx.Response.Close();
		} catch (Exception) { }
	}

	static string Md5(string s) {
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
	}

	static string Json(params string[] pairs) {
		Dictionary<string, string> d = new Dictionary<string, string>();
		for (int i = 0; i < pairs.Length; i += 2) d[pairs[i]] = pairs[i + 1];
		return JsonSerializer.Serialize(d);
	}

	string UserInfo(NameValueCollection f) {
		string id = f["player_id"] ?? "";
		if (f["secure_code"] != Md5("YOUR_SECRET_SALT" + id))
			return Json("error", "wrong secure code") + "|{}|{}";
		bool first, daily;
		Account a;
		lock (gate) {
			if (id == "") id = Guid.NewGuid().ToString("N").Substring(0, 12);
			first = !accounts.TryGetValue(id, out a);
			if (first) accounts[id] = a = new Account { Country = f["lang"] == "Turkish" ? "TR" : "US" };
			daily = a.LastDay != DateTime.Today;
			a.LastDay = DateTime.Today;
			if (!string.IsNullOrEmpty(f["name"])) a.Name = f["name"];
			if (a.Name == "") a.Name = "Player";
			if (f["avatar_url"] != null) a.Avatar = f["avatar_url"];
		}
		int.TryParse(f["version"], out int version);
		bool update = version < options.MinimumVersion;
		return Json("playerId", id, "facebook_id", "", "name", a.Name, "avatar_url", a.Avatar, "country", a.Country,
				"daily", daily ? "1" : "0", "free", first ? "3" : "0", "promotion", options.Promotion ? "1" : "0")
			+ "|" + Json("update", update ? "true" : "false", "message", update ? "A new version of the game is out. Update now?" : "")
			+ "|" + Json("is_admob_enabled", "1", "admob_show_frequency", "3", "firstPushTime", "86400", "secondPushTime", "604800",
				"endGameAdEnabled", options.EndGameAd ? "1" : "0", "endGameAdImageUrl", "http://127.0.0.1:" + httpPort + "/endgame.png",
				"endGameAdTargetUrl", "https://game.example/offer");
	}

	string Push(NameValueCollection f) {
		lock (gate) pushTokens[f["player_id"] ?? ""] = f["token"];
		return "ok";
	}

	// ---- multiplayer ----

	void ServeTcp() {
		while (true) {
			TcpClient t;
			try { t = tcp.AcceptTcpClient(); } catch (Exception) { return; }
			new Thread(() => Serve(t)) { IsBackground = true }.Start();
		}
	}

	void Serve(TcpClient t) {
		Client c = new Client { Tcp = t, Out = new StreamWriter(t.GetStream()) { AutoFlush = true, NewLine = "\n" } };
		lock (gate) clients.Add(c);
		try {
			StreamReader input = new StreamReader(t.GetStream());
			string line;
			while ((line = input.ReadLine()) != null)
				lock (gate) Command(c, line.Split('|'));
		} catch (Exception) { }
		lock (gate) {
			Leave(c);
			clients.Remove(c);
		}
		t.Close();
	}

	void Command(Client c, string[] m) {
		string arg = m.Length > 1 ? m[1] : "";
		if (m[0] == "LOGIN") {
			if (m.Length < 8 || arg == "") {
				c.Send("ERROR|Login failed: no player id.");
				return;
			}
			c.Id = arg; c.Name = m[2]; c.Rank = m[3]; c.Country = m[5]; c.Avatar = m[6]; c.Skin = m[7];
			int.TryParse(m[4], out int version);
			if (version < options.MinimumVersion) {
				c.Send("UPDATE");
				return;
			}
			c.Send("OK");
			if (!string.IsNullOrEmpty(options.Notice)) c.Send("NOTICE|" + options.Notice);
		}
		else if (c.Id == null) c.Send("ERROR|Not logged in.");
		else if (m[0] == "ROOMS") {
			string rooms = "ROOMS";
			for (int i = 0; i < Stakes.Length; i++) rooms += "|" + RoomNames[i] + "," + Stakes[i];
			c.Send(rooms);
		}
		else if (m[0] == "NAME") c.Name = arg;
		else if (m[0] == "ESCAPE") Leave(c);
		else if (m[0] == "ENTER") {
			if (!int.TryParse(arg, out int room) || room < 0 || room >= Stakes.Length) {
				c.Send("ERROR|No such room.");
				return;
			}
			Leave(c);
			c.Room = room;
			if (m.Length > 2) c.Rank = m[2];
			Client other = waiting.Find(o => o.Room == room);
			if (other == null) {
				waiting.Add(c);
				return;
			}
			waiting.Remove(other);
			c.Opponent = other; other.Opponent = c;
			c.Points = c.Shots = other.Points = other.Shots = 0;
			string game = "MATCH|" + Modes[room % 3] + "|" + room + "|" + Stakes[room] + "|";
			other.Send(game + Profile(c));
			c.Send(game + Profile(other));
		}
		else if (m[0] == "SHOT") {
			Client o = c.Opponent;
			if (o == null || c.Shots >= 5) return;
			int.TryParse(arg, out int points);
			c.Points += points;
			c.Shots++;
			if (c.Shots == 5 && o.Shots == 5) {
				c.Send(Result(c, o));
				o.Send(Result(o, c));
				c.Opponent = o.Opponent = null;
				c.Room = o.Room = -1;
			}
		}
		else c.Send("ERROR|Unknown command.");
	}

	static string Profile(Client c) {
		return c.Name + "|" + c.Rank + "|" + c.Country + "|" + c.Avatar + "|" + c.Skin;
	}

	static string Result(Client me, Client other) {
		return "RESULT|" + (me.Points > other.Points ? "win" : "lose") + "|" + me.Points + "|" + other.Points;
	}

	// for tests: whether the player waits in a room
	internal bool IsWaiting(string playerId) {
		lock (gate) return waiting.Exists(c => c.Id == playerId);
	}

	void Leave(Client c) {
		waiting.Remove(c);
		Client o = c.Opponent;
		if (o != null) {
			o.Send("ESCAPED");
			o.Opponent = null;
			o.Room = -1;
		}
		c.Opponent = null;
		c.Room = -1;
	}
}
