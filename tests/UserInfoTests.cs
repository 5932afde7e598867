using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The menu's start against the user-info API of the server stand-in (one sign-in-free request a start).
public class UserInfoTests : SceneTest
{
	GameServer server;
	string api;

	void Serve(ServerOptions o = null)
	{
		int h = FreePort();
		api = "http://127.0.0.1:" + h;
		Environment.SetEnvironmentVariable("GAME_API_URL", api);
		server = new GameServer(h, FreePort(), o);
	}

	// a start of the game (the host saves Setting at exit, so a restart reads it back)
	static void Start(bool restart = false)
	{
		if (restart) Setting.SaveData();
		Setting.isInit = false;
		MessageBox.messageType = MessageBoxType.None;
		PluginStandIn.signInFails = true;
		Load(0);
		WaitFor(() => !Find("Header/InfoWaiting").activeSelf);
	}

	static string Message => MessageBox.messageType == MessageBoxType.None ? null : Text("MessageBox/Popup/Text");

	public override void Dispose() { server?.Dispose(); base.Dispose(); }

	[Fact]
	public void NewPlayerGetsProfileGiftsAndKeepsId()
	{
		Serve();
		PlayerPrefs.SetString("PlayerName", "Bob");
		PlayerPrefs.SetString("avatar_url", api + "/endgame.png");
		Start();
		string id = Setting.playerId;
		Assert.NotEqual("", id);
		Assert.Equal("US", Setting.country);
		Assert.Equal("Bob", Text("Header/PlayerName"));
		Assert.Equal("flags/US", Get<UITexture>("MultiPlayerMenu/Searching/PlayerProfile/Flag").mainTexture.name);
		WaitFor(() => Get<UITexture>("Header/Photo").mainTexture.name == api + "/endgame.png");
		Assert.Equal("Daily gift: 1 tickets!", Message);
		Assert.Equal(1, Setting.playerTicket);
		Tap("MessageBox", "BtnOk");
		Assert.Equal("Welcome gift: 3 free tickets!", Message);
		Assert.Equal(4, Setting.playerTicket);
		Tap("MessageBox", "BtnOk");
		Start(true);
		Assert.Equal(id, Setting.playerId);
		Assert.Null(Message);
		Assert.Equal("4", Text("Header/TicketLabel"));
	}

	[Fact]
	public void UpdateNoticeOpensStoreOnYes()
	{
		Serve(new ServerOptions { MinimumVersion = 30 });
		Setting.updateMessageShown = false;
		Start();
		Assert.Equal("A new version of the game is out. Update now?", Message);
		Tap("MessageBox", "BtnOk");
		Assert.Contains("market://details?id=net.solnozo.flickshoot2", EngineHost.OpenedUrls);
	}

	[Fact]
	public void PromotionAdSettingsAndEndGameAd()
	{
		Serve(new ServerOptions { Promotion = true, EndGameAd = true });
		Setting.EndGameAdImage = null;
		Setting.is_admob_enabled = Setting.admob_show_frequency = 0;
		Start();
		Assert.Equal(20000, Setting.lastCoins);
		Assert.Equal(1, Setting.is_admob_enabled);
		Assert.Equal(3, Setting.admob_show_frequency);
		Assert.True(Setting.isEndGameAdEnabled);
		WaitFor(() => Setting.EndGameAdImage != null);
		Assert.NotEmpty(((Texture2D)Setting.EndGameAdImage).bytes);
		Start(true);
		Assert.Equal("20,000", Text("Header/CoinLabel"));
		Tap("MenuScript", "BtnGameModes", Find("GameModes/Dribbling"));
		Assert.Equal(GameModes.Dribbling, Setting.currentMode);
	}

	[Fact]
	public void WrongSecureCodeShowsError()
	{
		var h = new HttpListener();
		int port = FreePort();
		h.Prefixes.Add("http://127.0.0.1:" + port + "/");
		h.Start();
		Task.Run(() => {
			while (true) {
				var c = h.GetContext();
				c.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"error\":\"wrong secure code\"}|{}|{}"));
				c.Response.Close();
			}
		});
		Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:" + port);
		Start();
		h.Close();
		Assert.Equal("Error", Text("Header/CoinLabel"));
	}

	[Fact]
	public void UnreachableServerKeepsSavedValues()
	{
		PlayerPrefs.SetInt("lastCoins", 1234);
		PlayerPrefs.SetInt("playerTicket", 7);
		PlayerPrefs.SetString("PlayerName", "Ann");
		PlayerPrefs.SetFloat("PlayerRank", 3);
		Start();
		Assert.Equal(new[] { "1,234", "7", "Ann", "3" },
			new[] { Text("Header/CoinLabel"), Text("Header/TicketLabel"), Text("Header/PlayerName"), Text("Header/Rank/No") });
	}
}
