using UnityEngine;
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Concurrent;

/// <summary>
/// The kept multiplayer object: talks to the multiplayer server (one text line a message, the protocol is written at
/// the top of stubs/server/GameServer.cs). Lines are read on a background thread and handled in Update.
/// </summary>
public class MultiPlayer : MonoBehaviour {

	public class Player {
		public string playerName = string.Empty;
		public int rank;
		public string country = string.Empty;
		public string avatar_url = string.Empty;
		public int skin;
	}

	public class Game {
		public string mode = string.Empty;
		public int stadium;
		public int coins;
		public Player opponentPlayer = new Player ();
	}

	public class ServerConnection {
		TcpClient client;
		StreamWriter writer;
		public ConcurrentQueue<string> lines = new ConcurrentQueue<string> ();

		public bool isConnected () {
			return client != null && client.Connected;
		}

		public bool Open (string host, int port) {
			Close ();
			TcpClient c = new TcpClient ();
			try {
				c.Connect (host, port);
			} catch (Exception) {
				c.Close ();
				return false;
			}
			client = c;
			writer = new StreamWriter (c.GetStream ());
			writer.NewLine = "\n";
			writer.AutoFlush = true;
			new Thread (Read) { IsBackground = true }.Start (c);
			return true;
		}

		public void Send (string line) {
			try {
				if (client != null) writer.WriteLine (line);
			} catch (Exception) {
			}
		}

		// Lines read after Close are dropped, so a closed connection is reported only when the server ends it.
		public void Close () {
			TcpClient c = client;
			client = null;
			if (c != null) c.Close ();
			lines.Clear ();
		}

		void Read (object o) {
			TcpClient c = (TcpClient)o;
			try {
				StreamReader reader = new StreamReader (c.GetStream ());
				string line;
				while ((line = reader.ReadLine ()) != null) {
					if (c == client) lines.Enqueue (line);
				}
			} catch (Exception) {
			}
			if (c == client) lines.Enqueue ("CLOSED");
		}
	}

	public ServerConnection Connection = new ServerConnection ();
	public Game CurrentGame = new Game ();
	public int roomId;
	public int[] roomCosts = new int[0];
	public MenuScript menuScript;
	public MultiPlayerMenu multiMenu;
	public GameObject roomPanel;
	public GameObject roomItem;
	public GameObject friendPanel;
	public GameObject friendItem;
	public bool roomsListed;
	public bool friendsListed;

	void Awake () {
		DontDestroyOnLoad (gameObject);
	}

	/// <summary>
	/// False when the server at GAME_MP_ADDRESS (host:port, default 127.0.0.1:7777) can't be reached; else sends the login.
	/// </summary>
	public bool Connect () {
		string address = Environment.GetEnvironmentVariable ("GAME_MP_ADDRESS");
		if (string.IsNullOrEmpty (address)) {
			address = "127.0.0.1:7777";
		}
		int colon = address.LastIndexOf (':');
		if (!Connection.Open (address.Substring (0, colon), int.Parse (address.Substring (colon + 1)))) {
			return false;
		}
		Connection.Send ("LOGIN|" + Setting.playerId + "|" + Setting.playerName + "|" + Setting.playerRank + "|29|" + Setting.country + "|" + Setting.avatar_url + "|" + Setting.currentSkin);
		return true;
	}

	// Also stops MenuScript's retry, so a cancelled or failed login stays closed.
	public void Disconnect () {
		Connection.Close ();
		if (menuScript != null) {
			menuScript.CancelInvoke ("ReConnect");
		}
	}

	public void SetName (string name) {
		Connection.Send ("NAME|" + name);
	}

	public void GetRoomList () {
		if (!roomsListed) {
			Connection.Send ("ROOMS");
		}
	}

	public void EnterRoom (int id) {
		roomId = id;
		Connection.Send ("ENTER|" + id + "|" + Setting.playerRank);
	}

