// The host's scene builders: the Menu (level 0) and Game (level 1) scenes made in code, with every object,
// component and inspector field the scripts use (blank art), as the scene files would hold them.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	public static List<GameObject> Roots = new List<GameObject>();

	public static void Register()
	{
		EngineHost.RegisterLevel(0, "Menu", BuildMenu);
		EngineHost.RegisterLevel(1, "Game", BuildGame);
		EngineHost.RegisterPrefab("MultiPlayer", () => { var g = new GameObject("MultiPlayer"); g.AddComponent<MultiPlayer>(); return g; });
	}

	// a root object
	static GameObject R(string name) { var g = new GameObject(name); Roots.Add(g); return g; }
	// the object at path under root, made along the way when missing
	static GameObject G(GameObject root, string path)
	{
		Transform t = root.transform;
		foreach (string s in path.Split('/')) {
			Transform c = t.Find(s);
			if (c == null) { c = new GameObject(s).transform; c.parent = t; }
			t = c;
		}
		return t.gameObject;
	}
	static T A<T>(GameObject g) where T : Component { return g.GetComponent<T>() ?? g.AddComponent<T>(); }
	static T A<T>(GameObject root, string path) where T : Component { return A<T>(G(root, path)); }
	static UILabel L(GameObject root, string path, string text = "") { var l = A<UILabel>(root, path); l.text = text; return l; }
	static UISprite S(GameObject root, string path) { return A<UISprite>(root, path); }
	static UITexture X(GameObject root, string path) { return A<UITexture>(root, path); }
	static GameObject Off(GameObject g) { g.SetActive(false); return g; }
	static Texture Tex(string name) { return Resources.Load(name) as Texture; }
	static Material Mat(GameObject g) { return A<MeshRenderer>(g).material; }
	// a popup opened and closed by the "popup_open" / "popup_close" clips: shown after popup_open
	static HashSet<GameObject> popups = new HashSet<GameObject>();
	static GameObject Popup(GameObject g) { A<Animation>(g); popups.Add(g); return g; }
	public static bool Open(GameObject g) { return !popups.Contains(g) || g.animation.lastPlayed == "popup_open"; }

	static void Common()
	{
		Roots.Clear(); popups.Clear();
		A<SoundManager>(R("SoundManager"));
		GameObject mb = R("MessageBox");
		Popup(mb); A<AnimatedAlpha>(mb);
		L(mb, "Popup/Text"); S(mb, "Popup/Icon"); G(mb, "Popup/Waiting");
		L(mb, "Popup/ButtonOk/Text"); L(mb, "Popup/ButtonCancel/Text");
		A<MessageBox>(mb);
		GameObject sw = Popup(R("SalesWindow"));
		S(sw, "Popup/bar");
		A<SalesWindow>(sw);
	}

	// the coins popup: the buy list (buttons named by product id) and the free list
	static PurchaseScript Purchase()
	{
		GameObject p = Popup(R("Purchase"));
		foreach (string id in new[] { "mp5000", "mp15000", "mp40000", "mp100000" }) L(p, "Popup/BuyCoin/" + id + "/Label", id.Substring(2) + " MP");
		foreach (string b in new[] { "Rate", "Like", "Login" }) L(p, "Popup/FreeCoin/" + b + "/Label", b);
		return A<PurchaseScript>(p);
	}

	// a player card of the multiplayer menus
	static GameObject Profile(GameObject root, string path)
	{
		GameObject p = G(root, path);
		L(p, "PlayerName"); L(p, "LevelStar/LevelNo"); S(p, "XpBar"); X(p, "Flag"); X(p, "ProfilePhoto"); L(p, "RoomCostLabel", "0");
		return p;
	}
	static List<GameObject> Coins(GameObject root, string path, int n)
	{
		var l = new List<GameObject>();
		for (int i = 0; i < n; i++) { var c = G(root, path + "/coin" + i); A<UISprite>(c).spriteName = "coin"; l.Add(Off(c)); }
		return l;
	}

	public static void BuildMenu()
	{
		Common();
		PurchaseScript ps = Purchase();

		GameObject header = R("Header");
		UILabel coins = L(header, "CoinLabel"), tickets = L(header, "TicketLabel"), name = L(header, "PlayerName");
		UISprite rank = S(header, "Rank"); A<ParticleSystem>(rank.gameObject);
		UILabel rankNo = L(header, "Rank/No");
		UISprite rankBar = S(header, "Rank/Bar");
		UITexture photo = X(header, "Photo");
		GameObject waiting = Off(G(header, "InfoWaiting"));

		GameObject scene3d = R("PlayerMenu");
		GameObject stadium = G(scene3d, "Stadium"), container = G(scene3d, "Container");
		GameObject ball = G(scene3d, "Ball"); A<Animation>(ball);
		A<MeshRenderer>(stadium); A<MeshRenderer>(ball);
		GameObject player = G(scene3d, "Player"); A<Animation>(player);
		var body = A<SkinnedMeshRenderer>(player, "Body");
		body.materials = new[] { new Material { name = "Jersey" }, new Material { name = "Skin" }, new Material { name = "Crampon" } };
		A<MenuPlayer>(player);
		Material photoMat = Mat(G(scene3d, "PhotoFrame"));

		GameObject home = R("Home");
		UILabel fb = L(home, "Login/Label");
		GameObject storeNew = G(home, "Store/New"), cupsNew = G(home, "Missions/New");
		L(cupsNew, "Label");
		GameObject sales = G(home, "Sales");
		A<Collider>(sales);
		Sales sl = A<Sales>(sales);
		GameObject salePopups = R("SalePopups");
		string[] packs = { "StarterPack", "CheapCoin", "CheapTicket" };
		sl.packageObjects = new GameObject[4]; sl.packagePopups = new GameObject[4];
		sl.packageColors = new Color[] { Color.white, Color.yellow, Color.green, Color.blue };
		for (int i = 0; i < 3; i++) {
			L(sl.packageObjects[i + 1] = Off(G(sales, packs[i])), "time-label");
			L(sl.packagePopups[i + 1] = Off(G(salePopups, packs[i])), "time-label");
		}

		GameObject modes = Off(R("GameModes"));
		foreach (string md in new[] { "Challange", "Arcade", "TimeAttack", "NotMiss", "Dribbling", "Practice" })
			L(modes, md + "/Label", md);
		foreach (string md in new[] { "Dribbling", "Practice" }) { G(modes, md + "/Lock"); S(modes, md + "/Sprite"); }
		UILabel tournament = L(modes, "TournamentLevel");
		GameObject blockLock = Off(G(modes, "BlockLock")), allLock = Off(G(modes, "AllstarLock"));
		UILabel blockLabel = L(blockLock, "Label"), allLabel = L(allLock, "Label");

		// the store: its views are the children of Views, named by StoreViews
		GameObject store = Off(R("Store"));
		UILabel modeLabel = L(store, "GameModeLabel");
		GameObject storeButtons = Off(G(store, "Buttons"));
		foreach (string b in new[] { "Play", "Stadium", "Ball", "Skin", "Jersey", "Crampon" }) L(storeButtons, b + "/Label", b);
		foreach (string v in System.Enum.GetNames(typeof(StoreViews))) L(store, "Views/" + v + "/Title", v);
		StoreScript ss = A<StoreScript>(store, "Views");

		GameObject missions = Popup(R("Missions"));
		A<ParticleSystem>(missions, "Scroll View/particle");
		A<UIGrid>(missions, "Scroll View/UIGrid");
		for (int i = 1; i <= 5; i++) {
			GameObject it = G(missions, "Scroll View/UIGrid/Item-" + i);
			L(it, "title"); L(it, "text"); S(it, "cup"); L(it, "xp"); L(it, "mp");
			foreach (string b in new[] { "button-play", "button-skip", "button-reward" }) G(it, b);
		}

		GameObject settings = Popup(R("Settings"));
		GameObject music = G(settings, "Music"), sound = G(settings, "Sound");
		foreach (GameObject b in new[] { music, sound }) { G(b, "On"); G(b, "Off"); }
		UIPopupList lang = A<UIPopupList>(settings, "Language");
		lang.items = new List<string> { "English", "Turkish" };

		GameObject login = Popup(R("Login"));
		S(login, "Popup/facebook-button/Sprite"); S(login, "Popup/google-button/Sprite");

		GameObject toplist = Off(R("TopList"));
		TopListScript tl = A<TopListScript>(toplist);
		Achievement ach = A<Achievement>(R("Achievement"));
		GameObject ticket = Popup(R("TicketWindow"));
		foreach (string id in new[] { "ticket5", "ticket15", "ticket40" }) L(ticket, "Popup/" + id + "/Label", id.Substring(6) + " tickets");
		TicketWidow tw = A<TicketWidow>(ticket);

		GameObject loading = Off(R("Loading"));
		S(loading, "Foreground");
		GameObject back = Off(R("BackButton")), bg = Off(R("Background"));
		GameObject footer = R("Footer");
		foreach (string b in new[] { "Home", "Store", "Achievement", "TopList", "Setting", "Rate" }) { L(footer, "Buttons/" + b + "/Label", b); Off(G(footer, "Buttons/" + b + "/Selected")); }
		G(footer, "Buttons/Rate/Gift");
		MenuFooter mf = A<MenuFooter>(footer);

		// multiplayer: rooms and the opponent search
		GameObject mpo = R("MultiPlayerMenu");
		GameObject rooms = Off(G(mpo, "Rooms")), search = Off(G(mpo, "Searching"));
		GameObject roomPanel = G(rooms, "RoomPanel"), roomItem = Off(G(rooms, "RoomItem"));
		L(roomItem, "Label"); L(roomItem, "Cost"); G(roomItem, "Button");
		GameObject friends = Off(G(mpo, "Friends")), friendPanel = G(friends, "FriendPanel"), friendItem = Off(G(friends, "FriendItem"));
		L(friendItem, "Label");
		L(search, "Header/CoinLabel");
		MultiPlayerMenu mm = A<MultiPlayerMenu>(mpo);
		mm.roomsMenu = rooms; mm.searchingMenu = search;
		mm.playerProfile = Profile(search, "PlayerProfile");
		mm.opponentProfile = Off(Profile(search, "OpponentProfile"));
		mm.searchAnimProfile = G(search, "SearchAnim"); X(mm.searchAnimProfile, "Texture");
		mm.vsLabel = G(search, "VS"); L(mm.vsLabel, "Label", "VS");
		mm.worldMap = G(search, "WorldMap");
		mm.totalCoin = Off(G(search, "TotalCoin"));
		mm.totalCoinLabel = L(mm.totalCoin, "TotalCoinLabel", "0");
		mm.totalCoinIcon = S(mm.totalCoin, "Icon").gameObject;
		mm.totalCoinBGNormal = S(mm.totalCoin, "TotalCoinBGNormal").gameObject;
		mm.totalCoinBGYellow = S(mm.totalCoin, "TotalCoinBGYellow").gameObject;
		mm.playerCoinSprites = Coins(search, "PlayerCoins", 6);
		mm.opponentCoinSprites = Coins(search, "OpponentCoins", 6);
		mm.headerSprite = S(search, "Header/HeaderSprite");
		mm.headerLabel = L(search, "Header/HeaderLabel");
		mm.playerRoomCostLabel = mm.playerProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>();
		mm.opponentRoomCostLabel = mm.opponentProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>();

		GameObject analytics = R("GoogleAnalytics");
		GameObject cam = R("Camera");

		// price labels: "price-" + product id
		GameObject pu = R("PriceUpdater");
		PriceUpdater pr = A<PriceUpdater>(pu);
		var prices = new List<UILabel>();
		foreach (string id in ps.IAPids) {
			GameObject at = id.StartsWith("mp") ? G(ps.gameObject, "Popup/BuyCoin/" + id) : id.StartsWith("ticket") ? G(ticket, "Popup/" + id)
				: id == "starterpack" ? G(salePopups, "StarterPack/" + id) : G(modes, id == "practice_mode" ? "Practice" : "Dribbling");
			prices.Add(L(at, "price-" + id, "-"));
		}
		pr.labels = prices.ToArray();

		GameObject ms = R("MenuScript");
		MenuScript m = A<MenuScript>(ms);
		m.ball = ball; m.stadium = stadium; m.player = player; m.container = container;
		m.menuCamera = A<UICamera>(cam);
		m.playerName = name; m.playerRank = rank; m.playerRankNo = rankNo; m.playerRankBar = rankBar;
		m.playerPhoto = photoMat; m.playerPhotoTexture = photo; m.infoWaiting = waiting;
		m.coinsLabel = coins; m.ticketsLabel = tickets;
		m.storeScript = ss; m.achievementScript = ach; m.toplistScript = tl;
		m.gameModeLabel = modeLabel;
		m.multiStatus = L(mpo, "Status"); m.roomListLabel = L(rooms, "Label"); m.friendListLabel = L(friends, "Label");
		m.purchaseScript = ps; m.ticketScript = tw;
		m.backButton = back; m.background = bg; m.playerMenu = scene3d; m.homePage = home; m.gameModes = modes;
		m.multiPage = mpo; m.missions = missions; m.toplistPage = toplist; m.settingPage = settings;
		m.storePage = store; m.storeButtons = storeButtons;
		m.roomList = rooms; m.roomItem = roomItem; m.roomPanel = roomPanel; m.roomArena = G(rooms, "Arena"); m.roomCam = G(rooms, "Cam");
		m.friendList = friends; m.friendItem = friendItem; m.friendPanel = friendPanel; m.friendArena = G(friends, "Arena"); m.friendCam = G(friends, "Cam");
		m.loading = loading; m.storeNew = storeNew; m.cupsNew = cupsNew;
		m.blockLock = blockLock; m.blockLabel = blockLabel; m.allstarLock = allLock; m.allstarLabel = allLabel;
		m.fbConnect = fb; m.tournamentLevel = tournament; m.languageList = lang;
		m.musicButton = music; m.soundButton = sound; m.menuFooter = mf; m.login = login;
		m.multiMenu = mm; m.header = header;
		m.googleAnalytics = A<GoogleAnalyticsV3>(analytics);
		EventDelegate.Add(lang.onChange, m.ToggleLang);
		mm.menuScript = m;
	}

	public static void BuildGame()
	{
		Common();
		Purchase();

		GameObject ball = R("Ball");
		A<Collider>(ball); BallScript bs = A<BallScript>(ball);
		ball.transform.position = new Vector3(0, 0.11f, 30);
		GameObject shadow = R("BallShadow");
		ObjShadow os = A<ObjShadow>(shadow);
		os.obj = ball.transform; os.shadowRenderer = A<MeshRenderer>(shadow); os.posMargin = new Vector3(0, 0.01f, 0);

		GameObject wave = R("TargetWave");
		A<MeshRenderer>(wave);
		TargetWave tw = A<TargetWave>(wave);
		tw.goalTexture = Tex("Texture/wave-goal"); tw.missTexture = Tex("Texture/wave-miss");

		GameObject signs = R("GoalSigns");
		GameObject target = R("GoalTarget");
		A<MeshRenderer>(target); A<Collider>(target);
		target.transform.localPosition = new Vector3(0, 1.22f, 50);
		target.transform.localScale = new Vector3(7.32f, 1, 2.44f);
		GoalTarget gt = A<GoalTarget>(target);
		gt.targetTexture = Tex("Texture/target"); gt.targetYellow = Tex("Texture/target-yellow"); gt.targetRed = Tex("Texture/target-red");
		gt.targetBlue = Tex("Texture/target-blue"); gt.targetNull = Tex("Texture/target-null"); gt.targetArcade = Tex("Texture/target-arcade");
		gt.ballTarget = G(target, "BallTarget");
		GameObject[] sg = new GameObject[5];
		string[] sn = { "90-right", "90-left", "30-right", "30-left", "60-top" };
		for (int i = 0; i < 5; i++) L(sg[i] = Off(G(signs, sn[i])), "Label", sn[i].Substring(0, 2));
		gt.goal90right = sg[0]; gt.goal90left = sg[1]; gt.goal30right = sg[2]; gt.goal30left = sg[3]; gt.goal60top = sg[4];
		gt.targetWave = tw;

		// the goalkeeper and its board
		GameObject board = R("GKBoard");
		L(board, "gk-level/Label"); S(board, "gk-level/gk-color"); L(board, "gk-name");
		S(board, "gk-bar"); X(board, "gk-bar/gk-photo"); L(board, "gk-country"); X(board, "gk-country/gk-flag");
		GameObject keeper = R("Keeper");
		keeper.transform.localPosition = new Vector3(0, 0, 49.5f);
		A<CapsuleCollider>(keeper, "GK"); A<MeshRenderer>(keeper, "GoalKeeper");
		A<CapsuleCollider>(keeper, "GK/LeftHand"); A<CapsuleCollider>(keeper, "GK/RightHand");
		GoalKeeper gk = A<GoalKeeper>(keeper);
		gk.gkBoard = board; gk.guiGoalkeeperText = L(R("GKText"), "Label", "NEW GOALKEEPER");
		string[] first = { "Adam", "Bruno", "Carl", "Dino", "Emil", "Felix", "Goran", "Hugo", "Ivan", "Jonas" };
		string[] last = { "Stone", "Costa", "Berg", "Rossi", "Novak", "Weber", "Petrov", "Lopez", "Horvat", "Lind" };
		string[] lands = { "England", "Brazil", "Sweden", "Italy", "Czechia", "Germany", "Russia", "Spain", "Croatia", "Norway" };
		gk.gkNames = new string[10]; gk.gkCountries = lands; gk.gkTextures = new Texture[10];
		gk.gkFlags = new Texture[10]; gk.gkPhotos = new Texture[10]; gk.gkColors = new Color[10];
		for (int i = 0; i < 10; i++) {
			gk.gkNames[i] = first[i] + "\n" + last[i];
			gk.gkTextures[i] = Tex("Texture/gk/" + (i + 1)); gk.gkFlags[i] = Tex("flags/" + lands[i]);
			gk.gkPhotos[i] = Tex("Texture/gk/photo" + (i + 1)); gk.gkColors[i] = new Color(1, 1 - i / 10f, i / 10f);
		}

		GameObject sur = R("Surprise");
		A<Animation>(sur);
		Surprise sp = A<Surprise>(sur);
		sp.sparks1 = A<ParticleEmitter>(sur, "Sparks1"); sp.sparks2 = A<ParticleEmitter>(sur, "Sparks2");

		// practice selector: items 2..size+1, wrap copies at 0, 1, size+2, size+3
		GameObject pg = R("PracticeGUI");
		PracticeGUI pgui = A<PracticeGUI>(pg);
		pgui.size = 5; pgui.index = 2; pgui.grey = Color.grey; pgui.yellow = Color.yellow;
		for (int i = 0; i < pgui.size + 4; i++) L(pg, "Container/" + i, (((i - 2 + pgui.size) % pgui.size) + 1).ToString());

		GameObject cups = R("Cups");
		for (int i = 0; i < 5; i++) G(cups, "cup" + i).tag = "Cups";
		G(cups, "Shelf");
		A<rename>(cups);

		// multiplayer finish screen and play-again search
		GameObject gmo = R("GameMultiplayerMenu");
		GameMultiplayerMenu gm = A<GameMultiplayerMenu>(gmo);
		GameObject search = Off(G(gmo, "Searching")), finish = Off(G(gmo, "Finish"));
		gm.searchingMenu = search; gm.finishMenu = finish;
		L(search, "Header/CoinLabel"); S(search, "Header/HeaderSprite"); L(search, "Header/HeaderLabel");
		gm.footerLeft = G(search, "Footer/FooterLeft"); gm.footerRight = G(search, "Footer/FooterRight");
		gm.playerProfile = Profile(search, "PlayerProfile");
		gm.opponentProfile = Off(Profile(search, "OpponentProfile"));
		gm.searchAnimProfile = G(search, "SearchAnim"); X(gm.searchAnimProfile, "Texture");
		gm.vsLabel = G(search, "VS"); gm.worldMap = G(search, "WorldMap");
		gm.totalCoin = Off(G(search, "TotalCoin"));
		gm.totalCoinLabel = L(gm.totalCoin, "TotalCoinLabel", "0");
		gm.totalCoinBGNormal = S(gm.totalCoin, "TotalCoinBGNormal").gameObject;
		gm.totalCoinBGYellow = S(gm.totalCoin, "TotalCoinBGYellow").gameObject;
		gm.playerRoomCostLabel = gm.playerProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>();
		gm.opponentRoomCostLabel = gm.opponentProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>();
		gm.playerCoinSprites = Coins(search, "PlayerCoins", 6);
		gm.opponentCoinSprites = Coins(search, "OpponentCoins", 6);
		S(finish, "Black");
		gm.header = G(finish, "Header");
		gm.headerSprite = S(gm.header, "HeaderSprite"); gm.headerLabel = L(gm.header, "HeaderLabel");
		gm.sparkle = X(finish, "Sparkle").gameObject;
		gm.youWonBG = G(finish, "YouWon"); L(gm.youWonBG, "YouWonText");
		gm.finishPlayerProfile = Profile(finish, "PlayerProfile");
		gm.finishOpponentProfile = Profile(finish, "OpponentProfile");
		foreach (GameObject p in new[] { gm.finishPlayerProfile, gm.finishOpponentProfile }) {
			S(p, "CrownIcon"); L(p, "WinnerText", "WINNER"); S(p, "WinnerEffect");
		}
		gm.finishVSLabel = L(finish, "VS", "VS").gameObject;
		gm.finishTotalCoin = G(finish, "TotalCoin");
		L(gm.finishTotalCoin, "TotalCoinLabel", "0"); S(gm.finishTotalCoin, "TotalCoinBGNormal"); S(gm.finishTotalCoin, "TotalCoinBGYellow");
		gm.playerCoin = G(finish, "PlayerCoin");
		gm.playerCoinBGNormal = S(gm.playerCoin, "BGNormal").gameObject; gm.playerCoinBGYellow = S(gm.playerCoin, "BGYellow").gameObject;
		gm.playerCoinSprite = L(gm.playerCoin, "Label", "0");
		gm.awardCoinSprites = Coins(finish, "AwardCoins", 6);
		gm.statistics = G(finish, "Statistics").transform;
		gm.buttons = G(finish, "Buttons");
		gm.homeButton = G(gm.buttons, "Home"); gm.searchPlayersButton = G(gm.buttons, "SearchPlayers");

		GameObject gso = R("GameScript");
		GameScript gs = A<GameScript>(gso);
		gs.gameButton = A<GameButton>(gso);
		gm.gameScript = gs; gt.gameScript = gs; gk.gameScript = gs;
		gs.goalTarget = gt; gt.changePos = true;
	}
}
