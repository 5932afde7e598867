/*
 * Drives the multiplayer menu from room choice to match load. EnterRoom checks the player's coins
 * against the room cost, starts the room on MultiPlayer and opens the searching screen, where
 * SearchingAnimation moves a random profile picture between map points every 0.25 seconds.
 * MultiPlay fills the opponent profile and the Setting fields for the match, then schedules
 * FoundOpponent at 2 seconds and LoadLevel at 6; EscapeUser cancels both. FoundOpponent slides the
 * profiles apart and starts the coin effects, after which Update counts the two stake labels
 * toward zero and the pot label toward twice the stake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiPlayerMenu : MonoBehaviour
{
    public enum CurrentMenu
    {
        room, search
    }

    public GameObject roomsMenu;
    public GameObject searchingMenu;
    public GameObject playerProfile;
    public GameObject opponentProfile;
    public GameObject searchAnimProfile;
    public GameObject vsLabel;
    public GameObject worldMap;
    public GameObject totalCoin, totalCoinIcon, totalCoinBGNormal, totalCoinBGYellow;
    /// <summary>
    /// Coin sprites flown into the pot, consumed from the front by CoinAnimation. Both lists are
    /// indexed together, so the opponent list needs at least as many entries as the player list.
    /// </summary>
    public List<GameObject> playerCoinSprites = new List<GameObject>();
    public List<GameObject> opponentCoinSprites = new List<GameObject>();
    public UISprite headerSprite;
    public UILabel headerLabel, totalCoinLabel, playerRoomCostLabel, opponentRoomCostLabel;
    public CurrentMenu currentMenu = CurrentMenu.room;
    /// <summary>
    /// Twenty-two screen positions for the searching profile picture, filled once in Awake.
    /// </summary>
    List<Vector3> mapCoordinats = new List<Vector3>();
    /// <summary>
    /// previousCoordinat is the last map index used, so the next jump lands elsewhere. fpc is the
    /// frame count set in FoundOpponent that divides each per-frame coin step, and roomCost is the
    /// stake of the room entered.
    /// </summary>
    int previousCoordinat = 0, fpc = 0, roomCost = 0;
    bool coinAnimIncrease = false, coinAnimDecrease = false;
    public bool isWinnerMe = true;
    public MenuScript menuScript;
    public MultiPlayer multiPlayer;

    void Awake() {
        AddMapCoordinats();
    }

    /// <summary>
    /// Both stake labels share coinAnimDecrease. They start at the same cost and move by the same
    /// step, so they reach zero on the same frame, and the first call to find zero clears the flag
    /// for both.
    /// </summary>
    void Update() {
        if (coinAnimIncrease || coinAnimDecrease) {
            IncreaseText(totalCoinLabel, roomCost * 2, "CaseAlphaReverse");
            DecreaseText(playerRoomCostLabel, roomCost, string.Empty);
            DecreaseText(opponentRoomCostLabel, roomCost, string.Empty);
        }
    }

    #region ROOM-MANAGER

    /// <summary>
    /// CancelInvoke with no arguments stops every pending Invoke on this component: the searching
    /// loop, FoundOpponent, LoadLevel and the coin effects.
    /// </summary>
    public void HideAll() {
        roomsMenu.SetActive(false);
        searchingMenu.SetActive(false);
        menuScript.header.SetActive(true);
        currentMenu = CurrentMenu.room;
        CancelInvoke();
    }

    public void OpenRooms() {
        menuScript.header.SetActive(true);
        roomsMenu.SetActive(true);
        searchingMenu.SetActive(false);
        menuScript.menuFooter.Show(MenuPages.MultiPlayer);
        currentMenu = CurrentMenu.room;
    }

    public void CloseRooms() {
        roomsMenu.SetActive(false);
    }

    public void EnterRoom(GameObject button) {
        // The room id is the name of the button's parent parsed as an integer, and it indexes
        // multiPlayer.roomCosts.
        int roomId = int.Parse(button.transform.parent.name);

        if (Setting.lastCoins < multiPlayer.roomCosts[roomId]) {
            // Without enough coins, a yes/no question is shown, and yes opens the purchase dialog.
            // The handler is attached after Show because Show clears handlers when no message is
            // open.
            MessageBox.Show(Localization.Get("GCConfirm"), MessageBoxType.YesNo, AlertType.Question);
            MessageBox.messageOk += delegate() { GameObject.Find("Purchase").GetComponent<PurchaseScript>().DialogOpen(); };
            return;
        }

        roomCost = multiPlayer.roomCosts[roomId];
        menuScript.multiPlayer.roomId = roomId;
        menuScript.multiPlayer.EnterRoom(menuScript.multiPlayer.roomId);
        // Both stake labels start at the cost, since DecreaseText later parses them and counts
        // them down from this value.
        opponentProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>().text = multiPlayer.roomCosts[roomId].ToString();
        playerProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>().text = multiPlayer.roomCosts[roomId].ToString();
        menuScript.header.SetActive(false);

        // Parent names 0 to 4 choose the header sprite and localization key. Any other name enters
        // the room without opening the searching menu.
        switch (button.transform.parent.name) {
            case "0":
                OpenSearchingMenu("Amateur", "amateur");
                break;
            case "1":
                OpenSearchingMenu("SemiPro", "semipro");
                break;
            case "2":
                OpenSearchingMenu("Professional", "professional");
                break;
            case "3":
                OpenSearchingMenu("Champions", "champions");
                break;
            case "4":
                OpenSearchingMenu("SuperStars", "superstars");
                break;
        }
    }

    public void OpenSearchingMenu(string spriteName, string header) {
        menuScript.menuFooter.Show(MenuPages.Searching);
        roomsMenu.SetActive(false);
        headerSprite.spriteName = spriteName;
        headerLabel.text = Localization.Get(header).ToUpper();

        currentMenu = CurrentMenu.search;

        roomsMenu.SetActive(false);
        searchingMenu.SetActive(true);
        // The running loop is cancelled first, so repeated calls keep a single 0.25 second loop.
        CancelInvoke("SearchingAnimation");
        InvokeRepeating("SearchingAnimation", 0.0f, 0.25f);
    }

    /// <summary>
    /// Each tick shrinks the picture to 0.25 scale and loads a texture numbered 1 to 20, since
    /// Random.Range with ints excludes the upper bound. It then moves the picture to a random map
    /// point and tweens it to 0.4 over 0.1 seconds.
    /// </summary>
    void SearchingAnimation() {
        searchAnimProfile.transform.localScale = new Vector3(0.25f, 0.25f, 1);
        int textureIndex = Random.Range(1, 21);
        searchAnimProfile.transform.Find("Texture").GetComponent<UITexture>().mainTexture = Resources.Load("Texture/siyah/" + textureIndex.ToString() + "s") as Texture;
        int coordinatIndex = Random.Range(0, mapCoordinats.Count);

        // A repeat of the previous point is moved one step. A previous index of 5 with a draw of 5
        // gives 6, and a previous 21 (the last) with a draw of 21 gives 20.
        if (previousCoordinat == coordinatIndex && coordinatIndex < mapCoordinats.Count - 1) {
            coordinatIndex++;
        }
        else if (previousCoordinat == coordinatIndex && coordinatIndex == mapCoordinats.Count - 1) {
            coordinatIndex--;
        }

        previousCoordinat = coordinatIndex;
        searchAnimProfile.transform.localPosition = mapCoordinats[coordinatIndex];
        TweenScale.Begin(searchAnimProfile, 0.1f, new Vector3(0.4f, 0.4f, 1));
    }

    void FoundOpponent() {
        menuScript.menuFooter.Show(MenuPages.Loading);
        // Shows the balance after paying the stake, so 500 coins and a stake of 100 show 400.
        searchingMenu.transform.Find("Header/CoinLabel").GetComponent<UILabel>().text = (Setting.lastCoins - roomCost).ToString();
        totalCoinLabel.text = "0";
        totalCoin.SetActive(true);
        opponentProfile.SetActive(true);
        searchAnimProfile.SetActive(false);
        TweenPosition.Begin(playerProfile, 0.2f, playerProfile.transform.localPosition - new Vector3(200f, 0, 0f));
        TweenPosition.Begin(opponentProfile, 0.2f, opponentProfile.transform.localPosition + new Vector3(200f, 0, 0f));
        TweenPosition.Begin(worldMap, 0.5f, worldMap.transform.localPosition - new Vector3(0f, 500f, 0f));
        TweenPosition.Begin(totalCoin, 0.5f, new Vector3(0, -435, 0));
        TweenPosition.Begin(vsLabel, 0.2f, new Vector3(0, 200f, 0f));
        // CaseAlpha turns the pot background yellow at 0.7 seconds. IncreaseText turns it back
        // through CaseAlphaReverse once the pot is full.
        Invoke("CaseAlpha", 0.7f);
        // The number of frames in 0.6 seconds at the current frame time, so each counter moves by
        // its total divided by fpc per frame. With fpc 36 and a stake of 100, the pot rises by 200
        // / 36 = 5 per frame and each stake label falls by 100 / 36 = 2, both clamped at their
        // ends.
        fpc = (int)(0.6f / Time.deltaTime);
        CancelInvoke("SearchingAnimation");
        // From 0.5 seconds, one pair of coins flies every 0.05 seconds, together with the counters
        // and the coin sound.
        InvokeRepeating("CoinAnimation", 0.5f, 0.05f);
        Invoke("CoinIncrease", 0.5f);
        Invoke("CoinSound", 0.5f);
    }

    void CoinSound() {
        menuScript.soundManager.PlayCoinSound(1f);
    }

    void CaseAlpha() {
        TweenAlpha.Begin(totalCoinBGNormal, 0.2f, 0f);
        TweenAlpha.Begin(totalCoinBGYellow, 0.2f, 1f);
    }

    void CaseAlphaReverse() {
        TweenAlpha.Begin(totalCoinBGNormal, 0.2f, 1f);
        TweenAlpha.Begin(totalCoinBGYellow, 0.2f, 0f);
    }

    /// <summary>
    /// Each call takes the first coin of each list, tweens it toward the pot, destroys it at 0.28
    /// seconds (just before its 0.3 second tween ends) and removes it from the list. The loop
    /// cancels itself once the player list is empty, so the sprites serve only once.
    /// </summary>
    void CoinAnimation() {
        if (playerCoinSprites.Count > 0) {
            playerCoinSprites[0].SetActive(true);
            opponentCoinSprites[0].SetActive(true);
            TweenPosition.Begin(playerCoinSprites[0], 0.3f, new Vector3(250, -435, 0));
            TweenPosition.Begin(opponentCoinSprites[0], 0.3f, new Vector3(-150, -435, 0));
            Destroy(playerCoinSprites[0], 0.28f);
            Destroy(opponentCoinSprites[0], 0.28f);
            playerCoinSprites.Remove(playerCoinSprites[0]);
            opponentCoinSprites.Remove(opponentCoinSprites[0]);
        }
        else
            CancelInvoke("CoinAnimation");
    }

    void CoinIncrease() {
        coinAnimIncrease = true;
        coinAnimDecrease = true;
    }

    void IncreaseText(UILabel textLabel, int maxValue, string functionName) {

        // The label must hold integer text, since each frame parses the shown value. The frame
        // that reaches maxValue only sets it; the next frame finds the value not below the target,
        // clears coinAnimIncrease and invokes the named method.
        if (coinAnimIncrease) {
            int val = int.Parse(textLabel.text);

            if (val < maxValue) {
                val += maxValue / fpc;

                if (val > maxValue)
                    val = maxValue;
            }
            else {
                coinAnimIncrease = false;
                if (functionName != string.Empty) Invoke(functionName, 0.0f);
            }

            textLabel.text = val.ToString();
        }
    }

    void DecreaseText(UILabel textLabel, int currentValue, string functionName) {
        // Counts toward zero by currentValue / fpc per frame, clamps at 0, and clears
        // coinAnimDecrease on the frame after zero is reached.
        if (coinAnimDecrease) {
            int val = int.Parse(textLabel.text);

            if (val > 0) {
                val -= currentValue / fpc;
                if (val < 0)
                    val = 0;
            }
            else {
                coinAnimDecrease = false;
                if (functionName != string.Empty) Invoke(functionName, 0.0f);
            }

            textLabel.text = val.ToString();
        }
    }

    void AddMapCoordinats() {
        mapCoordinats.Add(new Vector3(53, 440, 0));
        mapCoordinats.Add(new Vector3(120, 440, 0));
        mapCoordinats.Add(new Vector3(250, 440, 0));
        mapCoordinats.Add(new Vector3(200, 400, 0));
        mapCoordinats.Add(new Vector3(145, 400, 0));
        mapCoordinats.Add(new Vector3(30, 400, 0));
        mapCoordinats.Add(new Vector3(120, 370, 0));
        mapCoordinats.Add(new Vector3(200, 370, 0));
        mapCoordinats.Add(new Vector3(-60, 370, 0));
        mapCoordinats.Add(new Vector3(-10, 345, 0));
        mapCoordinats.Add(new Vector3(20, 290, 0));
        mapCoordinats.Add(new Vector3(300, 245, 0));
        mapCoordinats.Add(new Vector3(-220, 245, 0));
        mapCoordinats.Add(new Vector3(-200, 280, 0));
        mapCoordinats.Add(new Vector3(-245, 280, 0));
        mapCoordinats.Add(new Vector3(-310, 335, 0));
        mapCoordinats.Add(new Vector3(-340, 380, 0));
        mapCoordinats.Add(new Vector3(-280, 380, 0));
        mapCoordinats.Add(new Vector3(-250, 400, 0));
        mapCoordinats.Add(new Vector3(-325, 400, 0));
        mapCoordinats.Add(new Vector3(-300, 440, 0));
        mapCoordinats.Add(new Vector3(-220, 440, 0));
    }

    #endregion

    #region PLAY_GAME

    public void MultiPlay() {
        Invoke("FoundOpponent", 2f);
        menuScript.menuFooter.Show(MenuPages.Loading);

        // The opponent is read from multiPlayer.CurrentGame, which must be set before this runs.
        opponentProfile.transform.Find("PlayerName").GetComponent<UILabel>().text = multiPlayer.CurrentGame.opponentPlayer.playerName;
        opponentProfile.transform.Find("LevelStar/LevelNo").GetComponent<UILabel>().text = multiPlayer.CurrentGame.opponentPlayer.rank.ToString();

        Texture flag = Resources.Load("flags/" + multiPlayer.CurrentGame.opponentPlayer.country) as Texture;
        opponentProfile.transform.Find("Flag").GetComponent<UITexture>().mainTexture = flag;
        Setting.opponentFlag = flag;

        // With no avatar URL, a local texture numbered skin + 1 is used, so skin 0 loads 1s.
        // Otherwise DownloadProfilePicture fetches the picture and falls back to the same texture
        // on error.
        if (multiPlayer.CurrentGame.opponentPlayer.avatar_url == string.Empty) {
            Texture photo = Resources.Load("Texture/siyah/" + (multiPlayer.CurrentGame.opponentPlayer.skin + 1).ToString() + "s") as Texture;
            opponentProfile.transform.Find("ProfilePhoto").GetComponent<UITexture>().mainTexture = photo;
            Setting.opponentPhoto = photo;
        }
        else {
            WWW www = new WWW(multiPlayer.CurrentGame.opponentPlayer.avatar_url);
            StartCoroutine(DownloadProfilePicture(www));
        }

        // A mode string other than Skill, Target or Dribbling leaves Setting.multiGameMode as it
        // was.
        if (multiPlayer.CurrentGame.mode == "Skill") {
            Setting.multiGameMode = MultiGameModes.Skill;
        }
        else if (multiPlayer.CurrentGame.mode == "Target") {
            Setting.multiGameMode = MultiGameModes.Target;
        }
        else if (multiPlayer.CurrentGame.mode == "Dribbling") {
            Setting.multiGameMode = MultiGameModes.Dribbling;
        }

        // Marks the next scene as a multiplayer match rather than a single-player mode, replay or
        // direct mission.
        Setting.currentStadium = multiPlayer.CurrentGame.stadium;
        Setting.currentMode = GameModes.None;
        Setting.replayMode = false;
        Setting.multiMode = true;
        Setting.directMission = false;
        Setting.directMissionID = -1;

        // LoadLevel fires 4 seconds after FoundOpponent, after its coin effects have been
        // scheduled.
        Invoke("LoadLevel", 6f);
    }

    /// <summary>
    /// Cancels only the pending match load and opponent reveal, then returns to the room list.
    /// </summary>
    public void EscapeUser() {
        CancelInvoke("LoadLevel");
        CancelInvoke("FoundOpponent");
        OpenRooms();
    }

    IEnumerator DownloadProfilePicture(WWW www) {
        yield return www;
        // Setting.opponentPhoto is assigned on both branches, so the game scene receives a picture
        // whether or not the download succeeds.
        if (www.error == null) {
            opponentProfile.transform.Find("ProfilePhoto").GetComponent<UITexture>().mainTexture = www.texture;
            Setting.opponentPhoto = www.texture;
        }
        else {
            Texture photo = Resources.Load("Texture/siyah/" + (multiPlayer.CurrentGame.opponentPlayer.skin + 1).ToString() + "s") as Texture;
            Setting.opponentPhoto = photo;
            opponentProfile.transform.Find("ProfilePhoto").GetComponent<UITexture>().mainTexture = photo;
        }
    }

    void LoadLevel() {
        menuScript.LoadLevel("Game");
    }

    #endregion
}
