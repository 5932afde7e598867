/*
 * Drives the main menu scene: it switches pages by toggling UI objects, shows coins, tickets, rank
 * and missions, and starts game scenes. Awake runs one-time setup only while Setting.isInit is
 * false, then Init picks the first page and calls GetUserInfo. That method's coroutine fills the
 * shared static Setting values from the server reply, and RefreshUserInfo then redraws the labels.
 * Page moves go through ChangePage, which tracks currentPage and gotoModes, and BtnBack walks that
 * state backwards. Sign-in, billing and notification callbacks arrive through static events added
 * in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Prime31;

public class MenuScript : MonoBehaviour
{
	public GameObject ball;
	public GameObject stadium;
	public GameObject player;
	public GameObject container;
	public UICamera menuCamera;
	public UILabel playerName;
	public UISprite playerRank;
	public UILabel playerRankNo;
	public UISprite playerRankBar;
	public Material playerPhoto;
	public UITexture playerPhotoTexture;
	public GameObject infoWaiting;	
	public UILabel coinsLabel;
	public UILabel ticketsLabel;
	public StoreScript storeScript;
	public Achievement achievementScript;
	public TopListScript toplistScript;	
	public UILabel gameModeLabel;
	public UILabel multiStatus;
	public UILabel roomListLabel;
	public UILabel friendListLabel;
	public PurchaseScript purchaseScript;
	public TicketWidow ticketScript;
	public GameObject backButton;
	public GameObject background;
	public GameObject playerMenu;
	public GameObject homePage;
	public GameObject gameModes;	
	public GameObject multiPage;	
	public GameObject missions;
	public GameObject toplistPage;
	public GameObject settingPage;
	public GameObject storePage;
	public GameObject storeButtons;
	public GameObject roomList;
	public GameObject roomItem;
	public GameObject roomPanel;
	public GameObject roomArena;
	public GameObject roomCam;
	public GameObject friendList;
	public GameObject friendItem;
	public GameObject friendPanel;
	public GameObject friendArena;
	public GameObject friendCam;
	public GameObject loading;
	public GameObject storeNew;
	public GameObject cupsNew;
	public GameObject blockLock;
	public UILabel blockLabel;
	public GameObject allstarLock;
	public UILabel allstarLabel;
	public UILabel fbConnect;
	public UILabel tournamentLevel;
	public UIPopupList languageList;
	public GameObject musicButton;
	public GameObject soundButton;
	public MenuFooter menuFooter;
	public GameObject login;
	public SoundManager soundManager;
	public MultiPlayerMenu multiMenu;
	public GameObject header;
	/// <summary>
	/// Page the menu is showing. ChangePage compares against it before overwriting it, except on
	/// the Home to GameModes step, where SinglePlayer sets it after the kick animation.
	/// </summary>
	[HideInInspector]
	public MenuPages currentPage;
	/// <summary>
	/// True when the store was entered from Home. In that case Back from the store returns Home,
	/// Back from GameModes returns to the store, and picking a mode plays at once through BtnPlay.
	/// </summary>
	private bool gotoModes = false;
	public MultiPlayer multiPlayer;
	/// <summary>
	/// Scene name given to LoadLevel. While it is non-empty, Update reads loaded.progress, so
	/// LoadLevel sets both together.
	/// </summary>
	private string loadLevel = string.Empty;
	private AsyncOperation loaded = null;
	/// <summary>
	/// Set when a leaderboard or achievements button had to start sign-in. GoogleLogin then opens
	/// that screen after success and clears both flags.
	/// </summary>
	private bool fromTopList = false;
	private bool fromAchievements = false;
	private MenuPlayer menuPlayer;
	public GoogleAnalyticsV3 googleAnalytics;
	/// <summary>
	/// True while the SinglePlayer coroutine runs its intro. BtnBack and BtnSetting do nothing
	/// until it clears.
	/// </summary>
	private bool singleButtonPressed = false;
	/// <summary>
	/// Holds the registration handler so that OnDestroy removes the same delegate instance that was
	/// added.
	/// </summary>
	private System.Action<string> pushRegistered;
	
	/// <summary>
	/// The close animation plays only when the popup is not scaled to zero, so the calls from every
	/// sign-in callback do nothing once the popup is already closed.
	/// </summary>
	public void CloseLogin ()
	{
		if (login.transform.Find("Popup").localScale != Vector3.zero) {
			login.animation.Play("popup_close");
		}
	}
	
	
	
	/// <summary>
	/// Runs before Start. It fixes time scale, frame rate and orientation, starts the music, and
	/// restores the saved language (the system language when none is stored), then finishes with
	/// Init.
	/// </summary>
	void Awake ()
	{
		
		
		Time.timeScale = 1;
		Application.targetFrameRate = 60;
		menuPlayer = player.GetComponent<MenuPlayer> ();
		Screen.orientation = ScreenOrientation.Portrait;		
		soundManager = GameObject.Find ("SoundManager").GetComponent<SoundManager> ();
		soundManager.PlayMusic (0.7f);		
		languageList.value = UserPrefs.GetString ("Language", Application.systemLanguage.ToString ());
		// Guarded by Setting.isInit. WaitForReset sets it back to false, so a reset repeats this
		// block after the scene reloads.
		if (Setting.isInit == false) {					
			Setting.Init ();
			
			
			googleAnalytics.StartSession();
			
			// setup push notifications
			registerForPushNotifications();
			
			FacebookCombo.init();
			
			PlayGameServices.init("YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com", true, true, true);

			// May show the rating prompt or the like prompt. RateControl decides which one.
			RateControl ();
			// With neither a Play Games nor a Facebook session, interactive sign-in is used on Run
			// values 1 to 4 and then on every third run (7, 10 and so on). Every other run uses
			// silent sign-in, and a missing Run counts as 1.
			if (!PlayGameServices.isSignedIn () &&
					!FacebookCombo.isSessionValid ()
					) {
				if (UserPrefs.GetInt ("Run", 1) < 4 || UserPrefs.GetInt ("Run", 1) % 3 == 1) {
					PlayGameServices.authenticate ();
				} else {
					PlayGameServices.attemptSilentAuthentication ();
				}
			} else {			
				PlayGameServices.attemptSilentAuthentication ();
			}
			// Notification ids from an earlier scheduling are cancelled before rescheduling, so
			// only the two newest notifications stay pending; an id of 0 is skipped. The delays
			// come from Setting.firstPushTime and secondPushTime, which WaitForUserInfo overwrites
			// from the server settings.
			if (Setting.firstPushId != 0) {
				EtceteraAndroid.cancelNotification (Setting.firstPushId);
			}
			if (Setting.secondPushId != 0) {
				EtceteraAndroid.cancelNotification (Setting.secondPushId);
			}
			
			Setting.firstPushId = EtceteraAndroid.scheduleNotification(Setting.firstPushTime, "Flick Shoot 2", Localization.Get ("pushMessage"), Localization.Get ("pushMessage"), "daily", -1);
			Setting.secondPushId = EtceteraAndroid.scheduleNotification(Setting.secondPushTime, "Flick Shoot 2", Localization.Get ("pushMessage"), Localization.Get ("pushMessage"), "weekly", -1);
		}
				
		// Track a screenview for our new controller.
	    googleAnalytics.LogScreen(new AppViewHitBuilder()
	        .SetScreenName("Main Menu"));
		
		
		// Hides the banner ad for the menu before the page setup in Init.
		Setting.HideAdMob ();
		Init ();
	}
	
	/// <summary>
	/// Refreshes prices and makes the login button text and the stored Loged flag match the live
	/// session. Either a Facebook or a Play Games session counts as logged in.
	/// </summary>
	void Start ()
	{
		PriceUpdater.updatePrices ();		
		if (FacebookCombo.isSessionValid () || PlayGameServices.isSignedIn ()) {				
			fbConnect.text = Localization.Get ("logout");
			UserPrefs.SetInt ("Loged", 1);
		} else {			
			fbConnect.text = Localization.Get ("btnLogin");
			UserPrefs.SetInt ("Loged", 0);
		}
	}
	
	void Update ()
	{
		// If QWERTIES BUTTON is pressed for android escape
		if (Input.GetKeyUp (KeyCode.Escape)) {
			BtnBack ();
		}
		// Only LoadLevel sets loadLevel, and it assigns loaded in the same call, so this read
		// happens on a later frame with the operation already present.
		if(loadLevel != string.Empty){			
			loading.transform.Find("Foreground").GetComponent<UISprite>().fillAmount = loaded.progress;			
		}
	}
	
	/// <summary>
	/// GCM support for push notifications
	/// Registers the device token with the game server
	/// </summary>
	private void registerForPushNotifications()
	{
		// Registration runs only on Android. Elsewhere no handler is added, and OnDestroy then
		// removes a null delegate, which C# events accept as a no-op.
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		// called when the device has been registered
		GoogleCloudMessagingManager.registrationSucceededEvent += pushRegistered = ( regId ) =>
        {
          // Posts the returned registration id with the player id, language and platform to the
          // push endpoint. PushRegister only waits for the reply and logs it.
          WWWForm form = new WWWForm();
		  form.AddField("player_id",Setting.playerId);
		  form.AddField("token",regId);
		  form.AddField("package_name","net.solnozo.flickshoot2");
		  form.AddField("version",29);
		  form.AddField("lang", UserPrefs.GetString("Language"));
		  form.AddField("os", Application.platform.ToString());
		  
		  WWW www = new WWW("https://api.game.example/pushNew.php",form);
		  StartCoroutine(PushRegister(www));
        };
		
		// register
		GoogleCloudMessaging.register( "YOUR_GCM_SENDER_ID" );
	}
	
	// a reset reloads the scene: the old menu's handler goes with it
	void OnDestroy(){
		GoogleCloudMessagingManager.registrationSucceededEvent -= pushRegistered;
	}
	
	/// <summary>
	/// Yielding a WWW suspends until the request finishes, so the log holds the complete reply
	/// text.
	/// </summary>
	IEnumerator PushRegister(WWW www){
		
		yield return www;
		Debug.Log(www.text);
	}
	
	public void pushNotificationReceived( string jsonData )
	{
		// the user clicked or was directed here by the notification. jsonData would contain anything you supplied
		// as the value for the extraData parameter of the notification.
		Debug.Log( jsonData );
	}
	
	/// <summary>
	/// Applies the saved sound settings and picks the opening page. It hides login bonus markers
	/// already claimed, requests user info, draws local values in the meantime, dresses the menu
	/// player and fills the mission list.
	/// </summary>
	private void Init ()
	{		
		OnSoundChange ();
		OnMusicChange ();		
		// A MultiPlayer object found here was carried over from an earlier scene, so the menu goes
		// to Home and disconnects it.
		GameObject multiplayer = GameObject.Find ("MultiPlayer");
		if (multiplayer != null) {
			Setting.currentPage = MenuPages.Home;
			ChangePage (Setting.currentPage);
			multiplayer.GetComponent<MultiPlayer> ().Disconnect ();
		} else {	
			// Coming back from a mission opens the missions popup once. The flag is cleared so
			// that later visits use the saved page.
			if (Setting.menuFromMission) {
				ChangePage (MenuPages.Achievement);
				Setting.menuFromMission = false;
			} else {
				ChangePage (Setting.currentPage);
			}
		}		
		if (Setting.loginBonusFacebook == 1) {
			login.transform.Find ("Popup/facebook-button/Sprite").gameObject.SetActive (false);
		}
		if (Setting.loginBonusGoogle == 1) {
			login.transform.Find ("Popup/google-button/Sprite").gameObject.SetActive (false);
		}
		if (UserPrefs.GetInt ("store_rating", 0) == 1) {
			menuFooter.HideRateGift ();
		}
		GetUserInfo ();		
		// Shows local values and the default portrait at once. WaitForUserInfo redraws with server
		// data once the request returns.
		RefreshUserInfo (false);
		// Only the first skinned mesh is used, and its material slots are fixed. Slot 0 takes the
		// jersey texture, slot 1 the skin and slot 2 the crampon, each loaded from Resources for
		// the equipped store item.
		SkinnedMeshRenderer[] renderer = player.GetComponentsInChildren<SkinnedMeshRenderer>() ;	
		renderer [0].renderer.materials [1].SetTexture ("_MainTex", Resources.Load (Setting.storeSkin [Setting.currentSkin].texture) as Texture);
		renderer [0].renderer.materials [0].SetTexture ("_MainTex", Resources.Load (Setting.storeJersey [Setting.currentJersey].texture) as Texture);	
		renderer [0].renderer.materials [2].SetTexture ("_MainTex", Resources.Load (Setting.storeCrampon [Setting.currentCrampon].texture) as Texture);
		FillMissions ();
	}
	
	/// <summary>
	/// Rebuilds the five mission rows from Setting.activeMissions and sets the badge count.
	/// </summary>
	private void FillMissions ()
	{		
		// Counts missions whose reward is not yet taken. When all five are taken,
		// Setting.GetNewForCompleteds replaces them and the badge shows 5.
		int activeMission = 0;
		for (int i = 0; i < 5; i ++) {
			if (Setting.activeMissions [i].hasRewardGiven == 0) {
				activeMission ++;
			}
		}
		if (activeMission == 0) {
			Setting.GetNewForCompleteds ();
			activeMission = 5;
		}
		// Cost rises by 1000 for every five missions reached overall. Example: missionIndex 7 in
		// cycle 1 gives (7 + 0) / 5 + 1 = 2, so 2000, while missionIndex 4 gives 1000.
		// SkipOrReward repeats this formula, so both places must change together.
		int missionCost = ((Setting.missionIndex + (Setting.levelCycle - 1) * Mission.MissionList.Length) / 5 + 1) * 1000;		
		for (int i = 0; i < 5; i ++) {			
			Transform item = missions.transform.Find ("Scroll View/UIGrid/Item-" + (i + 1));
			// The title number counts across cycles: slot i shows missionIndex + i + 1, plus one
			// full MissionList length for each earlier cycle.
			item.Find ("title").GetComponent<UILabel> ().text = Localization.Get ("btnMissons") + " " + (Setting.missionIndex + i + 1 + (Setting.levelCycle - 1) * Mission.MissionList.Length);
			item.Find ("text").GetComponent<UILabel> ().text = Setting.GetMissionText (i);
			item.gameObject.SetActive (true);
			// A row has three states. Done and rewarded hides the row; done but unrewarded shows
			// only the reward button; not done shows play and skip.
			if (Setting.activeMissions [i].hasDone == 1) {
				item.Find ("cup").GetComponent<UISprite> ().color = Color.yellow;
				if (Setting.activeMissions [i].hasRewardGiven == 1) {
					item.gameObject.SetActive (false);
				} else {
					item.Find ("button-play").gameObject.SetActive (false);
					item.Find ("button-skip").gameObject.SetActive (false);
					item.Find ("button-reward").gameObject.SetActive (true);
				}
			} else {
				item.Find ("cup").GetComponent<UISprite> ().color = Color.white;
				item.Find ("button-play").gameObject.SetActive (true);
				item.Find ("button-skip").gameObject.SetActive (true);
				item.Find ("button-reward").gameObject.SetActive (false);
			}
			// The XP text is fixed. SkipOrReward decides how much XP is actually granted.
			item.Find ("xp").GetComponent<UILabel> ().text = "+ 200 XP";
			item.Find ("mp").GetComponent<UILabel> ().text = missionCost + " MP";
		}
		// Reposition lays the grid out again after rows were hidden or shown.
		missions.transform.Find ("Scroll View/UIGrid").GetComponent<UIGrid> ().Reposition ();
		cupsNew.transform.Find ("Label").GetComponent<UILabel> ().text = activeMission.ToString ();
		cupsNew.SetActive (true);
	}
	
	void displayRatingPopup ()
	{
		// The OK handler is attached to MessageBox.messageOk right after Show, the same pattern
		// every prompt in this class uses.
		MessageBox.Show (Localization.Get ("rateText"), MessageBoxType.YesNo, AlertType.Question);
		MessageBox.messageOk += delegate {
			purchaseScript.BtnRate ();
		};
	}
	
	public void SkipOrReward (UnityEngine.Object item)
	{
		// Row objects are named with a 1-based slot after the dash, so "Item-3" gives index 2. A
		// finished mission pays its reward; an unfinished one offers to skip for the mission cost.
		int mIndex = Int32.Parse (item.name.Split ('-') [1]) - 1;		
		int missionCost = ((Setting.missionIndex + (Setting.levelCycle - 1) * Mission.MissionList.Length) / 5 + 1) * 1000;
		if (Setting.activeMissions [mIndex].hasDone == 1) {			
			// The reward flag is saved first, so the FillMissions call at the end hides this row.
			Setting.activeMissions [mIndex].hasRewardGiven = 1;
			Setting.SaveData ();
			int optionCoinMulti = 1;
			// These ball indices double the coin reward. The set 18, 19, 24, 26 below doubles the
			// XP to 400, so 24 and 26 double both.
			if (Setting.currentBall == 16 || Setting.currentBall == 17 || Setting.currentBall == 24 || Setting.currentBall == 26) {
				optionCoinMulti = 2;
			}
			Setting.lastCoins += (missionCost * optionCoinMulti);
			missions.transform.Find ("Scroll View/particle").particleSystem.Play ();
			// CountCoins animates the label from the old total to the new one over one second.
			StartCoroutine (CountCoins (Setting.lastCoins - (missionCost * optionCoinMulti), Setting.lastCoins, 1f));
			soundManager.PlayCoinSound (1f);			
			if (Setting.currentBall == 18 || Setting.currentBall == 19 || Setting.currentBall == 24 || Setting.currentBall == 26) {
				Setting.playerXP += 400;
			} else {
				Setting.playerXP += 200;
			}			
			// Each rank spans 1000 XP, and rank r ends at r × 1000. Example: at rank 3, XP
			// reaching 3050 passes 3000, so rank becomes 4 and the bar fills to 1, which
			// FillTheBar then resets to 0. At XP 2450 the bar moves to (2450 − 2000) / 1000 =
			// 0.45. Only one rank step happens per call.
			int nextLevel = Setting.playerRank * 1000;
			if (Setting.playerXP >= nextLevel) {
				Setting.playerRank++;
				playerRankNo.text = Setting.playerRank.ToString ("0");
				playerRank.gameObject.particleSystem.Play ();
				soundManager.PlayOneShot (soundManager.levelUpSound, 1f);
				StartCoroutine (FillTheBar (playerRankBar, playerRankBar.fillAmount, 1f, 0.5f));
			} else {
				float to = (Setting.playerXP - (Setting.playerRank - 1) * 1000) / 1000f;
				StartCoroutine (FillTheBar (playerRankBar, playerRankBar.fillAmount, to, 0.5f));
			}
			// Only every tenth mission number is sent to analytics.
			if ((Setting.missionIndex + mIndex + 1) % 10 == 0) {
				googleAnalytics.LogEvent(new EventHitBuilder()
	        	.SetEventCategory("Missions")
	        	.SetEventAction("Get Reward")
	        	.SetEventLabel("Mission " + (Setting.missionIndex + mIndex + 1))
	        	.SetEventValue(missionCost)
				);
			}			
			FillMissions ();
		} else {			
			// Skipping needs at least the mission cost in coins. Otherwise only an info box
			// appears and nothing changes.
			if (Setting.lastCoins < missionCost) {
				MessageBox.Show (Localization.Get ("skipNotEnough").Replace ("[X]", "[00FF00]" + missionCost.ToString () + "[-]"), MessageBoxType.OnlyOk, AlertType.Coin);				
				return;
			}
			MessageBox.Show (Localization.Get ("skipMission").Replace ("[X]", "[00FF00]" + missionCost.ToString () + "[-]"), MessageBoxType.YesNo, AlertType.Coin);
			// Runs only if the player confirms. The mission is completed, coins are deducted, the
			// reward is marked and saved, and a fixed 200 XP is added with the same rank-up rule
			// as the reward branch.
			MessageBox.messageOk += delegate {
				Setting.CompleteMission (mIndex);
				Setting.lastCoins -= missionCost;
				coinsLabel.text = string.Format ("{0:n0}", Setting.lastCoins);				
				Setting.activeMissions [mIndex].hasRewardGiven = 1;
				Setting.SaveData ();				
				Setting.playerXP += 200;				
				int nextLevel = Setting.playerRank * 1000;
				if (Setting.playerXP >= nextLevel) {					
					Setting.playerRank++;
					soundManager.PlayOneShot (soundManager.levelUpSound, 1f);
					playerRankNo.text = Setting.playerRank.ToString ("0");
					playerRank.gameObject.particleSystem.Play ();
					StartCoroutine (FillTheBar (playerRankBar, playerRankBar.fillAmount, 1f, 0.5f));
				} else {
					float to = (Setting.playerXP - (Setting.playerRank - 1) * 1000) / 1000f;					
					StartCoroutine (FillTheBar (playerRankBar, playerRankBar.fillAmount, to, 0.5f));
				}
				if ((Setting.missionIndex + mIndex + 1) % 10 == 0) {
					googleAnalytics.LogEvent(new EventHitBuilder()
		        	.SetEventCategory("Missions")
		        	.SetEventAction("Skip")
		        	.SetEventLabel("Mission " + (Setting.missionIndex + mIndex + 1))
		        	.SetEventValue((Setting.missionIndex/5 + 1) * Setting.levelCycle * 1000)
					);
				}
				FillMissions ();
			};
		}
	}
	
	/// <summary>
	/// Scales the label up and adds an equal integer step each frame, then writes the exact target
	/// and scales back. Example: 2000 coins over 1 second gives a step of 2000 / 60, truncated to
	/// 33. That runs for about 61 frames, and the last assignment corrects the overshoot to 2000.
	/// </summary>
	IEnumerator CountCoins (int from, int to, float time)
	{
		TweenScale.Begin (coinsLabel.gameObject, 0.5f, Vector3.one * 1.5f);
		int k = from;
		int dif = (int)((to - from) / (time * 60f));
		while (k < to) {
			k += dif;
			coinsLabel.text = k.ToString ();
			yield return new WaitForEndOfFrame ();
		}
		coinsLabel.text = to.ToString ();
		TweenScale.Begin (coinsLabel.gameObject, 0.5f, Vector3.one);
	}
	
	/// <summary>
	/// Uses 60 steps per second of time, so 0.5 gives 30 frames, each adding (to − from) / 30. A
	/// target of exactly 1 marks a rank-up, so after one more frame the bar empties to 0 for the
	/// new rank.
	/// </summary>
	public IEnumerator FillTheBar (UISprite bar, float from, float to, float time)
	{
		int step = (int)(60f * time);
		bar.fillAmount = from;
		float inc = (to - from) / step;
		for (int i = 0; i < step; i++) {
			bar.fillAmount += inc;
			yield return new WaitForEndOfFrame ();
		}		
		if (to == 1f) {
			yield return new WaitForEndOfFrame ();
			bar.fillAmount = 0f;
		}
	}
	
	
	/// <summary>
	/// Starts Bonus mode outside any mission. It clears replay, multiplayer and direct-mission
	/// state and applies the equipped stadium, jersey and ball before loading the game scene.
	/// </summary>
	public void btnBonus(){

		Setting.replayMode = false;
		Setting.multiMode = false;
		storeScript.ChangeStadium(true);
		storeScript.ChangeJersey(true);
		storeScript.ChangeBall(true);						
		Setting.directMission = false;
		Setting.directMissionID = -1;		
		Setting.currentMode = GameModes.Bonus;		
		LoadLevel("Game");
	}
	
	public void GoToMission (UnityEngine.Object item)
	{		
		// "Item-2" gives slot 1. The mode comes from that mission, and directMission with
		// directMissionID records the slot in Setting for the game scene.
		int missionIndex = Int32.Parse (item.name.Split ('-') [1]) - 1;
		GameModes missionMode = Setting.activeMissions [missionIndex].mode;
		Setting.currentMode = missionMode;
		Setting.replayMode = false;
		Setting.multiMode = false;
		storeScript.ChangeStadium (true);
		storeScript.ChangeJersey (true);
		storeScript.ChangeBall(true);				
		Setting.directMission = true;
		Setting.directMissionID = missionIndex;
		if ((Setting.missionIndex + missionIndex + 1) % 10 == 0) {
			googleAnalytics.LogEvent(new EventHitBuilder()
	        .SetEventCategory("Missions")
	        .SetEventAction("Play")
	        .SetEventLabel("Mission " + (Setting.missionIndex + missionIndex + 1))
			);
		}
		LoadLevel ("Game");
	}
	
	public void PlayerNameChanged ()
	{
		// The name is stored without "|", the character WaitForUserInfo splits server replies on.
		Setting.playerName = playerName.text.Replace ("|", string.Empty);
		UserPrefs.SetString ("PlayerName", Setting.playerName);
		GetUserInfo ();
	}
	private void RateControl()
	{
		// After the third run, and until Rated is stored as 1, the rating prompt takes priority.
		// Otherwise the like prompt may show, and both never appear on the same launch.
		if (UserPrefs.GetInt ("Rated", 0) == 0 && UserPrefs.GetInt ("Run", 0) > 3) {
			displayRatingPopup ();
		} else {
			LikeControl ();
		}
	}
	
	public void btnGoogleLogin() {
		// Clears both flags so that a plain sign-in opens no extra screen afterwards.
		fromTopList = false;
		fromAchievements = false;
		PlayGameServices.authenticate();
	}

	/// <summary>
	/// Handler for GPGManager.authenticationSucceededEvent. Pays a one-time 10000 coin bonus
	/// tracked by Setting.loginBonusGoogle and takes the name and avatar from the Play Games
	/// profile. It then re-sends user info and opens leaderboards or achievements if a button asked
	/// for them.
	/// </summary>
	void GoogleLogin(string param)
	{
		Debug.Log ("Google Login success "+param);
		UserPrefs.SetInt ("Loged", 1);
		fbConnect.text = Localization.Get ("logout");
		if (Setting.loginBonusGoogle == 0) {
			Setting.lastCoins += 10000;	
			Setting.loginBonusGoogle = 1;
			login.transform.Find ("Popup/google-button/Sprite").gameObject.SetActive (false);
			purchaseScript.ButtonFree();
		}
		Setting.playerName = PlayGameServices.getLocalPlayerInfo ().name;
		// An empty profile avatar keeps the previously stored address.
		if(!String.IsNullOrEmpty (PlayGameServices.getLocalPlayerInfo ().avatarUrl)){
			Setting.avatar_url = PlayGameServices.getLocalPlayerInfo ().avatarUrl;
		}
		GetUserInfo ();
		CloseLogin ();				
		
		if(fromAchievements){
			PlayGameServices.showAchievements();
		}else if(fromTopList){
			PlayGameServices.showLeaderboards();
		} 
		fromAchievements = false;
		fromTopList = false;		
		
		// Unlocks achievement index 3 when sign-in succeeds during local hour 2.
		int nowHour = DateTime.Now.Hour;
		if(nowHour == 2){
			Setting.UnlockAchievement(3);
		}
		
	}

	void GoogleLoginFailed(string error)
	{
		Debug.Log ("Google Login fail "+error);
		CloseLogin ();
	}

	/// <summary>
	/// Subscriptions follow the component's enabled state. Each handler added here is removed again
	/// in OnDisable.
	/// </summary>
	void OnEnable(){
		GoogleIABManager.billingSupportedEvent += billingSupported;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		FacebookManager.sessionOpenedEvent += FacebookLogin;
		FacebookManager.loginFailedEvent += FacebookLoginFailed;		
		GPGManager.authenticationSucceededEvent += GoogleLogin;
		GPGManager.authenticationFailedEvent += GoogleLoginFailed;
		
		
		GoogleCloudMessagingManager.notificationReceivedEvent += OpenFromNotification;		
	}
	
	void OnDisable(){
		GoogleIABManager.billingSupportedEvent -= billingSupported;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;		
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		FacebookManager.sessionOpenedEvent -= FacebookLogin;
		FacebookManager.loginFailedEvent -= FacebookLoginFailed;
		GPGManager.authenticationSucceededEvent -= GoogleLogin;
		GPGManager.authenticationFailedEvent -= GoogleLoginFailed;
		
		GoogleCloudMessagingManager.notificationReceivedEvent -= OpenFromNotification;
	}
	
	void billingNotSupportedEvent (string error)
	{	}

	void queryInventorySucceededEvent (List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Debug.Log (string.Format ("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
		// Products whose id starts with ticket or mp are collected and consumed together. Every
		// other owned product except starterpack is passed back to purchaseScript.CompletePurchase
		// with both flags true.
		List<string> ticketProducts = new List<string> ();
		for (int i=0; i < purchases.Count; i++) {
			if (purchases [i].productId.StartsWith ("ticket") || purchases [i].productId.StartsWith ("mp")) {
				ticketProducts.Add (purchases [i].productId);
			} else {
				if (purchases [i].productId != "starterpack") {
					purchaseScript.CompletePurchase (true, purchases [i].productId, true);
				}
			}
		}
		GoogleIAB.consumeProducts (ticketProducts.ToArray ());
	}
	
	
	void queryInventoryFailedEvent (string error)
	{
		Debug.Log ("queryInventoryFailedEvent: " + error);

	}
	void billingSupported(){		
		// Requests product data for purchaseScript.IAPids. A null list leaves IAPReady unchanged;
		// otherwise each price is stored under its product id and PriceUpdater shows it.
		IAP.requestProductData (purchaseScript.IAPids, purchaseScript.IAPids, delegate(List<IAPProduct> productList) {
			if (productList != null) {
				Setting.IAPReady = true;
				foreach (IAPProduct p in productList) {
					Setting.iapPrices[p.productId] = p.price;
				}
				PriceUpdater.updatePrices();
			}
		});
	}
	
	private void OpenFromNotification (string extraData)
	{
		Debug.Log("Will log notification click");
		// Logs the notification click with the notification's extra data as the event label.
		googleAnalytics.LogEvent(new EventHitBuilder()
        .SetEventCategory("Push")
        .SetEventAction("Clicked")
        .SetEventLabel(extraData)
		);
	}
	
	private void LikeControl ()
	{
		// Shown at most once, because Liked is stored as 1 as soon as the prompt appears, whatever
		// the answer. It needs more than three runs and a valid Facebook session.
		if (UserPrefs.GetInt ("Liked", 0) == 0 && UserPrefs.GetInt ("Run", 0) > 3 && FacebookCombo.isSessionValid ()) {
			MessageBox.Show (Localization.Get ("FBMsgLike").Replace ("[X]", "250"), MessageBoxType.OkCancel, AlertType.Info);
			MessageBox.messageOk += delegate {
				purchaseScript.BtnLike ();
			};
			UserPrefs.SetInt ("Liked", 1);
		}
	}
	
	public void BtnFBLogin ()
	{
		soundManager.PlayOneShot (soundManager.beepSound);
		// Only the email read permission is requested. The result arrives through FacebookLogin or
		// FacebookLoginFailed.
		FacebookCombo.loginWithReadPermissions( new string[] { "email" } );
	}
	
	
	public void btnLogin ()
	{
		// Works as a toggle on the stored Loged flag. When it is set, the method signs out of
		// whichever of Facebook and Play Games is active; otherwise it opens the login popup.
		if (UserPrefs.GetInt ("Loged", 0) == 1) {
			if(FacebookCombo.isSessionValid ()){				
				FacebookCombo.logout ();
				fbConnect.text = Localization.Get ("btnLogin");
				UserPrefs.SetInt ("Loged", 0);
			}
			if(PlayGameServices.isSignedIn ()){
				PlayGameServices.signOut ();
				fbConnect.text = Localization.Get ("btnLogin");
				UserPrefs.SetInt ("Loged", 0);
			}
		} else {
			login.animation.Play ("popup_open");
		}
	}
	
	/// <summary>
	/// Handler for FacebookManager.sessionOpenedEvent. Pays a one-time 5000 coin bonus, then asks
	/// for the profile asynchronously.
	/// </summary>
	public void FacebookLogin ()
	{
		CloseLogin ();
		Debug.Log ("facebook login success");		
		UserPrefs.SetInt ("Loged", 1);
		if (Setting.loginBonusFacebook == 0) {
			Setting.lastCoins += 5000;
			Setting.loginBonusFacebook = 1;
			login.transform.Find ("Popup/facebook-button/Sprite").gameObject.SetActive (false);
		}
		// When the profile arrives without error, the name and a 256-pixel avatar address built
		// from the profile id are stored, and user info is sent again.
		Facebook.instance.getMe( (error, result) => {
                       if (error == null) {
							if(result == null) return;
							Setting.playerName = result.name;
							Setting.avatar_url = "https://graph.facebook.com/" + result.id + "/picture?width=256&height=256";
							GetUserInfo ();
							purchaseScript.ButtonFree ();
                       }
                    } );
		fbConnect.text = Localization.Get ("logout");
	}

	void FacebookLoginFailed(Prime31.P31Error obj)
	{
		Debug.Log("facebook login fail");			
		CloseLogin ();		
		// User info is still sent after a failure, so the menu gets server data either way.
		GetUserInfo ();
	}
	
	
	/// <summary>
	/// Posts the local profile with cmd info: id, name, rank, coins, language, platform and avatar,
	/// plus a Facebook token or Play Games id when signed in. The secure_code field is the MD5 of a
	/// fixed prefix joined with the player id. WaitForUserInfo handles the reply, and if building
	/// the request throws, local values are redrawn instead.
	/// </summary>
	public void GetUserInfo ()
	{		
		try {
			WWWForm form = new WWWForm ();
			form.AddField ("secure_code", Security.Md5Sum ("YOUR_SECRET_SALT" + Setting.playerId));
			Debug.Log("posting player id " + Setting.playerId);
			form.AddField ("player_id", Setting.playerId);
			form.AddField ("version", 29);
			form.AddField ("lang", UserPrefs.GetString ("Language"));
			form.AddField ("platform", Application.platform.ToString ());
			form.AddField ("cmd", "info");
			form.AddField ("avatar_url", Setting.avatar_url);
			if (FacebookCombo.isSessionValid ()) {
				form.AddField ("fb_token", FacebookCombo.getAccessToken ());
			}
			if (PlayGameServices.isSignedIn ()) {
				form.AddField ("google_id", PlayGameServices.getLocalPlayerInfo ().playerId);
			}			
			form.AddField ("name", Setting.playerName);
			form.AddField ("level", Setting.playerRank);
			form.AddField ("coin", Setting.lastCoins);		
			WWW www = new WWW ("https://api.game.example/userNew.php", form);		
			StartCoroutine (WaitForUserInfo (www));
		} catch (Exception e) {
			Debug.Log ("get user info error:" + e.Message);
			RefreshUserInfo (false);
		}
	}
	
	IEnumerator WaitForUserInfo (WWW www)
	{		
		// Shows the wait indicator and the default portrait while the request runs. Portrait
		// resources are numbered from 1, so skin 0 loads the one ending in "1s".
		infoWaiting.SetActive (true);
		Setting.playerPhoto = Resources.Load ("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
		playerPhoto.mainTexture = Setting.playerPhoto;
		playerPhotoTexture.mainTexture = Setting.playerPhoto;
		yield return www;
		if (www.error == null) {
			Debug.Log (www.text);
			// An empty body changes nothing. Otherwise the reply must hold at least three
			// "|"-separated JSON parts in this order: user info, update info and settings.
			if (www.text != string.Empty) {
				char[] seperator = {'|'};				
				string[] results = www.text.Split (seperator);				
				var user_info = OldPrime31.Json.jsonDecode (results [0]);
				var updateInfo = OldPrime31.Json.jsonDecode (results [1]);
				var settings = OldPrime31.Json.jsonDecode (results [2]);
				if (user_info is Hashtable) {
					if (((Hashtable)user_info).ContainsKey ("error")) {
						coinsLabel.text = Localization.Get ("Error");
					} else {
						
						// Server values replace the local id, Facebook id, name, avatar and
						// country. The casts expect each key to be present as a string.
						Setting.playerId = (string)((Hashtable)user_info) ["playerId"];
						Setting.playerFB = (string)((Hashtable)user_info) ["facebook_id"];
						Setting.playerName = (string)((Hashtable)user_info) ["name"];
						Setting.avatar_url = (string)((Hashtable)user_info) ["avatar_url"];
						Setting.country = (string)((Hashtable)user_info) ["country"];

						
						UserPrefs.SetFloat ("PlayerRank", Setting.playerRank);				
						UserPrefs.SetString ("PlayerName", Setting.playerName);
						// A live multiplayer connection also receives the new name.
						if (multiPlayer != null && multiPlayer.Connection.isConnected ()) {
							multiPlayer.SetName (Setting.playerName);
						}
						bool resetData = false;
						Hashtable ui = (Hashtable)updateInfo;						
						// The update notice shows only while Setting.updateMessageShown is false,
						// and it then sets the flag. On that call the gifts and settings below are
						// skipped.
						bool isUpdate = (string)ui ["update"] == "true";
						if (isUpdate && !Setting.updateMessageShown) {
							string message = (string)ui ["message"];								
							MessageBox.Show (message, MessageBoxType.OkCancel, AlertType.Question);
							MessageBox.messageOk += delegate {															
								Application.OpenURL ("market://details?id=net.solnozo.flickshoot2");
							};
							Setting.updateMessageShown = true;
						} else {
							if (resetData) {									
									LoadLevel ("Menu");
							} else {
								// Missing daily, free or promotion keys count as 0. A positive
								// promotion turns on promotion state and pays 20000 coins once,
								// guarded by Setting.promotionCoinGiven.
								int dailyGift = 0;
								int freeGift = 0;
								if(((Hashtable)user_info).ContainsKey("daily")){
									dailyGift = Int32.Parse((string)((Hashtable)user_info)["daily"]);
								}
								if(((Hashtable)user_info).ContainsKey("free")){
									freeGift = Int32.Parse((string)((Hashtable)user_info)["free"]);
								}
								int promotion = 0;
								if(((Hashtable)user_info).ContainsKey("promotion")){
										promotion = Int32.Parse((string)((Hashtable)user_info)["promotion"]);
								}
								if(promotion > 0){
									Setting.isPromotion = true;
									if(!Setting.promotionCoinGiven){
										Setting.lastCoins += 20000;
										Setting.promotionCoinGiven = true;
									}
									
								}
								// With both gifts, the free gift box opens and adds its tickets
								// only after the daily box is confirmed. With only a free gift, it
								// shows at once.
								if(dailyGift > 0){									
									Setting.playerTicket += dailyGift;
									MessageBox.Show(Localization.Get("DailyGift").Replace("[X]",dailyGift.ToString()),MessageBoxType.OnlyOk,AlertType.Question);
									MessageBox.messageOk += delegate {
										if(freeGift > 0){
											MessageBox.Show(Localization.Get("FreeGift").Replace("[X]",freeGift.ToString()),MessageBoxType.OnlyOk,AlertType.Question);
											Setting.playerTicket += freeGift;
										}
									};
								}else{
									if(freeGift > 0){
										MessageBox.Show(Localization.Get("FreeGift").Replace("[X]",freeGift.ToString()),MessageBoxType.OnlyOk,AlertType.Question);
										Setting.playerTicket += freeGift;
									}	
								}
								
								// The settings part must contain every key read here. Each value
								// is parsed from its string form, and the end-game ad flag counts
								// only when it equals 1.
								Hashtable ad_settings = (Hashtable)settings;
								Setting.is_admob_enabled = Int32.Parse(ad_settings["is_admob_enabled"].ToString());
								Setting.admob_show_frequency = Int32.Parse(ad_settings["admob_show_frequency"].ToString());
								Setting.firstPushTime = Int32.Parse(ad_settings["firstPushTime"].ToString());
								Setting.secondPushTime = Int32.Parse(ad_settings["secondPushTime"].ToString());
								
								Setting.isEndGameAdEnabled = Int32.Parse(ad_settings["endGameAdEnabled"].ToString()) == 1 ;
								Setting.EndGameAdImageUrl = ad_settings["endGameAdImageUrl"].ToString();
								Setting.EndGameAdTargetUrl = ad_settings["endGameAdTargetUrl"].ToString();
								// The ad image downloads in the background into
								// Setting.EndGameAdImage.
								if(Setting.isEndGameAdEnabled){
									WWW adWWW = new WWW(Setting.EndGameAdImageUrl);
									 StartCoroutine(DownloadEndGameAd(adWWW));
								}
							}
						}
						// Redraws with server data, this time also loading the flag and avatar.
						RefreshUserInfo (true);
					}
				} else {				
					// A first part that is not a JSON object is shown as an error, with local
					// values redrawn.
					coinsLabel.text = Localization.Get ("Error");
					RefreshUserInfo (false);
					Debug.Log ("User Info Error : " + www.text);
				}
			}
		} else {
			RefreshUserInfo (false);
			Debug.Log ("User Info Error : " + www.error);
		}
		// Reached on every path once the request has finished, so the indicator never stays on
		// after a reply.
		infoWaiting.SetActive (false);
	}	

	IEnumerator DownloadEndGameAd(WWW www){
		yield return www;
		// A failed download stores null, so no image from an earlier download remains.
		if (www.error == null) {
			Setting.EndGameAdImage = www.texture;
		} else {
			Setting.EndGameAdImage = null;
		}
	}
	
	/// <summary>
	/// Copies Setting values into the header and the multiplayer profile widgets. The saved
	/// PlayerName preference wins over Setting.playerName for the header label.
	/// </summary>
	public void RefreshUserInfo (bool getPhoto)
	{		
		coinsLabel.text = string.Format ("{0:n0}", Setting.lastCoins);
		ticketsLabel.text = Setting.playerTicket.ToString ();		
		playerName.text = UserPrefs.GetString ("PlayerName", Setting.playerName);		
		playerRankNo.text = Setting.playerRank.ToString ();
		multiMenu.searchingMenu.transform.Find ("Header/CoinLabel").GetComponent<UILabel> ().text = string.Format ("{0:n0}", Setting.lastCoins);
		// Fraction of the current rank's 1000 XP: rank 2 with 1300 XP gives 0.3. The header bar
		// always animates up from 0.
		float ratio = (Setting.playerXP - (Setting.playerRank - 1) * 1000) / 1000f;
		StartCoroutine (FillTheBar (playerRankBar, 0f, ratio, 0.5f));
		multiMenu.playerProfile.transform.Find ("PlayerName").GetComponent<UILabel> ().text = Setting.playerName;
		multiMenu.playerProfile.transform.Find ("LevelStar/LevelNo").GetComponent<UILabel> ().text = Setting.playerRank.ToString ();
		multiMenu.playerProfile.transform.Find ("XpBar").GetComponent<UISprite> ().fillAmount = ratio;
		// With getPhoto, the flag loads from Resources by country code and the avatar from its
		// address. An empty address, or getPhoto false, uses the skin portrait.
		if (getPhoto) {
			Texture flag  = Resources.Load ("flags/" + Setting.country) as Texture;			
			multiMenu.playerProfile.transform.Find ("Flag").GetComponent<UITexture> ().mainTexture = flag;
			Setting.playerFlag = flag;
			if (Setting.avatar_url == string.Empty) {
				Setting.playerPhoto = Resources.Load ("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
				playerPhoto.mainTexture = Setting.playerPhoto;
				playerPhotoTexture.mainTexture = Setting.playerPhoto;
			} else {
				WWW www = new WWW (Setting.avatar_url);
				StartCoroutine (DownloadProfilePicture (www));
			}
		} else {			
			Setting.playerPhoto = Resources.Load ("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
			playerPhoto.mainTexture = Setting.playerPhoto;
			playerPhotoTexture.mainTexture = Setting.playerPhoto;
		}
	}
	
	IEnumerator WaitFlag (WWW wwwFlag)
	{
		yield return wwwFlag;
		// Applies the downloaded flag only when the request succeeded and returned a texture.
		// Otherwise the current flag stays.
		if (wwwFlag.error == null) {
			if (wwwFlag.texture != null) {
				multiMenu.playerProfile.transform.Find ("Flag").GetComponent<UITexture> ().mainTexture = wwwFlag.texture;
				Setting.playerFlag = wwwFlag.texture;
			}
		}
	}
	
	IEnumerator DownloadProfilePicture (WWW www)
	{		
		yield return www;
		// A failed download falls back to the skin portrait.
		if (www.error == null ) {
			Setting.playerPhoto = www.texture;
			playerPhoto.mainTexture = Setting.playerPhoto;
			playerPhotoTexture.mainTexture = Setting.playerPhoto;
		} else {			
			Setting.playerPhoto = Resources.Load ("Texture/siyah/" + (Setting.currentSkin + 1) + "s") as Texture;
			playerPhoto.mainTexture = Setting.playerPhoto;
			playerPhotoTexture.mainTexture = Setting.playerPhoto;
		}
	}

	public void LoadLevel (string newLevel)
	{
		// Disables menu input and shows the loading page before starting the asynchronous load.
		// Update then mirrors loaded.progress onto the loading bar.
		loadLevel = newLevel;		
		menuCamera.enabled = false;						
		ChangePage(MenuPages.Loading);
		loaded = Application.LoadLevelAsync (loadLevel);				
	}
	
	public void ChangePage (MenuPages newPage)
	{
		// Every call first hides the shared pages, back button, background and wait indicator and
		// resets the store, so each branch only turns on what its page needs. The store lowers the
		// music and raises the ambiance; every other page does the opposite.
		homePage.SetActive (false);
		gameModes.SetActive (false);		
		storeScript.Reset();
		storePage.SetActive (false);	
		storeButtons.SetActive (false);
		loading.SetActive (false);
		backButton.SetActive (false);		
		background.SetActive (false);
		infoWaiting.SetActive (false);
		if (newPage == MenuPages.Store) {
			soundManager.PlayMusic (0.1f);
			soundManager.PlayAmbiance (0.75f);
		} else {
			soundManager.PlayMusic (1f);
			soundManager.PlayAmbiance (0.1f);
		}
		if (newPage == MenuPages.Home) {						
			// The 3D scene comes back only when returning from GameModes or from multiplayer, the
			// two states where SinglePlayer or Login hid it. multiMode is cleared afterwards.
			if (currentPage == MenuPages.GameModes || Setting.multiMode) {
				container.SetActive (true);
				stadium.SetActive (true);
				player.GetComponent<MenuPlayer> ().AnimStart ();
				ball.animation.enabled = true;
				ball.animation.Play ("ball_coming");
			}
			Setting.multiMode = false;			
			menuFooter.Show (newPage);
			homePage.SetActive (true);
			gotoModes = false;
		}
		if (newPage == MenuPages.GameModes) {
			if (currentPage == MenuPages.Home) {
				gotoModes = false;
			}
			 // Started by name so that BtnBack can stop it with the same string.
			 StartCoroutine ("SinglePlayer");
		}
		if (newPage == MenuPages.MultiPlayer) {						
			background.SetActive (true);
			backButton.SetActive (true);
			multiMenu.OpenRooms ();
		}
		if(newPage == MenuPages.Setting){
			settingPage.animation.Play("popup_open");
			menuFooter.Show(newPage);
		}
		if (newPage == MenuPages.Store) {
			// Entering the store from Home sets gotoModes. After that, BtnBack returns Home and a
			// mode choice plays immediately. All five equipped items are applied to the preview.
			if (currentPage == MenuPages.Home) {
				gotoModes = true;
			}
			backButton.SetActive (true);
			storePage.SetActive (true);			
			background.SetActive (false);			
			if (Setting.currentMode != GameModes.None) {
				gameModeLabel.text = Localization.Get (Setting.currentMode.ToString ());
			} else {
				gameModeLabel.text = string.Empty;
			}
			storeScript.ChangeStadium (true);			
			storeScript.ChangeBall (true);
			storeScript.ChangeSkin (true);
			storeScript.ChangeJersey (true);
			storeScript.ChangeCrampon (true);
			if (newPage == MenuPages.Store) {
				storeButtons.SetActive (true);
				menuFooter.Show (newPage);
				storeScript.ChangeView (StoreViews.Store);
			}
		}		
		if (newPage == MenuPages.Achievement) {
			menuFooter.Show (newPage);
			missions.animation.Play("popup_open");
		}
		if (newPage == MenuPages.Replays) {			
			backButton.SetActive (true);
		}
		if(newPage == MenuPages.TopList){
			backButton.SetActive(true);
			toplistPage.SetActive(true);
		}
		if (newPage == MenuPages.Loading) {
			playerMenu.SetActive (false);
			loading.SetActive (true);
			menuFooter.Show (newPage);
		}
		// No click sound plays for the first page of a scene or while in multiplayer.
		if (currentPage != MenuPages.None && !Setting.multiMode) {
			soundManager.PlayOneShot (soundManager.beepSound);
		}
		// currentPage stays Home on this step, because SinglePlayer checks for Home to play the
		// kick animation and then sets GameModes itself.
		if (currentPage == MenuPages.Home && newPage == MenuPages.GameModes){
			
		}else{
			currentPage = newPage;
		}
	}
	
	public void CloseMissions(){
		missions.animation.Play("popup_close");
		ChangePage(MenuPages.Home);		
	}
	
	public IEnumerator SinglePlayer ()
	{
		
		singleButtonPressed = true;		
		// From Home, the menu player kicks the ball and the coroutine waits frame by frame until
		// BallKicked, then 0.2 s more. From other pages it goes straight to the mode list.
		if (currentPage == MenuPages.Home) {
			menuPlayer.animState = false;
			menuPlayer.kickBall = true;
			while (!menuPlayer.BallKicked) {
				yield return new WaitForEndOfFrame ();
			}
			yield return new WaitForSeconds (0.2f);
		}
		currentPage = MenuPages.GameModes;
		menuFooter.Show (MenuPages.GameModes);
		// Lock icons are removed for modes already bought. Dribbling is also open during a
		// promotion.
		if (UserPrefs.GetInt ("practice_mode", 0) == 1) {
			gameModes.transform.Find ("Practice/Lock").gameObject.SetActive (false);
			gameModes.transform.Find ("Practice/Sprite").gameObject.SetActive (false);
		}
		if (UserPrefs.GetInt ("dribbling_mode", 0) == 1 || Setting.isPromotion) {
			gameModes.transform.Find ("Dribbling/Lock").gameObject.SetActive (false);
			gameModes.transform.Find ("Dribbling/Sprite").gameObject.SetActive (false);
		}
		backButton.SetActive (true);
		gameModes.SetActive (true);
		background.SetActive (true);
		
		// singleButtonPressed clears 0.1 s after the list appears, keeping Back and Settings
		// blocked through the transition.
		yield return new WaitForSeconds (0.1f);
		singleButtonPressed = false;
		player.animation.Stop ();
		if (UserPrefs.GetInt ("TournamentLevel", 0) > 0) {
			tournamentLevel.text = UserPrefs.GetInt ("TournamentLevel", 0).ToString ();
		} else {
			tournamentLevel.text = string.Empty;
		}
		
		// Hides the stadium and container and moves the player and ball to the same positions
		// Login uses. ChangePage(Home) restores the scene later.
		ball.animation.enabled = false;				
		stadium.SetActive (false);
		container.SetActive (false);
		player.transform.position = new Vector3 (1.654424f, 0.0125f, 0.4757463f);
		ball.transform.position = new Vector3 (0.8584835f, 0.6570168f, 0.4740155f);
	}
	
	private bool StoreNews ()
	{
		// Returns true when any stadium, jersey or ball item has opened equal to 1. The other
		// store lists are not checked.
		foreach (StoreItem item in Setting.storeStadium) {
			if (item.opened == 1) {
				return true;
			}
		}
		foreach (StoreItem item in Setting.storeJersey) {
			if (item.opened == 1) {
				return true;
			}
		}
		foreach (StoreItem item in Setting.storeBall) {
			if (item.opened == 1) {
				return true;
			}
		}
		return false;
	}
	
	void RefreshLang ()
	{
		Localization.language = UserPrefs.GetString ("Language", Application.systemLanguage.ToString ());		
		// FillMissions runs 0.25 s later through Invoke, so the mission texts are rebuilt in the
		// newly chosen language.
		Invoke("FillMissions",0.25f);
	}
	
	void OnSoundChange ()
	{
		// A missing SoundOn key counts as on. The flag drives both the On/Off icons and a sound
		// volume of 1 or 0.
		int isSoundOn = UserPrefs.GetInt ("SoundOn", 1);
		if (isSoundOn == 1) {
			soundButton.transform.Find ("On").gameObject.SetActive (true);
			soundButton.transform.Find ("Off").gameObject.SetActive (false);
			soundManager.soundsVolume = 1f;
		} else {
			soundButton.transform.Find ("Off").gameObject.SetActive (true);
			soundButton.transform.Find ("On").gameObject.SetActive (false);
			soundManager.soundsVolume = 0f;
		}
	}
	
	void OnMusicChange ()
	{
		// Same rule as OnSoundChange, applied to the MusicOn key and the music volume.
		int isMusicOn = UserPrefs.GetInt ("MusicOn", 1);
		if (isMusicOn == 1) {
			musicButton.transform.Find ("On").gameObject.SetActive (true);
			musicButton.transform.Find ("Off").gameObject.SetActive (false);
			soundManager.musicVolume = 1f;
		} else {
			musicButton.transform.Find ("Off").gameObject.SetActive (true);
			musicButton.transform.Find ("On").gameObject.SetActive (false);
			soundManager.musicVolume = 0f;
		}
	}
	
	public void ToggleSound ()
	{
		// Flips the stored flag; a missing key counts as on, so the first toggle turns sound off.
		int isSoundOn = UserPrefs.GetInt ("SoundOn", 1) == 1 ? 0 : 1;
		UserPrefs.SetInt ("SoundOn", isSoundOn);
		OnSoundChange ();
	}
	
	public void ToggleMusic ()
	{
		int isMusicOn = UserPrefs.GetInt ("MusicOn", 1) == 1 ? 0 : 1;
		UserPrefs.SetInt ("MusicOn", isMusicOn);
		OnMusicChange ();
	}
	
	public void ToggleLang ()
	{
		// Reads the choice from UIPopupList.current, so it only works when called from the
		// language list's change callback.
		UserPrefs.SetString ("Language", UIPopupList.current.value);		
		RefreshLang ();
	}
	
	public void BtnReset ()
	{
		MessageBox.Show (Localization.Get ("ResetConfirm"), MessageBoxType.YesNo, AlertType.Warning);
		MessageBox.messageOk += WaitForReset;
	}
	
	void WaitForReset ()
	{
		// Deletes every PlayerPrefs key and clears Setting.isInit before reloading the current
		// scene, so Awake runs the full first-run setup again.
		MessageBox.Dismiss ();
		PlayerPrefs.DeleteAll ();
		Setting.isInit = false;
		Application.LoadLevel (Application.loadedLevel);
	}
	
	void ResetAllData()
	{		
		// Sends the reset command with the same secure_code scheme as GetUserInfo and passes the
		// reply through WaitForUserInfo.
		WWWForm form = new WWWForm ();
		form.AddField ("secure_code", Security.Md5Sum ("YOUR_SECRET_SALT" + Setting.playerId));
		form.AddField ("player_id", Setting.playerId);
		form.AddField ("cmd", "reset");
		WWW www = new WWW ("https://api.game.example/userNew.php", form);
		StartCoroutine(WaitForUserInfo(www));
	}
	
	public void BtnBack ()
	{		
		// Ignored while the mode-list intro runs or a level is loading. Otherwise an open message
		// box is answered first, then the ticket window, then the purchase dialog, and only then
		// the current page.
		if (singleButtonPressed || menuFooter.currentPage == MenuPages.Loading)
			return;		
		StopCoroutine ("SinglePlayer");	
		if (MessageBox.messageType != MessageBoxType.None) {
			// A Wait box is left open. Other boxes get Ok, Cancel or Dismiss according to their
			// type.
			if (MessageBox.messageType != MessageBoxType.Wait) {			
				if (MessageBox.messageType == MessageBoxType.OnlyOk) {
					MessageBox.Ok ();
				} else if (MessageBox.messageType == MessageBoxType.OnlyCancel) {
					MessageBox.Cancel ();
				} else {			
					MessageBox.Dismiss ();
				}
			}
		} else {
			if (ticketScript.isWindowOpen) {
				ticketScript.BtnCloseTicket ();
			} else if (purchaseScript.dialogState) {
				purchaseScript.DialogClose ();
			} else if (currentPage == MenuPages.Home) {
				// Back on Home asks before quitting the application.
				MessageBox.Show ("EConfirm", MessageBoxType.YesNo, AlertType.Question);
				MessageBox.messageOk += delegate {
					Application.Quit ();
				};
			} else if (currentPage == MenuPages.Store) {
				// Store sub-views step back first. From the main store view, gotoModes decides
				// between Home and the mode list.
				if (storeScript.currentView != StoreViews.Store) {
					storeScript.GotoBack ();
				} else {
					if (gotoModes) {
						ChangePage (MenuPages.Home);
					} else {
						ChangePage (MenuPages.GameModes);
					}
				}
			}  else if (currentPage == MenuPages.Achievement) {
				missions.animation.Play("popup_close");
				ChangePage (MenuPages.Home);			
			} else if (currentPage == MenuPages.TopList) {
				toplistScript.StopAllCoroutines();
				ChangePage (MenuPages.Home);
			} else if (currentPage == MenuPages.GameModes) {
				if (gotoModes) {
					ChangePage (MenuPages.Store);
				} else {
					ChangePage (MenuPages.Home);
				}
			}  else if (currentPage == MenuPages.Setting) {
				settingPage.animation.Play("popup_close");
				ChangePage (MenuPages.Home);
			} else {
				// Pages not handled above fall through to multiplayer handling. From the room list
				// it closes the rooms and returns to the store; from search it shows the rooms
				// again and leaves the search.
				if (Setting.multiMode) {
					if (multiMenu.currentMenu == MultiPlayerMenu.CurrentMenu.room) {
						multiMenu.CloseRooms ();
						ChangePage(MenuPages.Store);
						return;
					} else if (multiMenu.currentMenu == MultiPlayerMenu.CurrentMenu.search) {						
						multiMenu.OpenRooms ();
						multiPlayer.Escape ();
					}
				}
			}
		}
	}
	
	public void BtnPlay ()
	{
		// Three cases. In multiplayer the equipped items are applied and the room list is
		// requested; with no mode chosen the mode list opens; otherwise a single-player game loads
		// with mission state cleared.
		if (Setting.multiMode) {
			storeScript.ChangeStadium (true);
			storeScript.ChangeJersey (true);
			storeScript.ChangeBall(true);
			storeScript.ChangeCrampon(true);
			ChangePage (MenuPages.MultiPlayer);
			multiPlayer.GetRoomList ();
		} else if (Setting.currentMode == GameModes.None) {
			ChangePage (MenuPages.GameModes);
		} else {
			Setting.replayMode = false;
			Setting.multiMode = false;
			storeScript.ChangeStadium (true);
			storeScript.ChangeJersey (true);
			storeScript.ChangeBall(true);
			storeScript.ChangeCrampon(true);
			Setting.directMission = false;
			Setting.directMissionID = -1;			
			LoadLevel ("Game");
		}
	}
	
	public void TutorialPlay(){
		// Loads the game with no mode and the Tutorial preference stored as 0.
		Setting.replayMode = false;
			Setting.multiMode = false;
			Setting.currentMode = GameModes.None;
			Setting.directMission = false;
			Setting.directMissionID = -1;
			UserPrefs.SetInt ("Tutorial", 0);
			soundManager.PlayOneShot (soundManager.beepSound);
			LoadLevel ("Game");
	}
	
	public void BtnSingle ()
	{
		// While Tutorial is 0 the player is asked first. OK runs TutorialPlay; Cancel stores 1, so
		// the question is not asked again, and opens the mode list.
		if(UserPrefs.GetInt("Tutorial", 0) == 0){
			MessageBox.Show ("TConfirm", MessageBoxType.YesNo, AlertType.Question);
			MessageBox.messageOk += TutorialPlay;
			MessageBox.messageCancel += delegate {
				UserPrefs.SetInt ("Tutorial", 1);
				ChangePage (MenuPages.GameModes);
			};
		}else{
			ChangePage (MenuPages.GameModes);
		}
		
	}
	
	public void BtnMulti ()
	{
		Connect (true);
	}
	
	public void BtnAchievement ()
	{
		ChangePage (MenuPages.Achievement);
	}
	
	public void BtnTopList ()
	{		
		// Without a session this starts sign-in and marks the leaderboard request, which
		// GoogleLogin carries out after success.
		if(!PlayGameServices.isSignedIn()){
			PlayGameServices.authenticate();
			fromTopList = true;
			fromAchievements = false;
		}else{				
			PlayGameServices.showLeaderboards();
		}
	}
	
	void BtnStore ()
	{
		ChangePage (MenuPages.Store);
	}
	
	public void BtnSetting ()
	{
		if(singleButtonPressed){
			return;
		}
		ChangePage (MenuPages.Setting);
	}
	
	void BtnReplay ()
	{		
		ChangePage (MenuPages.Replays);
	}
	
	void BtnRate ()
	{	
		GameObject.Find ("Purchase").GetComponent<PurchaseScript> ().BtnRate ();
	}
	
	void ReturnRate()
	{
		// Stores Rated as 1, so RateControl stops showing the rating prompt.
		Application.OpenURL ("market://details?id=net.solnozo.flickshoot2");
		UserPrefs.SetInt ("Rated", 1);
		purchaseScript.currentProduct = "rate";
	}
	
	public void btnShowAchievements(){
		// Same pattern as BtnTopList, but for the achievements screen.
		if(!PlayGameServices.isSignedIn()){
			PlayGameServices.authenticate();			
			fromTopList = false;
			fromAchievements = true;			
		}else{				
			PlayGameServices.showAchievements();
		}
		
	}
	
	void BtnHelp ()
	{
		MessageBox.Show ("HConfirm", MessageBoxType.YesNo, AlertType.Question);
		// Offers the tutorial again through the same TutorialPlay handler.
		MessageBox.messageOk += TutorialPlay;
	}
	
	public void BtnGetCoins ()
	{
		soundManager.PlayOneShot (soundManager.beepSound);
		purchaseScript.DialogOpen ();
	}
	private void Connect (bool state)
	{			
		if (state) {
			// Reuses a MultiPlayer object from earlier or creates one from Resources. It then
			// cross-links that object with this menu and the multiplayer menu and clears its
			// listed flags.
			GameObject multiObj = GameObject.Find ("MultiPlayer");
			if (multiObj == null) {
				multiObj = Instantiate (Resources.Load ("MultiPlayer")) as GameObject;
				multiObj.name = "MultiPlayer";
			}
			multiPlayer = multiObj.GetComponent<MultiPlayer> ();
			multiPlayer.menuScript = this;
			multiPlayer.roomPanel = roomPanel;
			multiPlayer.roomItem = roomItem;
			multiPlayer.friendPanel = friendPanel;
			multiPlayer.friendItem = friendItem;
			multiPlayer.roomsListed = false;
			multiPlayer.friendsListed = false;
			multiMenu.multiPlayer = multiPlayer;
			multiPlayer.multiMenu = multiMenu;
			// When not connected, a successful Connect call shows a cancelable wait box and
			// schedules ReConnect after 10 s, which Login cancels. A failed call disconnects and
			// shows an error, and an existing connection goes straight to Login.
			if (multiPlayer.Connection == null || (multiPlayer.Connection != null && !multiPlayer.Connection.isConnected ())) {
				if (multiPlayer.Connect ()) {
					MessageBox.Show ("MPWaitForLogin", MessageBoxType.OnlyCancel, AlertType.Info);
					MessageBox.messageCancel += delegate {
						multiPlayer.Disconnect ();
					};
					Invoke ("ReConnect", 10f);
					
				} else {
					multiPlayer.Disconnect ();
					MessageBox.Show ("MPConnError", MessageBoxType.OnlyOk, AlertType.Warning);
				}
			} else {
				Login ();
			}
		} else {
			Setting.multiMode = false;
			multiPlayer.Disconnect ();
		}
	}
	
	void ReConnect ()
	{
		// Drops the stalled attempt and starts over, which schedules another retry after 10 s.
		MessageBox.DismissAll ();
		multiPlayer.Disconnect ();
		Connect (true);
	}
	
	public void Login ()
	{
		// Cancels the pending retry, closes every message box and opens the store in multiplayer
		// mode. The 3D scene is hidden, with player and ball at the same positions SinglePlayer
		// uses.
		CancelInvoke ("ReConnect");		
		MessageBox.DismissAll ();
		ChangePage (MenuPages.Store);				
		stadium.SetActive (false);
		container.SetActive (false);
		Setting.multiMode = true;
		ball.animation.enabled = false;
		player.transform.position = new Vector3 (1.654424f, 0.0125f, 0.4757463f);
		ball.transform.position = new Vector3 (0.8584835f, 0.6570168f, 0.4740155f);
	}
	
	public void ServerMessage (string message)
	{
		// An empty message shows nothing.
		if (message != string.Empty) {
			MessageBox.Show (message, MessageBoxType.OnlyOk, AlertType.Info);
		}
	}
	
	public void ConError ()
	{		
		MessageBox.DismissAll ();
		multiPlayer.Disconnect ();
		// multiMode is set to true before ChangePage(Home), so that page restores the hidden 3D
		// scene; ChangePage then clears the flag.
		Setting.multiMode = true;
		multiMenu.HideAll ();
		ChangePage (MenuPages.Home);
		MessageBox.Show ("MPConnClosed", MessageBoxType.OnlyOk, AlertType.Warning);
	}
	
	public void MPError (string message)
	{		
		// Same order as ConError. An empty message falls back to the generic MPError text.
		Setting.multiMode = true;
		ChangePage (MenuPages.Home);
		multiMenu.HideAll ();
		multiPlayer.Disconnect ();
		if (message != string.Empty) {
			MessageBox.Show (message, MessageBoxType.OnlyOk, AlertType.Warning);
		} else {
			MessageBox.Show ("MPError", MessageBoxType.OnlyOk, AlertType.Warning);
		}
	}
	
	public void MPUpdate ()
	{				
		// Does not set multiMode, so ChangePage(Home) restores the 3D scene only if multiMode is
		// still set from the session.
		ChangePage (MenuPages.Home);		
		multiPlayer.Disconnect ();
		MessageBox.Show ("MPUpdate", MessageBoxType.YesNo, AlertType.Warning);
		MessageBox.messageOk += delegate {						
			Application.OpenURL ("market://details?id=net.solnozo.flickshoot2");
		};
	}
	
	public void BtnGameModes (GameObject button)
	{
		// Matches the button's object name against GameModes names. For Dribbling and Practice, a
		// stored 0 opens the purchase and returns without changing the mode; dribbling is also
		// open during a promotion.
		if (button.name == GameModes.Challange.ToString ()) {
			Setting.currentMode = GameModes.Challange;
		} else if (button.name == GameModes.Arcade.ToString ()) {
			Setting.currentMode = GameModes.Arcade;
		} else if (button.name == GameModes.TimeAttack.ToString ()) {
			Setting.currentMode = GameModes.TimeAttack;
		} else if (button.name == GameModes.NotMiss.ToString ()) {
			Setting.currentMode = GameModes.NotMiss;
		} else if (button.name == GameModes.Dribbling.ToString ()) {
			if (UserPrefs.GetInt ("dribbling_mode", 1) == 0 && !Setting.isPromotion) {
				purchaseScript.BuyDribblingMode ();
				return;
			} else {
				Setting.currentMode = GameModes.Dribbling;	
			}
		} else if (button.name == GameModes.Practice.ToString ()) {
			if (UserPrefs.GetInt ("practice_mode", 1) == 0) {
				purchaseScript.BuyPracticeMode ();
				return;
			} else {
				Setting.currentMode = GameModes.Practice;	
			}
		}
		// With gotoModes the game starts at once. Otherwise a chosen mode leads to the store
		// before play.
		if (gotoModes) {
			BtnPlay ();
		} else {
			if (Setting.currentMode != GameModes.None) {
				ChangePage (MenuPages.Store);
			}
		}
	}
}