	public void Escape () {
		Connection.Send ("ESCAPE");
	}

	public void SendPoints (int points) {
		Connection.Send ("SHOT|" + points);
	}

	void Update () {
		string line;
		while (Connection.lines.TryDequeue (out line)) {
			Handle (line.Split ('|'));
		}
	}

	void Handle (string[] m) {
		// In the Game scene the replies go to its GameMultiplayerMenu, in the menu to MenuScript and MultiPlayerMenu.
		GameObject gameMenuObj = GameObject.Find ("GameMultiplayerMenu");
		GameMultiplayerMenu gameMenu = gameMenuObj == null ? null : gameMenuObj.GetComponent<GameMultiplayerMenu> ();
		if (gameMenu == null) {
			// An error replaces the wait message instead of queueing behind it.
			if (m [0] == "OK") {
				menuScript.Login ();
			} else if (m [0] == "UPDATE") {
				menuScript.MPUpdate ();
			} else if (m [0] == "ERROR") {
				MessageBox.DismissAll ();
				menuScript.MPError (m.Length > 1 ? m [1] : string.Empty);
			} else if (m [0] == "NOTICE") {
				menuScript.ServerMessage (m [1]);
			} else if (m [0] == "CLOSED") {
				menuScript.ConError ();
			} else if (m [0] == "ROOMS") {
				ListRooms (m);
			}
		}
		if (m [0] == "MATCH") {
			CurrentGame.mode = m [1];
			CurrentGame.stadium = int.Parse (m [2]);
			CurrentGame.coins = int.Parse (m [3]);
			CurrentGame.opponentPlayer.playerName = m [4];
			CurrentGame.opponentPlayer.rank = int.Parse (m [5]);
			CurrentGame.opponentPlayer.country = m [6];
			CurrentGame.opponentPlayer.avatar_url = m [7];
			CurrentGame.opponentPlayer.skin = int.Parse (m [8]);
			if (gameMenu != null) {
				gameMenu.MultiPlay ();
			} else {
				multiMenu.MultiPlay ();
			}
		} else if (m [0] == "ESCAPED") {
			if (gameMenu != null) {
				gameMenu.EscapeUser ();
			} else {
				multiMenu.EscapeUser ();
			}
		} else if (m [0] == "RESULT" && gameMenu != null) {
			// The winner gains the stake, the loser loses it; a draw is a loss for both and moves no coins.
			gameMenu.isWinnerMe = m [1] == "win";
			if (gameMenu.isWinnerMe) {
				Setting.lastCoins += CurrentGame.coins;
			} else if (m [2] != m [3]) {
				Setting.lastCoins -= CurrentGame.coins;
			}
			Setting.SaveData ();
			gameMenu.FinishGame ();
		}
	}

	/// <summary>
	/// One item a room, cloned from roomItem under roomPanel and named by the room id; its children "Label" (name) and "Cost" (stake)
	/// are labels, and its tappable child's parent name is the id that MultiPlayerMenu.EnterRoom reads.
	/// </summary>
	void ListRooms (string[] m) {
		roomCosts = new int[m.Length - 1];
		for (int i = 0; i < roomCosts.Length; i++) {
			string[] room = m [i + 1].Split (',');
			roomCosts [i] = int.Parse (room [1]);
			Transform item = roomPanel.transform.Find (i.ToString ());
			if (item == null) {
				item = (Instantiate (roomItem) as GameObject).transform;
				item.parent = roomPanel.transform;
				item.gameObject.name = i.ToString ();
			}
			item.gameObject.SetActive (true);
			item.Find ("Label").GetComponent<UILabel> ().text = Localization.Get (room [0].ToLower ()).ToUpper ();
			item.Find ("Cost").GetComponent<UILabel> ().text = room [1];
		}
		UIGrid grid = roomPanel.GetComponent<UIGrid> ();
		if (grid != null) {
			grid.Reposition ();
		}
		roomsListed = true;
	}
}
