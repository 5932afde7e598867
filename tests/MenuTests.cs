/*
 * Drives the menu scene (level 0) through its buttons and the Escape key and checks pages, popups,
 * purchases, settings and saved PlayerPrefs. Start resets the static Setting and MessageBox state
 * and the Tutorial pref before Load(0), since statics and prefs outlive a scene load. Back presses
 * Escape and then runs a second so that transitions settle before the next check. Load(0) again
 * reloads the scene, so checks after it test what was saved.
 */
using UnityEngine;
using Xunit;

// Menu pages, modes, tutorial, bonus game, settings and the ticket window.
public class MenuTests : SceneTest
{
	static void Start(int tutorial = 1)
	{
		// Tutorial 1 skips the first-time question, and 0 brings it up on BtnSingle.
		PlayerPrefs.SetInt("Tutorial", tutorial);
		Setting.isInit = Setting.multiMode = false;
		Setting.currentMode = GameModes.None;
		MessageBox.messageType = MessageBoxType.None;
		Load(0);
	}
	static void Btn(string method, object arg = null) { Tap("MenuScript", method, arg); }
	/// <summary>
	/// The mode's own object is passed as the button argument, so the name must match a child of
	/// GameModes.
	/// </summary>
	static void Mode(string name) { Btn("BtnGameModes", Find("GameModes/" + name)); }
	static void Back() { EngineHost.PressKey(KeyCode.Escape); Run(1); }
	static void Page(MenuPages p) { Assert.Equal(p, Menu.currentPage); }
	static bool On(string path) { return Find(path).activeSelf; }

	[Fact]
	public void SingleKicksToModesAndBackWalksStoreViewsStoreModesHome()
	{
		Start();
		Btn("BtnSingle");
		// lastPlayed holds the last clip asked for, so this checks that the kick was requested
		// rather than that it finished.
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
	public void BackClosesPopupsFirstThenAsksToQuit()
	{
		Start();
		// Each popup opens with popup_open, and Escape closes it with popup_close while the page
		// stays Home.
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
		// Escape first closes the coin dialog without a message box; only the next Escape asks to
		// quit.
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
	public void ModeAndPlayLoadsTheGameWithIt()
	{
		Start();
		Btn("BtnSingle");
		Mode("TimeAttack");
		Btn("BtnPlay");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(GameModes.TimeAttack, Setting.currentMode);
	}

	[Fact]
	public void LockedModeAsksToBuyStaysLockedUnpaidAndOpensOnceBought()
	{
		Start();
		Btn("BtnSingle");
		Mode("Dribbling");
		// Before GoogleIAB.paid is set, a locked mode fails to buy and its pref stays 0. Once
		// paid, Practice unlocks but Dribbling stays locked.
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
	public void TutorialQuestionNoMarksItSeenHelpYesPlaysIt()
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
	public void BonusGameLoads()
	{
		Start();
		Btn("btnBonus");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(GameModes.Bonus, Setting.currentMode);
	}

	[Fact]
	public void SoundAndMusicTogglesMarkSetVolumesAndAreKept()
	{
		Start();
		Btn("BtnSetting");
		Btn("ToggleSound");
		Btn("ToggleMusic");
		var sm = Get<SoundManager>("SoundManager");
		Assert.Equal(0f, sm.soundsVolume);
		Assert.Equal(0f, sm.GetComponent<AudioSource>().volume);
		// Reloading shows that both toggles were kept. Music turned back on restores its volume to
		// 1.
		Load(0);
		Assert.True(On("Settings/Sound/Off") && On("Settings/Music/Off"));
		Assert.False(On("Settings/Sound/On"));
		Btn("ToggleMusic");
		Assert.True(On("Settings/Music/On"));
		Assert.Equal(1f, Get<SoundManager>("SoundManager").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void LanguageChangeRelabelsMissionsAndIsKept()
	{
		Start();
		Get<UIPopupList>("Settings/Language").value = "Turkish";
		// One second lets the language change relabel the missions before the check.
		Run(1);
		Assert.Equal("Görev 1", Text("Missions/Scroll View/UIGrid/Item-1/title"));
		Load(0);
		Assert.Equal("Turkish", Localization.language);
		Assert.Equal("Arcade modunda 1000 puan topla", Text("Missions/Scroll View/UIGrid/Item-1/text"));
	}

	[Fact]
	public void ResetAsksThenWipesAndRestartsAsNewPlayer()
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
		// Cancel leaves the saved 500. OK clears playerXP, sets Run to 1 and removes the Tutorial
		// key.
		Assert.Equal(1, PlayerPrefs.GetInt("Run"));
		Assert.False(PlayerPrefs.HasKey("Tutorial"));
	}

	[Fact]
	public void PlayerNameTypedIsSavedWithoutBars()
	{
		Start();
		Get<UILabel>("Header/PlayerName").text = "Bo|b";
		Btn("PlayerNameChanged");
		// The multiplayer protocol splits lines on '|', so the saved name drops the bar. The label
		// is updated later, hence WaitFor.
		Assert.Equal("Bob", PlayerPrefs.GetString("PlayerName"));
		WaitFor(() => Text("Header/PlayerName") == "Bob");
	}
}
