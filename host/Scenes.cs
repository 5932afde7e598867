// The host's scene builders: the Menu (level 0) and Game (level 1) scenes made in code, with every object,
// component and inspector field the scripts use (blank art), as the scene files would hold them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the root objects of the scene being built. Program.Print walks these roots to collect the
/// visible labels. Common clears the list at the start of every scene build.
/// </summary>
public static class Scenes
{
	public static List<GameObject> Roots = new List<GameObject>();
	/// <summary>
	/// The objects registered through Popup. Open treats any object outside this set as always
	/// open.
	/// </summary>
	static HashSet<GameObject> popups = new HashSet<GameObject>();

	/// <summary>
	/// Ties level 0 and level 1 to their builder methods. It also registers a factory for the
	/// "MultiPlayer" prefab, which makes a bare object carrying a MultiPlayer component. Program
	/// calls this before loading level 0.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterLevel(0, "Menu", BuildMenu);
		EngineHost.RegisterLevel(1, "Game", BuildGame);
		EngineHost.RegisterPrefab("MultiPlayer", () => { var g = new GameObject("MultiPlayer"); g.AddComponent<MultiPlayer>(); return g; });
	}

	// a root object; the object at path under root (made along the way); components, labels, sprites, textures
	static GameObject R(string name) { var g = new GameObject(name); Roots.Add(g); return g; }
	/// <summary>
	/// Splits the path on '/' and steps down one child at a time. At each step it reuses the
	/// existing child of that name or creates and parents a new one. Overlapping paths therefore
	/// share objects: G(mb, "Popup/Text") followed by G(mb, "Popup/Icon") gives one Popup with two
	/// children.
	/// </summary>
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
	/// <summary>
	/// Looks for an existing component of type T before adding one, so asking again for the same
	/// object and type never adds a duplicate.
	/// </summary>
	static T A<T>(GameObject g) where T : Component => g.GetComponent<T>() ?? g.AddComponent<T>();
	static T A<T>(GameObject root, string path) where T : Component => A<T>(G(root, path));
	/// <summary>
	/// Overwrites the label's text on every call, empty by default, even when the label already
	/// existed.
	/// </summary>
	static UILabel L(GameObject root, string path, string text = "") { var l = A<UILabel>(root, path); l.text = text; return l; }
	static UISprite S(GameObject root, string path) => A<UISprite>(root, path);
	static UITexture X(GameObject root, string path) => A<UITexture>(root, path);
	/// <summary>
	/// Deactivates the object and returns it, so it can be chained inside assignments and other
	/// builder calls.
	/// </summary>
	static GameObject Off(GameObject g) { g.SetActive(false); return g; }
	static GameObject Off(GameObject root, string path) => Off(G(root, path));
	// a widget that TweenAlpha fades in later
	static GameObject Clear(UIWidget w) { w.alpha = 0; return w.gameObject; }
	static Texture Tex(string name) => Resources.Load(name) as Texture;
	// every Texture field: a blank placeholder named by the field
	static void Blank(Component c) { foreach (var f in c.GetType().GetFields()) if (f.FieldType == typeof(Texture)) f.SetValue(c, Tex(f.Name)); }
	// a popup opened and closed by its "popup_open" / "popup_close" clips; the host shows it after popup_open
	static GameObject Popup(GameObject g) { A<Animation>(g); popups.Add(g); return g; }
	/// <summary>
	/// Gives false only for a registered popup whose Animation last played a clip other than
	/// "popup_open". That covers popups that are closed and popups never opened. Program uses it to
	/// skip the labels of closed popups and to report the message box as closed.
	/// </summary>
	public static bool Open(GameObject g) => !popups.Contains(g) || g.animation.lastPlayed == "popup_open";

	// in both scenes: sounds, the message box, the sale window and the coins popup (buy buttons named by product id)
	static PurchaseScript Common()
	{
		// Clears the previous scene's roots and popups first, so Print and Open see only the
		// objects of the scene being built.
		Roots.Clear(); popups.Clear();
		A<SoundManager>(R("SoundManager"));
		var mb = Popup(R("MessageBox"));
		A<AnimatedAlpha>(mb);
		// Program.Print reads the "Text" labels, the two buttons' "Text" labels and the active
		// state of "Waiting" at exactly these paths under MessageBox/Popup.
		L(mb, "Popup/Text"); S(mb, "Popup/Icon"); G(mb, "Popup/Waiting");
		L(mb, "Popup/ButtonOk/Text"); L(mb, "Popup/ButtonCancel/Text");
		A<MessageBox>(mb);
		var sw = Popup(R("SalesWindow"));
		S(sw, "Popup/bar"); L(sw, "Popup/Title", "Sale ball");
		A<SalesWindow>(sw);
		var p = Popup(R("Purchase"));
		// Each buy button is named by its product id, and its label drops the "mp" prefix:
		// "mp5000" becomes "5000 MP". BuildMenu later reaches these same id-named objects to hang
		// the price labels on them.
		foreach (string id in new[] { "mp5000", "mp15000", "mp40000", "mp100000" }) L(p, "Popup/BuyCoin/" + id + "/Label", id.Substring(2) + " MP");
		foreach (string b in new[] { "Rate", "Like", "Login" }) L(p, "Popup/FreeCoin/" + b + "/Label", b);
		// Returns the PurchaseScript so BuildMenu can read its IAPids. BuildGame ignores the
		// returned value.
		return A<PurchaseScript>(p);
	}

	// a player card of the multiplayer menus
	static GameObject Card(GameObject root, string path, bool full = true)
	{
		// Gets or makes the card object at the given path and hangs the card's parts under it.
		var p = G(root, path);
		L(p, "LevelStar/LevelNo"); S(p, "XpBar");
		// With full false, only the level star and the XP bar are built; the Game scene's finish
		// cards use this. Full cards add the name, flag, photo and a room cost label that starts
		// at "0".
		if (full) { L(p, "PlayerName"); X(p, "Flag"); X(p, "ProfilePhoto"); L(p, "RoomCostLabel", "0"); }
		return p;
	}
	static List<GameObject> Coins(GameObject root, string path)
	{
		var l = new List<GameObject>();
		// Makes six inactive sprites, coin0 to coin5, each showing the "coin" sprite, and returns
		// them in index order.
		for (int i = 0; i < 6; i++) { var c = Off(root, path + "/coin" + i); A<UISprite>(c).spriteName = "coin"; l.Add(c); }
		return l;
	}
	// the opponent search screen of both multiplayer menus (m: either menu), with the fields they share
	static GameObject Search(dynamic m, GameObject root)
	{
		// Because m is dynamic, each field below is bound by name at run time on whichever menu
		// object is passed in. Both menu types must therefore declare every one of these fields,
		// or the call fails when it runs.
		var s = m.searchingMenu = Off(root, "Searching");
		L(s, "Header/CoinLabel");
		// The player card starts active and the opponent card starts inactive.
		m.playerProfile = Card(s, "PlayerProfile"); m.opponentProfile = Off(Card(s, "OpponentProfile"));
		// Fetches the RoomCostLabel labels that Card already created rather than making new ones.
		m.playerRoomCostLabel = A<UILabel>(m.playerProfile, "RoomCostLabel"); m.opponentRoomCostLabel = A<UILabel>(m.opponentProfile, "RoomCostLabel");
		m.searchAnimProfile = G(s, "SearchAnim"); X(s, "SearchAnim/Texture");
		m.vsLabel = G(s, "VS"); L(s, "VS/Label", "VS"); m.worldMap = G(s, "WorldMap");
		var t = m.totalCoin = Off(s, "TotalCoin");
		m.totalCoinLabel = L(t, "TotalCoinLabel", "0"); S(t, "Icon");
		// The yellow background starts fully transparent through Clear, while the normal
		// background stays visible.
		m.totalCoinBGNormal = S(t, "TotalCoinBGNormal").gameObject; m.totalCoinBGYellow = Clear(S(t, "TotalCoinBGYellow"));
		m.playerCoinSprites = Coins(s, "PlayerCoins"); m.opponentCoinSprites = Coins(s, "OpponentCoins");
		return s;
	}

	public static void BuildMenu()
	{
		// Common runs first, so Roots is emptied before the menu's roots are added. Its
		// PurchaseScript is kept for placing the price labels at the end.
		var ps = Common();
		var m = A<MenuScript>(R("MenuScript"));

		var h = m.header = R("Header");
		m.coinsLabel = L(h, "CoinLabel"); m.ticketsLabel = L(h, "TicketLabel"); m.playerName = L(h, "PlayerName");
		m.playerRank = S(h, "Rank"); A<ParticleSystem>(h, "Rank");
		m.playerRankNo = L(h, "Rank/No"); m.playerRankBar = S(h, "Rank/Bar");
		m.playerPhotoTexture = X(h, "Photo"); m.infoWaiting = Off(h, "InfoWaiting");

		// the 3D menu: stadium, ball and the player with jersey, skin and crampon materials
		var pm = m.playerMenu = R("PlayerMenu");
		m.stadium = G(pm, "Stadium"); m.container = G(pm, "Container"); m.ball = G(pm, "Ball"); m.player = G(pm, "Player");
		A<MeshRenderer>(m.stadium); A<MeshRenderer>(m.ball); A<Animation>(m.ball); A<Animation>(m.player); A<MenuPlayer>(m.player);
		// Gives the renderer an array of three fresh materials.
		A<SkinnedMeshRenderer>(m.player, "Body").materials = new[] { new Material(), new Material(), new Material() };
		m.playerPhoto = A<MeshRenderer>(pm, "PhotoFrame").material;

		var home = m.homePage = R("Home");
		m.fbConnect = L(home, "Login/Label");
		m.storeNew = G(home, "Store/New"); m.cupsNew = G(home, "Missions/New"); L(m.cupsNew, "Label");
		var sales = G(home, "Sales");
		A<Collider>(sales);
		var sl = A<Sales>(sales);
		var pops = R("SalePopups");
		string[] packs = { "StarterPack", "CheapCoin", "CheapTicket" };
		// Both arrays have four slots, and the loop fills only slots 1 to 3. Slot 1 is
		// StarterPack, slot 2 CheapCoin and slot 3 CheapTicket; slot 0 stays null. The colour
		// array has an entry for all four slots.
		sl.packageObjects = new GameObject[4]; sl.packagePopups = new GameObject[4];
		sl.packageColors = new[] { Color.white, Color.yellow, Color.green, Color.blue };
		for (int i = 0; i < 3; i++) {
			// Each pack's button and its popup start inactive, and each has a "time-label" label.
			L(sl.packageObjects[i + 1] = Off(sales, packs[i]), "time-label");
			L(sl.packagePopups[i + 1] = Off(pops, packs[i]), "time-label");
		}

		// The game mode panel starts inactive. Its children are named by mode, spellings included.
		var modes = m.gameModes = Off(R("GameModes"));
		foreach (string s in new[] { "Challange", "Arcade", "TimeAttack", "NotMiss", "Dribbling", "Practice" }) L(modes, s + "/Label", s);
		// Only Dribbling and Practice get a lock label and a sprite. These two objects also
		// receive the price labels of products that are not coins, tickets or the starter pack.
		foreach (string s in new[] { "Dribbling", "Practice" }) { L(modes, s + "/Lock/Label", "Locked"); S(modes, s + "/Sprite"); }
		m.tournamentLevel = L(modes, "TournamentLevel");
		m.blockLock = Off(modes, "BlockLock"); m.blockLabel = L(m.blockLock, "Label");
		m.allstarLock = Off(modes, "AllstarLock"); m.allstarLabel = L(m.allstarLock, "Label");

		// the store: its views are the children of Views, named by StoreViews (no Default: none shown)
		var st = m.storePage = Off(R("Store"));
		m.gameModeLabel = L(st, "GameModeLabel");
		m.storeButtons = Off(st, "Buttons");
		foreach (string s in new[] { "Play", "Stadium", "Ball", "Skin", "Jersey", "Crampon" }) L(m.storeButtons, s + "/Label", s);
		foreach (string s in System.Enum.GetNames(typeof(StoreViews))[1..]) L(st, "Views/" + s + "/Title", s);
		// The StoreScript sits on the Views object itself, the parent of the view children.
		m.storeScript = A<StoreScript>(st, "Views");

		var ms = m.missions = Popup(R("Missions"));
		A<ParticleSystem>(ms, "Scroll View/particle");
		A<UIGrid>(ms, "Scroll View/UIGrid");
		// Builds five mission rows, Item-1 to Item-5, under the grid. Each row has title, text,
		// cup, xp and mp parts and play, skip and reward buttons.
		for (int i = 1; i <= 5; i++) {
			var it = G(ms, "Scroll View/UIGrid/Item-" + i);
			L(it, "title"); L(it, "text"); S(it, "cup"); L(it, "xp"); L(it, "mp");
			foreach (string s in new[] { "play", "skip", "reward" }) L(it, "button-" + s + "/Label", s);
		}

		var se = m.settingPage = Popup(R("Settings"));
		m.musicButton = G(se, "Music"); m.soundButton = G(se, "Sound");
		foreach (string s in new[] { "Music", "Sound" }) { L(se, s + "/On/Label", s + " on"); L(se, s + "/Off/Label", s + " off"); }
		m.languageList = A<UIPopupList>(se, "Language");
		m.languageList.items = new List<string> { "English", "Turkish" };
		// Connects the language list to MenuScript.ToggleLang. Program's "set" command writes the
		// value of this list.
		EventDelegate.Add(m.languageList.onChange, m.ToggleLang);

		m.login = Popup(R("Login"));
		L(m.login, "Popup/facebook-button/Sprite/Label", "+5000"); L(m.login, "Popup/google-button/Sprite/Label", "+10000");
		m.toplistPage = Off(R("TopList"));
		m.toplistScript = A<TopListScript>(m.toplistPage);
		m.achievementScript = A<Achievement>(R("Achievement"));
		var tw = Popup(R("TicketWindow"));
		// Substring(6) strips the "ticket" prefix, so "ticket15" is labelled "15 tickets".
		foreach (string id in new[] { "ticket5", "ticket15", "ticket40" }) L(tw, "Popup/" + id + "/Label", id.Substring(6) + " tickets");
		m.ticketScript = A<TicketWidow>(tw);

		m.loading = Off(R("Loading"));
		S(m.loading, "Foreground"); L(m.loading, "Label", "Loading");
		m.backButton = Off(R("BackButton")); m.background = Off(R("Background"));
		var ft = R("Footer");
		// Each footer button is named by a page and has an inactive "Selected" child.
		// MenuFooter.Show turns on "Selected" only under the button whose name equals the
		// MenuPages name, so these names must match that enum for a page to be highlighted.
		foreach (string s in new[] { "Home", "Store", "Achievement", "TopList", "Setting", "Rate" }) { L(ft, "Buttons/" + s + "/Label", s); Off(ft, "Buttons/" + s + "/Selected"); }
		// This is the child that MenuFooter.HideRateGift deactivates.
		L(ft, "Buttons/Rate/Gift/Label", "Gift");
		m.menuFooter = A<MenuFooter>(ft);

		// multiplayer: rooms (items cloned from RoomItem under RoomPanel) and the opponent search
		var mp = m.multiPage = R("MultiPlayerMenu");
		var rooms = m.roomList = Off(mp, "Rooms");
		// RoomItem is an inactive template. MultiPlayer.ListRooms clones it under RoomPanel and
		// fills its "Label" and "Cost" children; "Button" is the tappable child.
		m.roomPanel = G(rooms, "RoomPanel"); m.roomItem = Off(rooms, "RoomItem");
		L(m.roomItem, "Label"); L(m.roomItem, "Cost"); G(m.roomItem, "Button");
		m.roomArena = G(rooms, "Arena"); m.roomCam = G(rooms, "Cam");
		var fr = m.friendList = Off(mp, "Friends");
		m.friendPanel = G(fr, "FriendPanel"); m.friendItem = Off(fr, "FriendItem"); L(m.friendItem, "Label");
		m.friendArena = G(fr, "Arena"); m.friendCam = G(fr, "Cam");
		m.multiStatus = L(mp, "Status"); m.roomListLabel = L(rooms, "Label"); m.friendListLabel = L(fr, "Label");
		var mm = m.multiMenu = A<MultiPlayerMenu>(mp);
		GameObject s2 = Search(mm, mp);
		// Reuses the "Icon" sprite that Search created under TotalCoin instead of making a new
		// one.
		mm.menuScript = m; mm.roomsMenu = rooms; mm.totalCoinIcon = G(mm.totalCoin, "Icon");
		mm.headerSprite = S(s2, "Header/HeaderSprite"); mm.headerLabel = L(s2, "Header/HeaderLabel");

		m.menuCamera = A<UICamera>(R("Camera"));
		m.googleAnalytics = A<GoogleAnalyticsV3>(R("GoogleAnalytics"));
		m.purchaseScript = ps;

		// price labels "price-<product id>", each by its product's button
		var prices = new List<UILabel>();
		// Places a "price-<id>" label, starting at "-", beside each product's button. Ids starting
		// with "mp" go under Purchase's BuyCoin/<id> and ids starting with "ticket" under the
		// TicketWindow popup. "starterpack" goes under the inactive StarterPack sale popup,
		// "practice_mode" under GameModes/Practice, and any other id under GameModes/Dribbling.
		// For example, "ticket15" ends up at TicketWindow/Popup/ticket15/price-ticket15.
		foreach (string id in ps.IAPids)
			prices.Add(L(id.StartsWith("mp") ? G(ps.gameObject, "Popup/BuyCoin/" + id) : id.StartsWith("ticket") ? G(tw, "Popup/" + id)
				: id == "starterpack" ? G(pops, "StarterPack/" + id) : G(modes, id == "practice_mode" ? "Practice" : "Dribbling"), "price-" + id, "-"));
		// PriceUpdater receives the labels in the same order as IAPids.
		A<PriceUpdater>(R("PriceUpdater")).labels = prices.ToArray();
	}

	public static void BuildGame()
	{
		// The PurchaseScript that Common returns is not used in the Game scene.
		Common();
		var gso = R("GameScript");
		var gs = A<GameScript>(gso);
		gs.gameButton = A<GameButton>(gso);

		var ball = R("Ball");
		A<Collider>(ball); A<BallScript>(ball);
		// The ball starts 20 units in front of the goal target, which sits at z 50.
		ball.transform.position = new Vector3(0, 0.11f, 30);
		var os = A<ObjShadow>(R("BallShadow"));
		// The shadow follows the ball's transform, lifted 0.01 above it.
		os.obj = ball.transform; os.shadowRenderer = A<MeshRenderer>(os.gameObject); os.posMargin = new Vector3(0, 0.01f, 0);

		var tw = A<TargetWave>(R("TargetWave"));
		A<MeshRenderer>(tw.gameObject);
		// Fills every Texture field of TargetWave with a blank texture named after that field.
		Blank(tw);

		// the goal target: x scale = goal width, z scale = goal height; the corner signs
		var tg = R("GoalTarget");
		A<MeshRenderer>(tg); A<Collider>(tg);
		// The centre height of 1.22 is half the height set below, so the goal mouth runs from y 0
		// to y 2.44 and from x -3.66 to x 3.66. Program's "shoot" check follows from this: "shoot
		// 3 2" is inside, while "shoot 4 1" misses because |4| > 3.66.
		tg.transform.localPosition = new Vector3(0, 1.22f, 50);
		tg.transform.localScale = new Vector3(7.32f, 1, 2.44f);
		var gt = gs.goalTarget = A<GoalTarget>(tg);
		// Setting changePos to true here matters beyond this scene build. GameScript.Start copies
		// the value, and NewShot sets it back to true after each reset.
		gt.gameScript = gs; gt.changePos = true; gt.targetWave = tw; gt.ballTarget = G(tg, "BallTarget");
		Blank(gt);
		var sg = R("GoalSigns");
		// Each sign starts inactive, and its label is the first two characters of its name:
		// "90-right" shows "90".
		GameObject Sign(string n) { var g = Off(sg, n); L(g, "Label", n.Substring(0, 2)); return g; }
		gt.goal90right = Sign("90-right"); gt.goal90left = Sign("90-left");
		gt.goal30right = Sign("30-right"); gt.goal30left = Sign("30-left"); gt.goal60top = Sign("60-top");

		// the goalkeeper and its board: ten levels
		var bd = R("GKBoard");
		L(bd, "gk-level/Label"); S(bd, "gk-level/gk-color"); L(bd, "gk-name");
		S(bd, "gk-bar"); X(bd, "gk-bar/gk-photo"); L(bd, "gk-country"); X(bd, "gk-country/gk-flag");
		var kp = R("Keeper");
		// The keeper stands half a unit in front of the goal target.
		kp.transform.localPosition = new Vector3(0, 0, 49.5f);
		A<CapsuleCollider>(kp, "GK"); A<CapsuleCollider>(kp, "GK/LeftHand"); A<CapsuleCollider>(kp, "GK/RightHand");
		A<MeshRenderer>(kp, "GoalKeeper");
		var gk = A<GoalKeeper>(kp);
		gk.gameScript = gs; gk.gkBoard = bd; gk.guiGoalkeeperText = L(R("GKText"), "Label", "NEW GOALKEEPER");
		// Splitting on commas gives ten entries, one per level and matching the ten countries. The
		// "\n" inside each entry breaks the name onto two lines.
		gk.gkNames = "Adam\nStone,Bruno\nCosta,Carl\nBerg,Dino\nRossi,Emil\nNovak,Felix\nWeber,Goran\nPetrov,Hugo\nLopez,Ivan\nHorvat,Jonas\nLind".Split(',');
		gk.gkCountries = "England,Brazil,Sweden,Italy,Czechia,Germany,Russia,Spain,Croatia,Norway".Split(',');
		gk.gkTextures = new Texture[10]; gk.gkFlags = new Texture[10]; gk.gkPhotos = new Texture[10]; gk.gkColors = new Color[10];
		// Loads each level's body texture, flag and photo, with the flag named by that level's
		// country. The colours run from (1, 1, 0) at level 0 to (1, 0.1, 0.9) at level 9.
		for (int i = 0; i < 10; i++) {
			gk.gkTextures[i] = Tex("gk/" + i); gk.gkFlags[i] = Tex("flags/" + gk.gkCountries[i]);
			gk.gkPhotos[i] = Tex("gk/photo" + i); gk.gkColors[i] = new Color(1, 1 - i / 10f, i / 10f);
		}

		var sp = A<Surprise>(R("Surprise"));
		A<Animation>(sp.gameObject);
		sp.sparks1 = A<ParticleEmitter>(sp.gameObject, "Sparks1"); sp.sparks2 = A<ParticleEmitter>(sp.gameObject, "Sparks2");

		// practice selector: items 2..size+1, wrap-around copies at 0, 1, size+2, size+3
		var pg = A<PracticeGUI>(R("PracticeGUI"));
		pg.size = 5; pg.index = 2; pg.grey = Color.grey; pg.yellow = Color.yellow;
		// Builds size + 4 = 9 children whose text is (i + 3) % 5 + 1. Children 2 to 6 show 1 to 5.
		// The copies at 0 and 1 show 4 and 5, and the copies at 7 and 8 show 1 and 2. With index
		// 2, Program prints practice 1.
		for (int i = 0; i < pg.size + 4; i++) L(pg.gameObject, "Container/" + i, ((i + 3) % 5 + 1).ToString());

		var cups = R("Cups");
		// Each of the five cup objects is tagged "Cups".
		for (int i = 0; i < 5; i++) G(cups, "cup" + i).tag = "Cups";
		G(cups, "Shelf");
		A<rename>(cups);

		// multiplayer finish screen and play-again search
		var go = R("GameMultiplayerMenu");
		var gm = A<GameMultiplayerMenu>(go);
		// Search fills the fields both menus share. The search screen's header sprite and label
		// are built below, but the header stored on gm is the finish screen's.
		GameObject s2 = Search(gm, go);
		S(s2, "Header/HeaderSprite"); L(s2, "Header/HeaderLabel");
		// The finish screen starts inactive.
		var fn = gm.finishMenu = Off(go, "Finish");
		gm.gameScript = gs;
		gm.footerLeft = G(s2, "Footer/FooterLeft"); gm.footerRight = G(s2, "Footer/FooterRight");
		S(fn, "Black");
		gm.header = G(fn, "Header"); gm.headerSprite = S(gm.header, "HeaderSprite"); gm.headerLabel = L(gm.header, "HeaderLabel");
		gm.sparkle = X(fn, "Sparkle").gameObject;
		gm.youWonBG = G(fn, "YouWon"); Clear(L(gm.youWonBG, "YouWonText"));
		gm.finishPlayerProfile = Card(fn, "PlayerProfile", false); gm.finishOpponentProfile = Card(fn, "OpponentProfile", false);
		// On both finish cards, the crown, the winner text and the winner effect start
		// transparent.
		foreach (var p in new[] { gm.finishPlayerProfile, gm.finishOpponentProfile }) { Clear(S(p, "CrownIcon")); Clear(L(p, "WinnerText", "WINNER")); Clear(S(p, "WinnerEffect")); }
		gm.finishVSLabel = Clear(L(fn, "VS", "VS"));
		var fc = gm.finishTotalCoin = G(fn, "TotalCoin");
		L(fc, "TotalCoinLabel", "0"); S(fc, "TotalCoinBGNormal"); Clear(S(fc, "TotalCoinBGYellow"));
		var pc = gm.playerCoin = G(fn, "PlayerCoin");
		gm.playerCoinBGNormal = S(pc, "BGNormal").gameObject; gm.playerCoinBGYellow = Clear(S(pc, "BGYellow"));
		// The label starts at Setting.lastCoins as it is when the scene is built.
		gm.playerCoinSprite = L(pc, "Label", Setting.lastCoins.ToString());
		gm.awardCoinSprites = Coins(fn, "AwardCoins");
		gm.statistics = G(fn, "Statistics").transform;
		gm.buttons = G(fn, "Buttons"); gm.homeButton = G(gm.buttons, "Home"); gm.searchPlayersButton = G(gm.buttons, "SearchPlayers");
	}
}
