/*
 * Holds the game's global state in static fields. Init loads that state from UserPrefs, and
 * SaveData writes it back and flushes PlayerPrefs. Init also counts runs, builds the five store
 * item lists and takes five active missions from Mission.MissionList starting at missionIndex,
 * then overlays their saved progress. GetNewForCompleteds advances missions in blocks of five,
 * wrapping to the start and raising levelCycle. Fields such as the photos, game modes, ad settings
 * and iapPrices are neither loaded nor saved here.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Setting {

	public	static	bool			isInit;
	public	static	int				lastCoins;
	public	static	int				playerTicket;
	public	static	int				playerXP;
	public	static	int				playerRank = 1;
	public	static	string			playerName = "Player";
	public	static	string			playerId = "";
	public	static	string			playerFB = "";
	public	static	string			country = "";
	public	static	string			avatar_url = "";
	public	static	Texture			playerPhoto, playerFlag, opponentPhoto, opponentFlag;

	public	static	int				currentStadium, currentBall, currentSkin, currentJersey, currentCrampon;
	public	static	StoreItem[]		storeStadium, storeBall, storeSkin, storeJersey, storeCrampon;

	/// <summary>
	/// Five slots: FillMissions creates all five objects, and Init and SaveData loop over exactly
	/// five.
	/// </summary>
	public	static	ActiveMission[]	activeMissions = new ActiveMission[5];
	public	static	int				missionIndex;
	public	static	int				levelCycle = 1;

	public	static	MenuPages		currentPage = MenuPages.Home;
	public	static	GameModes		currentMode;
	public	static	MultiGameModes	multiGameMode;
	public	static	bool			multiMode, replayMode, directMission, menuFromMission, shootEnded;
	public	static	int				directMissionID = -1;
	public	static	int				multiplayerLostCount;

	public	static	int				loginBonusFacebook, loginBonusGoogle;
	public	static	bool			isPromotion, promotionCoinGiven, updateMessageShown, IAPReady;
	public	static	int				firstPushId, secondPushId;
	public	static	int				firstPushTime = 86400, secondPushTime = 604800;
	public	static	int				is_admob_enabled, admob_show_frequency;
	public	static	bool			isEndGameAdEnabled;
	public	static	string			EndGameAdImageUrl = "", EndGameAdTargetUrl = "";
	public	static	Texture			EndGameAdImage;
	public	static	SalePackage		currentSalePackage;
	public	static	int				salePackageEndTime;
	public	static	Dictionary<string, string>	iapPrices = new Dictionary<string, string>();

	public	static	void	Init () {

		// Run grows by one on each Init. The two mode keys are rewritten with their own value, or
		// 0 when missing, so both exist afterwards.
		UserPrefs.SetInt("Run", UserPrefs.GetInt("Run", 0) + 1);
		UserPrefs.SetInt("practice_mode", UserPrefs.GetInt("practice_mode", 0));
		UserPrefs.SetInt("dribbling_mode", UserPrefs.GetInt("dribbling_mode", 0));

		lastCoins = UserPrefs.GetInt("lastCoins");
		playerTicket = UserPrefs.GetInt("playerTicket");
		playerXP = UserPrefs.GetInt("playerXP");
		// The rank is stored as a float (SaveData uses SetFloat) and truncated to int on load, 1
		// by default.
		playerRank = (int) UserPrefs.GetFloat("PlayerRank", 1f);
		playerName = UserPrefs.GetString("PlayerName", "Player");
		playerId = UserPrefs.GetString("playerId");
		country = UserPrefs.GetString("country");
		avatar_url = UserPrefs.GetString("avatar_url");

		currentStadium = UserPrefs.GetInt("currentStadium");
		currentBall = UserPrefs.GetInt("currentBall");
		currentSkin = UserPrefs.GetInt("currentSkin");
		currentJersey = UserPrefs.GetInt("currentJersey");
		currentCrampon = UserPrefs.GetInt("currentCrampon");

		missionIndex = UserPrefs.GetInt("missionIndex");
		levelCycle = UserPrefs.GetInt("levelCycle", 1);
		multiplayerLostCount = UserPrefs.GetInt("multiplayerLostCount");
		loginBonusFacebook = UserPrefs.GetInt("loginBonusFacebook");
		loginBonusGoogle = UserPrefs.GetInt("loginBonusGoogle");
		isPromotion = UserPrefs.GetInt("isPromotion") == 1;
		promotionCoinGiven = UserPrefs.GetInt("promotionCoinGiven") == 1;
		firstPushId = UserPrefs.GetInt("firstPushId");
		secondPushId = UserPrefs.GetInt("secondPushId");
		firstPushTime = UserPrefs.GetInt("firstPushTime", 86400);
		secondPushTime = UserPrefs.GetInt("secondPushTime", 604800);
		// The sale package is stored as its int value and cast back to the enum.
		currentSalePackage = (SalePackage) UserPrefs.GetInt("salePackage");
		salePackageEndTime = UserPrefs.GetInt("salePackageEndTime");

		// Each list is rebuilt on every Init with paths like "Texture/ball/1" to
		// "Texture/ball/27". Only the first item is opened, and no opened state is read from
		// UserPrefs here.
		storeStadium = Items("Texture/stadium/", 5);
		storeBall = Items("Texture/ball/", 27);
		storeSkin = Items("Texture/skin/", 20);
		storeJersey = Items("Texture/jersey/", 5);
		storeCrampon = Items("Texture/crampon/", 5);

		// FillMissions must run first, because the loop below writes into the objects it creates.
		// A saved string that doesn't split into five parts, including an empty one (which splits
		// into one), leaves fresh missions. A part like "3,0,1,0" sets temp1 3, temp2 0, hasDone
		// 1, hasRewardGiven 0, and a part with fewer than four numbers throws.
		FillMissions();
		string[]	saved = UserPrefs.GetString("missions").Split(';');
		if (saved.Length == 5)
		{
			for (int i = 0; i < 5; i++)
			{
				string[]	v = saved[i].Split(',');
				activeMissions[i].temp1 = int.Parse(v[0]);
				activeMissions[i].temp2 = int.Parse(v[1]);
				activeMissions[i].hasDone = int.Parse(v[2]);
				activeMissions[i].hasRewardGiven = int.Parse(v[3]);
			}
		}
		// isInit is set last, so it is true only after loading has finished without throwing.
		isInit = true;
	}

	public	static	void	SaveData () {

		UserPrefs.SetInt("lastCoins", lastCoins);
		UserPrefs.SetInt("playerTicket", playerTicket);
		UserPrefs.SetInt("playerXP", playerXP);
		UserPrefs.SetFloat("PlayerRank", playerRank);
		UserPrefs.SetString("PlayerName", playerName);
		UserPrefs.SetString("playerId", playerId);
		UserPrefs.SetString("country", country);
		UserPrefs.SetString("avatar_url", avatar_url);

		UserPrefs.SetInt("currentStadium", currentStadium);
		UserPrefs.SetInt("currentBall", currentBall);
		UserPrefs.SetInt("currentSkin", currentSkin);
		UserPrefs.SetInt("currentJersey", currentJersey);
		UserPrefs.SetInt("currentCrampon", currentCrampon);

		UserPrefs.SetInt("missionIndex", missionIndex);
		UserPrefs.SetInt("levelCycle", levelCycle);
		UserPrefs.SetInt("multiplayerLostCount", multiplayerLostCount);
		UserPrefs.SetInt("loginBonusFacebook", loginBonusFacebook);
		UserPrefs.SetInt("loginBonusGoogle", loginBonusGoogle);
		UserPrefs.SetInt("isPromotion", isPromotion ? 1 : 0);
		UserPrefs.SetInt("promotionCoinGiven", promotionCoinGiven ? 1 : 0);
		UserPrefs.SetInt("firstPushId", firstPushId);
		UserPrefs.SetInt("secondPushId", secondPushId);
		UserPrefs.SetInt("firstPushTime", firstPushTime);
		UserPrefs.SetInt("secondPushTime", secondPushTime);
		UserPrefs.SetInt("salePackage", (int) currentSalePackage);
		UserPrefs.SetInt("salePackageEndTime", salePackageEndTime);

		// This is the format Init parses: five parts joined by ';', each
		// "temp1,temp2,hasDone,hasRewardGiven".
		string[]	missions = new string[5];
		for (int i = 0; i < 5; i++)
			missions[i] = activeMissions[i].temp1 + "," + activeMissions[i].temp2 + "," + activeMissions[i].hasDone + "," + activeMissions[i].hasRewardGiven;
		UserPrefs.SetString("missions", string.Join(";", missions));
		// UserPrefs setters only change PlayerPrefs in memory; Save writes them to disk.
		PlayerPrefs.Save();
	}

	static	StoreItem[]	Items (string path, int count) {

		StoreItem[]	items = new StoreItem[count];
		for (int i = 0; i < count; i++)
			items[i] = new StoreItem(path + (i + 1), i == 0 ? 1 : 0);
		return items;
	}

	static	void	FillMissions () {

		for (int i = 0; i < 5; i++)
		{
			// Reads MissionList entries missionIndex to missionIndex + 4, so at least five entries
			// must exist from missionIndex or this throws IndexOutOfRangeException.
			MissionListItem	item = Mission.MissionList[missionIndex + i];
			activeMissions[i] = new ActiveMission();
			// Only the mission's definition is copied; the progress fields temp1, temp2, hasDone
			// and hasRewardGiven start at their defaults.
			activeMissions[i].missionID = item.mission.missionID;
			activeMissions[i].hasTemp1 = item.mission.hasTemp1;
			activeMissions[i].hasTemp2 = item.mission.hasTemp2;
			activeMissions[i].mode = item.mode;
			activeMissions[i].number1 = item.number1;
			activeMissions[i].number2 = item.number2;
		}
	}

	public	static	string	GetMissionText (int i) {

		ActiveMission	m = activeMissions[i];
		// missionID is used again as an index into MissionList. With number1 3 and number2 2, a
		// text "Score [X] in [Y]" becomes "Score 3 in 2", and [MODE] becomes the localized text of
		// the mode's enum name.
		return Localization.Get(Mission.MissionList[m.missionID].mission.text).Replace("[X]", m.number1.ToString())
			.Replace("[Y]", m.number2.ToString()).Replace("[MODE]", Localization.Get(m.mode.ToString()));
	}

	public	static	void	CompleteMission (int i) {

		// Only hasDone is set, and it is saved at once; hasRewardGiven is left for other code.
		activeMissions[i].hasDone = 1;
		SaveData();
	}

	public	static	void	GetNewForCompleteds () {

		// With 20 missions, an index of 10 moves to 15, while 15 moves to 20, which is not below
		// 20, so it wraps to 0 and levelCycle rises by one.
		missionIndex += 5;
		if (missionIndex >= Mission.MissionList.Length)
		{
			missionIndex = 0;
			levelCycle++;
		}
		// All five slots are replaced with fresh objects, and the save below overwrites the stored
		// progress.
		FillMissions();
		SaveData();
	}

	public	static	void	UnlockAchievement (int n) {

		// The achievement id is the prefix plus n; when not signed in, the unlock is dropped, not
		// queued.
		if (PlayGameServices.isSignedIn())
			PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_" + n, true);
	}

	public	static	void	HideAdMob () {

		AdMobAndroid.hideBanner(true);
	}
}
