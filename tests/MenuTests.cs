using UnityEngine;
using Xunit;

// Menu pages, modes, tutorial, bonus game, settings and the ticket window (issue 4).
public class MenuTests : SceneTest
{
	static void Start(int tutorial = 1)
	{
		PlayerPrefs.SetInt("Tutorial", tutorial);
		Setting.isInit = Setting.multiMode = false;
		Setting.currentMode = GameModes.None;
		MessageBox.messageType = MessageBoxType.None;
		Load(0);
	}
	static void Btn(string method, object arg = null) { Tap("MenuScript", method, arg); }
	static void Mode(string name) { Btn("BtnGameModes", Find("GameModes/" + name)); }
	static void Back() { EngineHost.PressKey(KeyCode.Escape); Run(1); }
	static void Page(MenuPages p) { Assert.Equal(p, Menu.currentPage); }
	static bool On(string path) { return Find(path).activeSelf; }

	[Fact]
	public void Single_kicks_to_modes_and_back_walks_store_views_store_modes_home()
	{
		Start();
		Btn("BtnSingle");
		Assert.Equal("kick", Find("PlayerMenu/Player").animation.lastPlayed);
		Page(MenuPages.GameModes);
		Mode("Arcade");
		Page(MenuPages.Store);
		Tap("Store/Views", "ChangeView", StoreViews.Ball);
		Assert.True(On("Store/Views/Ball"));
		Back();
		Assert.True(On("Store/Views/Store"));
		Page(MenuPages.Store);
		Back();
		Page(MenuPages.GameModes);
		Back();
		Page(MenuPages.Home);
		Btn("BtnStore");
		Back();
		Page(MenuPages.Home);
	}

	[Fact]
	public void Back_closes_popups_first_then_asks_to_quit()
	{
		Start();
		foreach (var (tap, popup) in new[] { ("BtnAchievement", "Missions"), ("BtnSetting", "Settings") }) {
			Btn(tap);
			Assert.Equal("popup_open", Find(popup).animation.lastPlayed);
			Back();
			Assert.Equal("popup_close", Find(popup).animation.lastPlayed);
			Page(MenuPages.Home);
		}
		Tap("TicketWindow", "BtnOpenTicket");
		Assert.True(Get<TicketWidow>("TicketWindow").isWindowOpen);
		Back();
		Assert.False(Get<TicketWidow>("TicketWindow").isWindowOpen);
		Btn("BtnGetCoins");
		Back();
		Assert.False(Get<PurchaseScript>("Purchase").dialogState);
		Assert.Equal(MessageBoxType.None, MessageBox.messageType);
		Back();
		Assert.Equal("Do you want to quit the game?", Text("MessageBox/Popup/Text"));
		Tap("MessageBox", "BtnCancel");
		Assert.False(EngineHost.QuitCalled);
		Back();
		Tap("MessageBox", "BtnOk");
		Assert.True(EngineHost.QuitCalled);
	}

	[Fact]
	public void Mode_and_play_loads_the_game_with_it()
	{
		Start();
		Btn("BtnSingle");
		Mode("TimeAttack");
		Btn("BtnPlay");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(GameModes.TimeAttack, Setting.currentMode);
	}

	[Fact]
	public void Locked_mode_asks_to_buy_stays_locked_unpaid_and_opens_once_bought()
	{
		Start();
		Btn("BtnSingle");
		Mode("Dribbling");
		Assert.Equal("The payment did not go through. Nothing was bought.", Text("MessageBox/Popup/Text"));
		Assert.Equal(0, PlayerPrefs.GetInt("dribbling_mode"));
		Page(MenuPages.GameModes);
		Back();
		GoogleIAB.paid = true;
		Mode("Practice");
		Page(MenuPages.GameModes);
		Back();
		Btn("BtnSingle");
		Assert.True(On("GameModes/Dribbling/Lock"));
		Assert.False(On("GameModes/Practice/Lock"));
		Mode("Practice");
		Page(MenuPages.Store);
		Assert.Equal(GameModes.Practice, Setting.currentMode);
	}

	[Fact]
	public void Tutorial_question_no_marks_it_seen_help_yes_plays_it()
	{
		Start(0);
		Btn("BtnSingle");
		Assert.Equal("First time here? Do you want to play the tutorial?", Text("MessageBox/Popup/Text"));
		Tap("MessageBox", "BtnCancel");
		Page(MenuPages.GameModes);
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
		Back();
		Btn("BtnSingle");
		Assert.Equal(MessageBoxType.None, MessageBox.messageType);
		Back();
		Btn("BtnHelp");
		Tap("MessageBox", "BtnOk");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
	}

	[Fact]
	public void Bonus_game_loads()
	{
		Start();
		Btn("btnBonus");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(GameModes.Bonus, Setting.currentMode);
	}

	[Fact]
	public void Sound_and_music_toggles_mark_set_volumes_and_are_kept()
	{
		Start();
		Btn("BtnSetting");
		Btn("ToggleSound");
		Btn("ToggleMusic");
		var sm = Get<SoundManager>("SoundManager");
		Assert.Equal(0f, sm.soundsVolume);
		Assert.Equal(0f, sm.GetComponent<AudioSource>().volume);
		Load(0);
		Assert.True(On("Settings/Sound/Off") && On("Settings/Music/Off"));
		Assert.False(On("Settings/Sound/On"));
		Btn("ToggleMusic");
		Assert.True(On("Settings/Music/On"));
		Assert.Equal(1f, Get<SoundManager>("SoundManager").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void Language_change_relabels_missions_and_is_kept()
	{
		Start();
		Get<UIPopupList>("Settings/Language").value = "Turkish";
		Run(1);
		Assert.Equal("Görev 1", Text("Missions/Scroll View/UIGrid/Item-1/title"));
		Load(0);
		Assert.Equal("Turkish", Localization.language);
		Assert.Equal("Arcade modunda 1000 puan topla", Text("Missions/Scroll View/UIGrid/Item-1/text"));
	}

	[Fact]
	public void Reset_asks_then_wipes_and_restarts_as_new_player()
	{
		Start();
		Setting.playerXP = 500;
		Setting.SaveData();
		Btn("BtnReset");
		Tap("MessageBox", "BtnCancel");
		Assert.Equal(500, PlayerPrefs.GetInt("playerXP"));
		Btn("BtnReset");
		Tap("MessageBox", "BtnOk");
		Assert.Equal(0, Setting.playerXP);
		Assert.Equal(1, PlayerPrefs.GetInt("Run"));
		Assert.False(PlayerPrefs.HasKey("Tutorial"));
	}

	[Fact]
	public void Player_name_typed_is_saved_without_bars()
	{
		Start();
		Get<UILabel>("Header/PlayerName").text = "Bo|b";
		Btn("PlayerNameChanged");
		Assert.Equal("Bob", PlayerPrefs.GetString("PlayerName"));
		WaitFor(() => Text("Header/PlayerName") == "Bob");
	}
}
