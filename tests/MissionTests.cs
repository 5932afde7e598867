/*
 * Checks the missions popup opened from the main menu. Open clears Setting.isInit and the message
 * type, loads scene 0 and taps BtnAchievement, and Mission taps SkipOrReward with a mission item
 * as the sender. Static Setting fields are set before taps and read after them, from a start of
 * 10,000 coins shown with a thousands separator in the header. A skip needs a YesNo confirmation
 * answered with BtnOk, while a completed mission is rewarded by the tap alone.
 */
using UnityEngine;
using Xunit;

public class MissionTests : SceneTest
{
	const string I = "Missions/Scroll View/UIGrid/Item-";

	static void Open()
	{
		// With isInit cleared, Load(0) sets Setting up again; RestartReadsProgressBack relies on
		// this to get saved values back.
		Setting.isInit = false;
		MessageBox.messageType = MessageBoxType.None;
		Load(0);
		Tap("MenuScript", "BtnAchievement");
	}
	/// <summary>
	/// Items are named Item-1 to Item-5, while CompleteMission and activeMissions use indexes 0 to
	/// 4.
	/// </summary>
	static void Mission(int n) { Tap("MenuScript", "SkipOrReward", Find(I + n)); }
	static void RewardAll() { for (int i = 0; i < 5; i++) { Setting.CompleteMission(i); Mission(i + 1); } }

	[Fact]
	public void PopupListsFiveMissions()
	{
		Open();
		Assert.Equal(("Mission 1", "Score 1000 points in Arcade"), (Text(I + "1/title"), Text(I + "1/text")));
		Assert.Equal(("Mission 5", "+ 200 XP", "1000 MP"), (Text(I + "5/title"), Text(I + "5/xp"), Text(I + "5/mp")));
		Assert.True(Find(I + "5/button-skip").activeSelf);
	}

	[Fact]
	public void SkipAsksThenPaysAndCompletes()
	{
		Open();
		Mission(1);
		Assert.Equal(MessageBoxType.YesNo, MessageBox.messageType);
		Tap("MessageBox", "BtnOk");
		// 9,000 is the 10,000 start less the 1000 MP skip cost; no coin reward is added, but the
		// 200 XP reward is.
		Assert.Equal(("9,000", 200), (Text("Header/CoinLabel"), Setting.playerXP));
		Assert.Equal((1, 1), (Setting.activeMissions[0].hasDone, Setting.activeMissions[0].hasRewardGiven));
		Assert.False(Find(I + "1").activeSelf);
	}

	[Fact]
	public void SkipWithTooFewCoinsChangesNothing()
	{
		Open();
		// 999 is one coin below the 1000 MP cost, so the box shows the shortfall, and BtnOk on it
		// must change no coins, XP or mission state.
		Setting.lastCoins = 999;
		Mission(1);
		Assert.Equal("You need [00FF00]1000[-] MP to skip this mission.", Text("MessageBox/Popup/Text"));
		Tap("MessageBox", "BtnOk");
		Assert.Equal((999, 0, 0), (Setting.lastCoins, Setting.playerXP, Setting.activeMissions[0].hasDone));
		Assert.True(Find(I + "1").activeSelf);
	}

	/// <summary>
	/// Ball 0 gives the plain 1000 coins and 200 XP. Ball 17 is expected to double the coins to
	/// 2000, and ball 19 to double the XP to 400.
	/// </summary>
	[Theory]
	[InlineData(0, 1000, 200)]
	[InlineData(17, 2000, 200)]
	[InlineData(19, 1000, 400)]
	public void RewardGivesCoinsAndXpDoubledByBall(int ball, int coins, int xp)
	{
		Open();
		Setting.currentBall = ball;
		Setting.CompleteMission(0);
		Mission(1);
		Assert.Equal((10000 + coins, xp), (Setting.lastCoins, Setting.playerXP));
		Assert.False(Find(I + "1").activeSelf);
	}

	/// <summary>
	/// Rank rises once XP reaches rank times 1000. Rank 1 with 799 + 200 = 999 XP stays at 1, and
	/// with 800 + 200 = 1000 XP moves to 2. Rank 2 with 1800 + 200 = 2000 XP reached through a skip
	/// moves to 3.
	/// </summary>
	[Theory]
	[InlineData(1, 799, false, 1)]
	[InlineData(1, 800, false, 2)]
	[InlineData(2, 1800, true, 3)]
	public void LevelUpAtRankTimesThousandXp(int rank, int xp, bool skip, int newRank)
	{
		Open();
		Setting.playerRank = rank;
		Setting.playerXP = xp;
		if (!skip) Setting.CompleteMission(0);
		Mission(1);
		if (skip) Tap("MessageBox", "BtnOk");
		Assert.Equal((newRank, xp + 200), (Setting.playerRank, Setting.playerXP));
		Assert.Equal(newRank.ToString(), Text("Header/Rank/No"));
	}

	[Fact]
	public void AllFiveRewardedBringNextFiveThenNextCycle()
	{
		Open();
		// After five rewards the list shows missions 6 to 10 with a 2000 MP skip cost. After the
		// next five, missionIndex wraps to 0, levelCycle becomes 2 and Mission 11 costs 3000 MP.
		RewardAll();
		Assert.Equal(("Mission 6", "2000 MP"), (Text(I + "1/title"), Text(I + "1/mp")));
		Assert.Equal("Score 1500 points in 60 seconds in Time Attack", Text(I + "1/text"));
		Assert.True(Find(I + "5").activeSelf);
		RewardAll();
		Assert.Equal((0, 2, 25000), (Setting.missionIndex, Setting.levelCycle, Setting.lastCoins));
		Assert.Equal(("Mission 11", "3000 MP"), (Text(I + "1/title"), Text(I + "1/mp")));
	}

	[Fact]
	public void PlayLoadsGameWithMissionMode()
	{
		Open();
		// Item-2 is mission index 1, which is expected to start level 1 in TimeAttack as a direct
		// mission; Run(2) gives the load time.
		Tap("MenuScript", "GoToMission", Find(I + "2"));
		Run(2);
		Assert.Equal((GameModes.TimeAttack, true, 1), (Setting.currentMode, Setting.directMission, Setting.directMissionID));
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void RestartReadsProgressBack()
	{
		Open();
		Mission(1);
		Tap("MessageBox", "BtnOk");
		Get<UILabel>("Header/PlayerName").text = "Bob";
		Tap("MenuScript", "PlayerNameChanged");
		Setting.playerTicket = 7;
		Setting.playerRank = 3;
		// A skip, a name change, and set ticket and rank are saved; then the statics are zeroed
		// and the menu reopened, so every value can only come back from the saved data.
		Setting.SaveData();
		Setting.lastCoins = Setting.playerTicket = Setting.playerXP = Setting.playerRank = 0;
		// A fresh array, so the reward flag must also come back from the saved data.
		Setting.activeMissions = new ActiveMission[5];
		Open();
		Assert.Equal(("9,000", "7", "Bob", "3"), (Text("Header/CoinLabel"), Text("Header/TicketLabel"), Text("Header/PlayerName"), Text("Header/Rank/No")));
		Assert.Equal((200, 1), (Setting.playerXP, Setting.activeMissions[0].hasRewardGiven));
		Assert.False(Find(I + "1").activeSelf);
	}
}
