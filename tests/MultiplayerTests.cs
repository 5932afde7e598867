/*
 * Drives the multiplayer menu and game against GameServer on loopback. Serve picks free ports and
 * points the game at the TCP port through GAME_MP_ADDRESS. Rival logs in as r1 and reads the
 * server's lines with a five-second timeout, and Start seeds PlayerPrefs and loads scene 0. ToGame
 * and Play follow the usual path: rooms listed, room 0 entered by both players, level 1 loaded,
 * then five shots each until the server's RESULT. Dispose closes the rival and the server before
 * the base cleanup.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// Multiplayer against the server stand-in; the other player is a plain TCP client here.
public class MultiplayerTests : SceneTest
{
	const string O = "MultiPlayerMenu/Searching/OpponentProfile/", F = "GameMultiplayerMenu/Finish";
	GameServer server;
	int port;
	TcpClient rival;
	StreamReader rin;
	StreamWriter rout;

	void Serve(ServerOptions o = null)
	{
		// The TCP port is kept for Rival and the game; the HTTP port is a second free port.
		port = FreePort();
		Environment.SetEnvironmentVariable("GAME_MP_ADDRESS", "127.0.0.1:" + port);
		server = new GameServer(FreePort(), port, o);
	}

	void Rival()
	{
		rival = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 };
		rin = new StreamReader(rival.GetStream());
		rout = new StreamWriter(rival.GetStream()) { AutoFlush = true };
		// Fields are id, name, rank 3, version 29, country TR, an empty avatar and skin 4; ToGame
		// reads the rank and country back from the game's opponent panel.
		Say("LOGIN|r1|Rival|3|29|TR||4");
		// ReadLine waits at most ReceiveTimeout, and an expired wait throws an IOException, so a
		// missing line fails the test instead of hanging it.
		Assert.Equal("OK", rin.ReadLine());
	}

	void Say(string line) { rout.WriteLine(line); }

	// the game waits in a room, then leaves it
	void AssertLeaves(Action leave) { WaitFor(() => server.IsWaiting("p1")); leave(); WaitFor(() => !server.IsWaiting("p1")); }

	static void Start(int coins, string id = "p1")
	{
		// An empty id is passed only by the error case, to make the server refuse the login.
		PlayerPrefs.SetString("playerId", id);
		PlayerPrefs.SetInt("lastCoins", coins);
		PlayerPrefs.SetInt("loginBonusGoogle", 1);
		Setting.isInit = false;
		MessageBox.messageType = MessageBoxType.None;
		Load(0);
	}

	/// <summary>
	/// null while no message is open, so WaitFor and Assert.Null can test for no message at all.
	/// </summary>
	static string Message => MessageBox.messageType == MessageBoxType.None ? null : Text("MessageBox/Popup/Text");

	static void Rooms()
	{
		Tap("MenuScript", "BtnMulti");
		// The test waits on multiMode and then on roomsListed instead of for a fixed time, because
		// both taps start work that ends on the server's answers.
		WaitFor(() => Setting.multiMode);
		Tap("MenuScript", "BtnPlay");
		WaitFor(() => Get<MultiPlayer>("MultiPlayer").roomsListed);
	}

	static void Enter(int room) { Tap("MultiPlayerMenu", "EnterRoom", Find("MultiPlayerMenu/Rooms/RoomPanel/" + room + "/Button")); }

	// a match found in the menu: the opponent shown, the pot filled, the Game level loaded
	void ToGame(int lost)
	{
		Serve();
		Rival();
		PlayerPrefs.SetInt("multiplayerLostCount", lost);
		Start(1000);
		Rooms();
		Enter(0);
		// The game entered first and waits, so the rival's ENTER pairs them and the rival receives
		// the game player's profile: Local Player, rank 1, empty country and avatar, and skin 0.
		Say("ENTER|0");
		Assert.Equal("MATCH|Skill|0|100|Local Player|1|||0", rin.ReadLine());
		WaitFor(() => Text(O + "PlayerName") == "Rival");
		Assert.Equal("3", Text(O + "LevelStar/LevelNo"));
		Assert.Equal("flags/TR", Get<UITexture>(O + "Flag").mainTexture.name);
		Assert.Equal("Texture/siyah/5s", Get<UITexture>(O + "ProfilePhoto").mainTexture.name);
		Run(4);
		// The pot of 200 is twice the 100 stake, and the header's 900 is the 1000 coins less that
		// stake.
		Assert.Equal("200", Text("MultiPlayerMenu/Searching/TotalCoin/TotalCoinLabel"));
		Assert.Equal("900", Text("MultiPlayerMenu/Searching/Header/CoinLabel"));
		WaitFor(() => Application.loadedLevel == 1);
	}

	// five shots each (points a shot), the result from the server, the finish screen played out
	void Play(int mine, int theirs)
	{
		Run(1);
		var gs = Get<GameScript>("GameScript");
		for (int i = 0; i < 5; i++) {
			// Each round, the game's shot is worth mine points and the rival sends theirs.
			gs.ShootEnd(mine, false, false);
			Say("SHOT|" + theirs);
			Run(2.5f);
		}
		// RESULT is from the rival's side: theirs times 5 against mine times 5, with a draw
		// counting as lose.
		Assert.Equal("RESULT|" + (theirs > mine ? "win|" : "lose|") + theirs * 5 + "|" + mine * 5, rin.ReadLine());
		WaitFor(() => Find(F).activeSelf);
		Run(8);
	}

	public override void Dispose() { rival?.Close(); server?.Dispose(); base.Dispose(); }

	[Fact]
	public void ConnectRefusedWaitRetryAndCancel()
	{
		// BtnMulti is expected to fail at once here, before any listener is set up.
		Start(0);
		Tap("MenuScript", "BtnMulti");
		Assert.Equal("Could not connect to the server.", Message);
		Tap("MessageBox", "BtnOk");
		// The listener never accepts, so connects complete only into its backlog and no login
		// answer comes; after 10 seconds the connecting message is expected.
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		Environment.SetEnvironmentVariable("GAME_MP_ADDRESS", "127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port);
		Tap("MenuScript", "BtnMulti");
		Run(10);
		Assert.Equal("Connecting to the server...", Message);
		Tap("MessageBox", "BtnCancel");
		Run(11);
		Assert.Null(Message);
		Assert.False(Get<MultiPlayer>("MultiPlayer").Connection.isConnected());
		int n = 0;
		// Pending counts the connections waiting in the backlog; two connects from the game are
		// expected.
		for (; l.Pending(); n++) l.AcceptTcpClient();
		l.Stop();
		Assert.Equal(2, n);
	}

	[Theory]
	[InlineData("notice", "Hello", MenuPages.Store)]
	[InlineData("update", "A new version is needed for multiplayer. Update now?", MenuPages.Home)]
	[InlineData("error", "Login failed: no player id.", MenuPages.Home)]
	[InlineData("closed", "The connection to the server was closed.", MenuPages.Home)]
	public void LoginAnswersShowTheirMessage(string kind, string text, MenuPages page)
	{
		// A minimum of 30 is expected to be above the game's version, so the server answers
		// UPDATE. The notice goes out only after OK, and the notice row expects the Store page.
		Serve(new ServerOptions { MinimumVersion = kind == "update" ? 30 : 0, Notice = kind == "notice" ? "Hello" : null });
		Start(0, kind == "error" ? "" : "p1");
		Tap("MenuScript", "BtnMulti");
		if (kind == "closed") {
			WaitFor(() => Setting.multiMode);
			// Disposing the server after login closes the game's socket, and the closed message is
			// expected.
			server.Dispose();
		}
		WaitFor(() => Message == text);
		Assert.Equal(page, Menu.currentPage);
	}

	[Fact]
	public void RoomsTooFewCoinsSearchBackAndEscape()
	{
		Serve();
		Rival();
		Start(300);
		Rooms();
		Assert.Equal("100 250 500 1000 2500", string.Join(" ", new[] { 0, 1, 2, 3, 4 }.Select(i => Text("MultiPlayerMenu/Rooms/RoomPanel/" + i + "/Cost"))));
		// Room 2 costs 500, more than the 300 coins, so entering it asks to buy and BtnOk opens
		// the purchase dialog.
		Enter(2);
		Assert.Equal("You don't have enough MP. Buy more?", Message);
		Tap("MessageBox", "BtnOk");
		Assert.True(Get<PurchaseScript>("Purchase").dialogState);
		Tap("Purchase", "DialogClose");
		Enter(0);
		Assert.Equal("AMATEUR", Text("MultiPlayerMenu/Searching/Header/HeaderLabel"));
		// Entering room 0 leaves the header at 300, so no stake is taken before a match.
		Assert.Equal("300", Text("MultiPlayerMenu/Searching/Header/CoinLabel"));
		Transform hop = Find("MultiPlayerMenu/Searching/SearchAnim").transform;
		Vector3 at = hop.localPosition;
		Run(0.3f);
		Assert.NotEqual(at, hop.localPosition);
		// The Escape key and one second must take the waiting player out of the server's room.
		AssertLeaves(() => { EngineHost.PressKey(KeyCode.Escape); Run(1); });
		Assert.True(Find("MultiPlayerMenu/Rooms").activeSelf);
		// This time the rival waits first, so the game's ENTER makes the match.
		Say("ENTER|0");
		Enter(0);
		WaitFor(() => Text(O + "PlayerName") == "Rival");
		// The rival's ESCAPE sends ESCAPED to the game, which must go back to the rooms and still
		// be at level 0 after 7 seconds.
		Say("ESCAPE");
		WaitFor(() => Find("MultiPlayerMenu/Rooms").activeSelf);
		Run(7);
		Assert.Equal(0, Application.loadedLevel);
	}

	/// <summary>
	/// Coins start at 1000 with 100 staked, so a win ends at 1100, a loss at 900 and the 1 to 1
	/// draw at 1000. lost is the count before the match: a win resets it to 0, and a loss or draw
	/// adds one. The sale window opens only at counts 2 and 5 here. XP ends at 250 whatever the
	/// result, a 0.25 bar against the 1000 that rank 1 needs.
	/// </summary>
	[Theory]
	[InlineData(3, 0, 1, 1100, 0, false)]
	[InlineData(0, 3, 1, 900, 2, true)]
	[InlineData(1, 1, 4, 1000, 5, true)]
	[InlineData(0, 1, 2, 900, 3, false)]
	public void FinishShowsResult(int mine, int theirs, int lost, int coins, int lostAfter, bool sale)
	{
		ToGame(lost);
		Play(mine, theirs);
		bool win = mine > theirs;
		Assert.Equal(win ? "You win" : "You lost", Text(F + "/YouWon/YouWonText"));
		Assert.Equal(1f, Get<UISprite>(F + "/" + (win ? "Player" : "Opponent") + "Profile/CrownIcon").alpha);
		Assert.Equal(coins, PlayerPrefs.GetInt("lastCoins"));
		if (win) Assert.Equal("1100", Text(F + "/PlayerCoin/Label"));
		Assert.Equal(lostAfter, Setting.multiplayerLostCount);
		Assert.Equal(sale, Get<SalesWindow>("SalesWindow").isWindowOpen);
		Assert.Equal(250, Setting.playerXP);
		Assert.Equal(0.25f, Get<UISprite>(F + "/PlayerProfile/XpBar").fillAmount, 2);
	}

	[Fact]
	public void PlayAgainLoadsNewMatchAndBackLeavesSearch()
	{
		ToGame(0);
		Play(1, 0);
		// The rank is changed before searching again, so the next MATCH must carry rank 2, which
		// shows the game sends its current rank on ENTER.
		Setting.playerRank = 2;
		Tap("GameMultiplayerMenu", "OpenSearchingMenu");
		Assert.Equal("AMATEUR", Text("GameMultiplayerMenu/Searching/Header/HeaderLabel"));
		var gs = Get<GameScript>("GameScript");
		Say("ENTER|0");
		Assert.StartsWith("MATCH|Skill|0|100|Local Player|2|", rin.ReadLine());
		// Find may return null during the reload, hence the ?.; a GameScript other than gs means
		// level 1 was loaded again.
		WaitFor(() => Find("GameScript")?.GetComponent<GameScript>() is GameScript g && g != gs);
		Play(0, 1);
		Tap("GameMultiplayerMenu", "OpenSearchingMenu");
		// Back from this search must leave the server's room and keep the finish screen shown.
		AssertLeaves(() => Tap("GameMultiplayerMenu", "Back"));
		Assert.True(Find(F).activeSelf);
	}
}
