/*
 * Runs the multiplayer lobby screen: a searching panel while a match is found and a finish panel
 * that replays the result. OpenSearchingMenu checks the player's coins, sets the room header and
 * starts a repeating map animation before entering the room. MultiPlay fills in the opponent, then
 * schedules FoundOpponent after 2 s and LoadLevel after 6 s; EscapeUser cancels both. FinishGame
 * starts a chain of Invoke calls (FinishInvoke, FinishPhase1 to FinishPhase3) and the FinishPhase4
 * coroutine. Many steps are scheduled with Invoke, InvokeRepeating or CancelInvoke by method name
 * as a string, so renaming one of those methods silently breaks its timing chain.
 */
using System.Collections.Generic;

using UnityEngine;

using System.Collections;
public class GameMultiplayerMenu : MonoBehaviour
{
    /// <summary>
    /// Records which panel is showing; Back acts only in the search state.
    /// </summary>
    private enum CurrentMenu
    {
        finish,
        search
    };
    /// <summary>
    /// Starts as finish, the first enum value, until OpenSearchingMenu switches it to search.
    /// </summary>
    private CurrentMenu currentMenu;

    public GameObject searchingMenu;
    public GameObject finishMenu;

    public GameObject playerProfile;
    public GameObject opponentProfile;

    public GameObject searchAnimProfile;

    public GameObject vsLabel;
    public GameObject worldMap;

    public GameObject footerLeft;
    public GameObject footerRight;

    public GameObject totalCoin;
    public GameObject totalCoinBGNormal;
    public GameObject totalCoinBGYellow;

    public GameObject sparkle;
    public GameObject youWonBG;

    public GameObject finishPlayerProfile;
    public GameObject finishOpponentProfile;
    public GameObject finishVSLabel;

    public GameObject finishTotalCoin;

    public GameObject playerCoinBGNormal;
    public GameObject playerCoinBGYellow;

    public GameObject homeButton;
    public GameObject searchPlayersButton;

    /// <summary>
    /// CoinAnimation uses these two lists from the front and destroys each item it takes, so they
    /// empty once per instance. It checks only this list's count before taking the first item of
    /// both lists, so the opponent list must be at least as long.
    /// </summary>
    public List<GameObject> playerCoinSprites = new List<GameObject>();
    public List<GameObject> opponentCoinSprites = new List<GameObject>();
    /// <summary>
    /// Used up from the front by DistuributeCoin during the finish sequence.
    /// </summary>
    public List<GameObject> awardCoinSprites = new List<GameObject>();

    /// <summary>
    /// A label, not a sprite; FinishCaseAlpha counts the player's coin total up on it.
    /// </summary>
    public UILabel playerCoinSprite;

    public UISprite headerSprite;
    public UILabel headerLabel;

    public UILabel totalCoinLabel;
    public UILabel playerRoomCostLabel;
    public UILabel opponentRoomCostLabel;

    /// <summary>
    /// Index of the map spot used last, so SearchingAnimation does not show the same spot twice in
    /// a row.
    /// </summary>
    private int previousCoordinat = 0;

    /// <summary>
    /// Filled once in Awake with 22 local positions for the searching profile.
    /// </summary>
    private List<Vector3> mapCoordinats = new List<Vector3>();

    public GameScript gameScript;

    public Transform statistics;
    public GameObject header;
    public GameObject buttons;

    public GameObject playerCoin;

    /// <summary>
    /// Chooses the winner branches in FinishInvoke, FinishPhase3, FinishCaseAlpha, DecideWinner and
    /// DistuributeCoin.
    /// </summary>
    public bool isWinnerMe = true;

    /// <summary>
    /// Set in OpenSearchingMenu and again in FinishInvoke from roomCosts[roomId]; CoinIncrease and
    /// FinishCaseAlpha read it.
    /// </summary>
    int roomCost;

    /// <summary>
    /// The coordinates must exist before the first SearchingAnimation tick, which picks an index
    /// from their count.
    /// </summary>
    void Awake()
    {
        AddMapCoordinats();
    }

    void Update()
    {

    }

    /// <summary>
    /// In the search state it stops the map animation, swaps back to the finish panel and tells
    /// multiPlayer to escape. In the finish state it does nothing.
    /// </summary>
    public void Back()
    {
        switch (currentMenu)
        {
            case CurrentMenu.finish:
                break;
            case CurrentMenu.search:
                CancelInvoke("SearchingAnimation");
                searchingMenu.SetActive(false);
                finishMenu.SetActive(true);
                currentMenu = CurrentMenu.finish;
                gameScript.multiPlayer.Escape();
                break;
        }
    }

    /// <summary>
    /// Runs the coin check first. If it fails, it returns before any panel or state changes.
    /// </summary>
    public void OpenSearchingMenu()
    {
       
        int roomId = gameScript.multiPlayer.roomId;
        string roomName = string.Empty, roomNameLocalized = string.Empty;
        // Maps room ids 0 to 4 to a sprite name and a localization key; any other id leaves both
        // empty.
        switch (roomId)
        {
            case 0:roomName = "Amateur";roomNameLocalized = "amateur";
                break;
            case 1:roomName = "SemiPro"; roomNameLocalized = "semipro";
                break;
            case 2:
                roomName = "Professional";
                 roomNameLocalized = "professional";
                break;
            case 3: roomName = "Champions"; roomNameLocalized = "champions";
                break;
            case 4: roomName = "SuperStars"; roomNameLocalized = "superstars";
                break;

        }

        // If coins are short, it shows a Yes/No box and adds a handler that opens the purchase
        // dialog when the player picks OK.
        if (Setting.lastCoins < gameScript.multiPlayer.roomCosts[roomId])
        {
            MessageBox.Show(Localization.Get("GCConfirm"), MessageBoxType.YesNo, AlertType.Question);
            MessageBox.messageOk += () =>
            {
               GameObject.Find("Purchase").GetComponent<PurchaseScript>().DialogOpen();
            };

            return;
        }
        finishMenu.SetActive(false);

        Debug.Log("spriteName");

        Debug.Log("header");

        searchingMenu.transform.Find("Header/HeaderSprite").GetComponent<UISprite>().spriteName = roomName; 
        searchingMenu.transform.Find("Header/HeaderLabel").GetComponent<UILabel>().text = Localization.Get(roomNameLocalized).ToUpper();

        currentMenu = CurrentMenu.search;
        searchingMenu.SetActive(true);

        // Starts with no delay and repeats every 0.25 s, so the profile jumps four times a second
        // until FoundOpponent or Back cancels it.
        InvokeRepeating("SearchingAnimation", 0, 0.25f);

        gameScript.multiPlayer.EnterRoom(gameScript.multiPlayer.roomId);

        // Cached here because CoinIncrease uses it later to count the pot.
        roomCost = gameScript.multiPlayer.roomCosts[gameScript.multiPlayer.roomId];

        opponentProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>().text = gameScript.multiPlayer.roomCosts[gameScript.multiPlayer.roomId].ToString();
        playerProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>().text = gameScript.multiPlayer.roomCosts[gameScript.multiPlayer.roomId].ToString();

        searchingMenu.transform.Find("Header/CoinLabel").GetComponent<UILabel>().text = Setting.lastCoins.ToString();
        // The pot label starts at 0 so CoinIncrease can count it up from there.
        totalCoin.transform.Find("TotalCoinLabel").GetComponent<UILabel>().text = "0";
    }

    /// <summary>
    /// Each tick resets the profile scale to 0.25 and tweens it to 0.4 over 0.1 s, which gives a
    /// pop at a new spot. Random.Range with ints excludes the upper bound, so texture numbers run
    /// from 1 to 20.
    /// </summary>
    void SearchingAnimation()
    {
        searchAnimProfile.transform.localScale = new Vector3(0.25f, 0.25f, 1f);

        int textureIndex = Random.Range(1, 21);
        searchAnimProfile.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = Resources.Load("Texture/siyah/" + textureIndex + "s") as Texture2D;

        int coordinatIndex = Random.Range(0, mapCoordinats.Count);

        // On a repeat it steps to the next index, or to the previous one when the repeat is the
        // last index. Example: with 22 spots and previous 21, a roll of 21 becomes 20.
        if (previousCoordinat == coordinatIndex && coordinatIndex < mapCoordinats.Count - 1)
            coordinatIndex++;
        else
            if (previousCoordinat == coordinatIndex && coordinatIndex == mapCoordinats.Count - 1)
                coordinatIndex--;

        previousCoordinat = coordinatIndex;

        searchAnimProfile.transform.localPosition = mapCoordinats[coordinatIndex];
        TweenScale.Begin(searchAnimProfile, 0.1f, new Vector3(0.4f, 0.4f, 1f));
    }

    /// <summary>
    /// Invoked 2 s after MultiPlay. It slides the two profiles 200 units apart and drops the map
    /// and footers 500 units. It moves the pot box to y -435 and replaces the search animation with
    /// the coin transfer.
    /// </summary>
    private void FoundOpponent()
    {
        totalCoinLabel.text = "0";

        totalCoin.SetActive(true);
        opponentProfile.SetActive(true);

        searchAnimProfile.SetActive(false);

        TweenPosition.Begin(playerProfile, 0.2f, playerProfile.transform.localPosition - new Vector3(200, 0, 0));
        TweenPosition.Begin(opponentProfile, 0.2f, opponentProfile.transform.localPosition + new Vector3(200, 0, 0));

        TweenPosition.Begin(worldMap, 0.5f, worldMap.transform.localPosition - new Vector3(0, 500, 0));
        TweenPosition.Begin(totalCoin, 0.5f, new Vector3(0, -435, 0));
        TweenPosition.Begin(vsLabel, 0.2f, new Vector3(0, 200, 0));
        TweenPosition.Begin(footerLeft, 0.2f, footerLeft.transform.localPosition - new Vector3(0, 500, 0));
        TweenPosition.Begin(footerRight, 0.2f, footerRight.transform.localPosition - new Vector3(0, 500, 0));

        // At 0.7 s the pot background crossfades to yellow, after the 0.5 s moves have finished.
        Invoke("CaseAlpha", 0.7f);

        CancelInvoke("SearchingAnimation");

        // At 0.5 s coins start flying every 0.05 s while CoinIncrease counts the labels over 0.81
        // s.
        InvokeRepeating("CoinAnimation", 0.5f, 0.05f);
        Invoke("CoinIncrease", 0.5f);
    }

    /// <summary>
    /// Crossfades the pot background from normal to yellow over 0.2 s; CaseAlphaReverse does the
    /// opposite.
    /// </summary>
    void CaseAlpha()
    {
        TweenAlpha.Begin(totalCoinBGNormal, 0.2f, 0f);
        TweenAlpha.Begin(totalCoinBGYellow, 0.2f, 1f);
    }

    void CaseAlphaReverse()
    {
        TweenAlpha.Begin(totalCoinBGNormal, 0.2f, 1);
        TweenAlpha.Begin(totalCoinBGYellow, 0.2f, 0);
    }

    /// <summary>
    /// Each tick takes the first coin of each side, tweens it toward the pot row at y -435 and
    /// removes it from its list. The coin is destroyed at 0.28 s, just before its 0.3 s tween ends.
    /// Once the list is empty the method cancels its own repeat.
    /// </summary>
    void CoinAnimation()
    {
        if (playerCoinSprites.Count > 0)
        {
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
        {
            CancelInvoke("CoinAnimation");
        }
    }

    /// <summary>
    /// Moves both stakes into the pot over the same 0.81 s. Example: with roomCost 100 the pot
    /// counts 0 to 200 while each player label counts 100 to 0.
    /// </summary>
    void CoinIncrease()
    {
        StartCoroutine(CountText(totalCoin.transform.Find("TotalCoinLabel").GetComponent<UILabel>(), 0, roomCost * 2, 0.81f));
        StartCoroutine(CountText(playerRoomCostLabel, roomCost, 0, 0.81f));
        StartCoroutine(CountText(opponentRoomCostLabel, roomCost, 0, 0.81f));
    }

    /// <summary>
    /// Called once a match exists. It hides the footers and schedules the reveal after 2 s and the
    /// scene load after 6 s, and EscapeUser can cancel both. Opponent data and game settings are
    /// copied into Setting for the next scene.
    /// </summary>
    public void MultiPlay()
    {
        searchingMenu.transform.Find("Footer/FooterLeft").gameObject.SetActive(false);
        searchingMenu.transform.Find("Footer/FooterRight").gameObject.SetActive(false);

        Invoke("FoundOpponent", 2);

        opponentProfile.transform.Find("PlayerName").GetComponent<UILabel>().text = gameScript.multiPlayer.CurrentGame.opponentPlayer.playerName;

        opponentProfile.transform.Find("LevelStar/LevelNo").GetComponent<UILabel>().text = gameScript.multiPlayer.CurrentGame.opponentPlayer.rank.ToString();

        // Overwrites the room cost shown by OpenSearchingMenu with the match's coins value.
        opponentProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>().text = gameScript.multiPlayer.CurrentGame.coins.ToString();
        playerProfile.transform.Find("RoomCostLabel").GetComponent<UILabel>().text = gameScript.multiPlayer.CurrentGame.coins.ToString();

        Texture flag = Resources.Load("flags/" + gameScript.multiPlayer.CurrentGame.opponentPlayer.country) as Texture;

        opponentProfile.transform.Find("Flag").GetComponent<UITexture>().mainTexture = flag;

        Setting.opponentFlag = flag;

        // An empty avatar URL falls back to a local skin texture. The skin index is shifted by one
        // to match the texture numbering that SearchingAnimation also draws from 1.
        if (gameScript.multiPlayer.CurrentGame.opponentPlayer.avatar_url == string.Empty)
        {
            Texture skin = Resources.Load("Texture/siyah/" + (gameScript.multiPlayer.CurrentGame.opponentPlayer.skin + 1) + "s") as Texture;

            Setting.opponentPhoto = skin;

            opponentProfile.transform.Find("ProfilePhoto").GetComponent<UITexture>().mainTexture = skin;
        }
        else
        {
            // The download runs in a coroutine, so the opponent photo can arrive after the panel
            // is already shown.
            WWW www = new WWW(gameScript.multiPlayer.CurrentGame.opponentPlayer.avatar_url);
            StartCoroutine(DownloadProfilePicture(www));
        }

        // Any mode string other than these three leaves Setting.multiGameMode unchanged.
        if (gameScript.multiPlayer.CurrentGame.mode == "Skill")
            Setting.multiGameMode = MultiGameModes.Skill;
        else
            if (gameScript.multiPlayer.CurrentGame.mode == "Target")
                Setting.multiGameMode = MultiGameModes.Target;
            else
                if (gameScript.multiPlayer.CurrentGame.mode == "Dribbling")
                    Setting.multiGameMode = MultiGameModes.Dribbling;

        Setting.currentStadium = gameScript.multiPlayer.CurrentGame.stadium;
        Setting.replayMode = false;
        Setting.multiMode = true;

        // Fires 4 s after FoundOpponent, which leaves time for the coin transfer to play.
        Invoke("LoadLevel", 6f);
    }

    /// <summary>
    /// Waits for the request. Only on success does it replace the photo and Setting.opponentPhoto.
    /// It disposes the request in both cases.
    /// </summary>
    IEnumerator DownloadProfilePicture(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            opponentProfile.transform.Find("ProfilePhoto").GetComponent<UITexture>().mainTexture = www.texture;
            Setting.opponentPhoto = www.texture;
        }
        www.Dispose();
    }

   

    void LoadLevel()
    {
        gameScript.gameButton.LoadLevel("Game");
       
    }

    /// <summary>
    /// Invoked 2 s after FinishGame. The pot label shows roomCost times 1.5, truncated to an int;
    /// for example, 75 gives 112.
    /// </summary>
    void FinishInvoke()
    {
        roomCost = gameScript.multiPlayer.roomCosts[gameScript.multiPlayer.roomId];

        finishTotalCoin.transform.FindChild("TotalCoinLabel").GetComponent<UILabel>().text = ((int)(roomCost * 1.5f)).ToString();

        finishMenu.SetActive(true);

        string roomName = string.Empty, roomNameLocalized = string.Empty;
        switch (gameScript.multiPlayer.roomId) {
            case 0: roomName = "Amateur"; roomNameLocalized = "amateur"; 
                break;
            case 1: roomName = "SemiPro"; roomNameLocalized = "semipro";
                break;
            case 2:roomName = "Professional"; roomNameLocalized = "professional";
                break;
            case 3:roomName = "Champions"; roomNameLocalized = "champions";
                break;
            case 4: roomName = "SuperStars"; roomNameLocalized = "superstars";
                break;

        }
        headerLabel.text = Localization.Get(roomNameLocalized).ToUpper();
        headerSprite.spriteName = roomName;

        // A win shows a white sparkle turning to 358 degrees over 3 s; a loss shows a red, still
        // sparkle. Both start FinishPhase1 after 0.2 s.
        if (isWinnerMe)
        {
            sparkle.GetComponent<UITexture>().color = Color.white;
            youWonBG.transform.FindChild("YouWonText").GetComponent<UILabel>().text = Localization.Get("youWin");
            TweenScale.Begin(sparkle, 0.2f, Vector3.one);
            TweenRotation.Begin(sparkle, 3f, Quaternion.Euler(new Vector3(0, 0, 358.0f)));

            Invoke("FinishPhase1", 0.2f);
        }
        else
        {
            youWonBG.transform.FindChild("YouWonText").GetComponent<UILabel>().text = Localization.Get("youLost");
            sparkle.GetComponent<UITexture>().color = Color.red;
            TweenScale.Begin(sparkle, 0.2f, Vector3.one);

            Invoke("FinishPhase1", 0.2f);
        }
    }

    /// <summary>
    /// Entry point for the result sequence; everything after it is timed from this call.
    /// </summary>
    public void FinishGame()
    {
        Invoke("FinishInvoke", 2);
    }

    /// <summary>
    /// Grows the result banner over 0.4 s, then FinishPhase2 follows 0.6 s later.
    /// </summary>
    void FinishPhase1()
    {
        TweenScale.Begin(youWonBG, 0.4f, Vector3.one);
        Invoke("FinishPhase2", 0.6f);
    }

    /// <summary>
    /// Fades in the win or loss text, then FinishPhase3 follows 1.5 s later.
    /// </summary>
    void FinishPhase2()
    {
        TweenAlpha.Begin(youWonBG.transform.FindChild("YouWonText").gameObject, 0.5f, 1f);
        Invoke("FinishPhase3", 1.5f);
    }

    /// <summary>
    /// Collapses the banner and sparkle, dims the backdrop to 0.75 alpha and moves the result
    /// panels into place over 0.4 s. The follow-up steps are timed against that 0.4 s: the crown
    /// shows at 0.41 s, and the coins, sound and pot count start at 0.81 s.
    /// </summary>
    void FinishPhase3()
    {
        TweenScale.Begin(youWonBG, 0.2f, new Vector3(1, 0, 1));
        TweenScale.Begin(sparkle, 0.2f, Vector3.zero);
        TweenAlpha.Begin(finishMenu.transform.Find("Black").gameObject, 0.4f, 0.75f);

        TweenPosition.Begin(header, 0.4f, Vector3.zero);

        TweenPosition.Begin(finishPlayerProfile, 0.4f, new Vector3(-200, 215, 0));
        TweenPosition.Begin(finishOpponentProfile, 0.4f, new Vector3(200, 215, 0));

        TweenPosition.Begin(finishTotalCoin, 0.4f, new Vector3(0, -350, 0));

        TweenPosition.Begin(playerCoin, 0.4f, new Vector3(225, -150, 0));

        TweenAlpha.Begin(finishVSLabel, 0.4f, 1);

        InvokeRepeating("DistuributeCoin", 0.81f, 0.05f);
        Invoke("InvokeCoinSound", 0.81f);
        Invoke("FinishCaseAlpha", 0.81f);
        Invoke("DecideWinner", 0.41f);

        // A win resets the consecutive-loss count.
        if (isWinnerMe)
        {
            Setting.multiplayerLostCount = 0;

            Invoke("FinishPlayerAlpha", 0.81f);
           
        }
        else
        {
            Setting.multiplayerLostCount++;

            // The sale offer appears only on the 2nd and 5th consecutive loss.
            if(Setting.multiplayerLostCount == 2 || Setting.multiplayerLostCount == 5)
            {
                GameObject.Find("SalesWindow").GetComponent<SalesWindow>().ShowSaleBall();
            }
        }

        // Started by name as a string, so it runs alongside the Invoke timers set above.
        StartCoroutine("FinishPhase4");
    }

    private void InvokeCoinSound()
    {
        Debug.Log("Coin sounds");
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayCoinSound(1f);
    }

    /// <summary>
    /// Crossfades the pot background to yellow and counts the pot from 2 times roomCost down to 0.
    /// On a win it also counts the player's label from lastCoins minus roomCost up to lastCoins;
    /// for example, 500 and 100 count 400 to 500. The player highlight is reversed after 0.81 s.
    /// </summary>
    void FinishCaseAlpha()
    {
        TweenAlpha.Begin(finishTotalCoin.transform.FindChild("TotalCoinBGNormal").gameObject, 0.2f, 0f);
        TweenAlpha.Begin(finishTotalCoin.transform.FindChild("TotalCoinBGYellow").gameObject, 0.2f, 1f);

        if (isWinnerMe)
        {
            StartCoroutine(CountText(playerCoinSprite, Setting.lastCoins - roomCost, Setting.lastCoins, 0.81f));
        }
        StartCoroutine(CountText(finishTotalCoin.transform.FindChild("TotalCoinLabel").GetComponent<UILabel>(), roomCost * 2, 0, 0.81f));
        Invoke("FinishPlayerAlphaReverse", 0.81f);
    }

    /// <summary>
    /// Fades in the crown, winner text and effect over 0.3 s on the winner's profile only.
    /// </summary>
    void DecideWinner()
    {
        if (isWinnerMe)
        {
            TweenAlpha.Begin(finishPlayerProfile.transform.FindChild("CrownIcon").gameObject, 0.3f, 1);
            TweenAlpha.Begin(finishPlayerProfile.transform.FindChild("WinnerText").gameObject, 0.3f, 1);
            TweenAlpha.Begin(finishPlayerProfile.transform.FindChild("WinnerEffect").gameObject, 0.3f, 1);
        }
        else
        {
            TweenAlpha.Begin(finishOpponentProfile.transform.FindChild("CrownIcon").gameObject, 0.3f, 1);
            TweenAlpha.Begin(finishOpponentProfile.transform.FindChild("WinnerText").gameObject, 0.3f, 1);
            TweenAlpha.Begin(finishOpponentProfile.transform.FindChild("WinnerEffect").gameObject, 0.3f, 1);
        }
    }

    /// <summary>
    /// Works like CoinAnimation, but on the award list. Coins fly to x -215 when the local player
    /// wins and to x 215 otherwise, and the method cancels its own repeat once the list is empty.
    /// </summary>
    void DistuributeCoin()
    {
        if (isWinnerMe)
        {
            if (awardCoinSprites.Count > 0)
            {
                awardCoinSprites[0].SetActive(true);
                TweenPosition.Begin(awardCoinSprites[0], 0.3f, new Vector3(-215, 450, 0));
                Destroy(awardCoinSprites[0], 0.3f);

                awardCoinSprites.Remove(awardCoinSprites[0]);
            }
            else
            {
                CancelInvoke("DistuributeCoin");
            }
        }
        else
        {
            if (awardCoinSprites.Count > 0)
            {
                awardCoinSprites[0].SetActive(true);
                TweenPosition.Begin(awardCoinSprites[0], 0.3f, new Vector3(215, 450, 0));
                Destroy(awardCoinSprites[0], 0.3f);

                awardCoinSprites.Remove(awardCoinSprites[0]);
            }
            else
            {
                CancelInvoke("DistuributeCoin");
            }
        }
    }

    /// <summary>
    /// Yellow highlight behind the player's coins; FinishPhase3 schedules it only on a win.
    /// </summary>
    void FinishPlayerAlpha()
    {
        TweenAlpha.Begin(playerCoinBGNormal, 0.2f, 0f);
        TweenAlpha.Begin(playerCoinBGYellow, 0.2f, 1f);
    }

    void FinishPlayerAlphaReverse()
    {
        TweenAlpha.Begin(playerCoinBGNormal, 0.2f, 1);
        TweenAlpha.Begin(playerCoinBGYellow, 0.2f, 0);
    }

    /// <summary>
    /// Runs 3 s after FinishPhase3 starts. It sends the pot off-screen, awards XP, then slides in
    /// the statistics and, last, the buttons.
    /// </summary>
    IEnumerator FinishPhase4()
    {
        yield return new WaitForSeconds(3f);

        TweenPosition.Begin(finishTotalCoin, 0.4f, Vector3.down * 1000);

        yield return new WaitForSeconds(0.5f);

        // Balls 20, 21 and 26 double the 250 XP award.
        int factor = 1;
        if (Setting.currentBall == 20 || Setting.currentBall == 21 || Setting.currentBall == 26)
            factor = 2;

        Setting.playerXP += 250 * factor;
        // A rank is passed at rank times 1000 XP. Example: rank 3 with 2800 XP gains 250 to reach
        // 3050, which is at least 3000, so the rank becomes 4 and the bar fills fully.
        int rankTarget = Setting.playerRank * 1000;
        if (Setting.playerXP >= rankTarget)
        {
            Setting.playerRank++;
            finishPlayerProfile.transform.Find("LevelStar/LevelNo").GetComponent<UILabel>().text = Setting.playerRank.ToString("0");
            StartCoroutine(FillTheBar(finishPlayerProfile.transform.Find("XpBar").GetComponent<UISprite>(), 0, 1, 0.5f));
        }
        else
        {
            // Otherwise the bar shows progress within the current rank. Example: rank 3 with 2500
            // XP gives (2500 - 2000) / 1000 = 0.5.
            float fillamount = (Setting.playerXP - (Setting.playerRank - 1) * 1000) / 1000f;
            StartCoroutine(FillTheBar(finishPlayerProfile.transform.Find("XpBar").GetComponent<UISprite>(), 0, fillamount, 0.5f));
        }

        yield return new WaitForSeconds(0.6f);

        TweenPosition.Begin(statistics.gameObject, 0.5f, new Vector3(0, -23, 0)).method = UITweener.Method.EaseInOut;

        yield return new WaitForSeconds(0.5f);

        TweenPosition.Begin(buttons.gameObject, 0.5f, Vector3.zero);
    }

    /// <summary>
    /// Splits the fill into 60 times time steps, one per frame; 0.5 s gives 30 steps, so the real
    /// duration depends on frame rate. When the target is 1, it waits one more frame and then
    /// empties the bar.
    /// </summary>
    public IEnumerator FillTheBar(UISprite bar, float from, float to, float time)
    {
        int step = (int)(60 * time);
        bar.fillAmount = from;
        float inc = (to - from) / step;

        for (int i = 0; i < step; i++)
        {
            bar.fillAmount = bar.fillAmount + inc;
            yield return new WaitForEndOfFrame();
        }

        if (to == 1)
        {
            yield return new WaitForEndOfFrame();

            bar.fillAmount = 0;
        }
        yield break;
    }

    void FinishCaseAlphaReverse()
    {
        TweenAlpha.Begin(finishTotalCoin.transform.FindChild("TotalCoinBGNormal").gameObject, 0.2f, 1f);
        TweenAlpha.Begin(finishTotalCoin.transform.FindChild("TotalCoinBGYellow").gameObject, 0.2f, 0f);
    }

    /// <summary>
    /// Counts in (int)(60 * time) frame steps, adding a float increment and rounding for display.
    /// Example: 0.81 s gives 48 steps, so 0 to 200 adds about 4.17 a frame. If time is under 1/60 s
    /// there are no steps and the label stays at from.
    /// </summary>
    public IEnumerator CountText(UILabel lbl, int from, int to, float time)
    {
        int step = (int)(60 * time);
        lbl.text = from.ToString();
        float inc = (float)(to - from) / step;
        float value = from;

        for (int i = 0; i < step; i++)
        {
            value = value + inc;

            lbl.text = value.ToString("0");

            yield return new WaitForEndOfFrame();
        }

        yield break;
    }

    /// <summary>
    /// Cancels only the scene load and reveal that MultiPlay scheduled; repeating animations keep
    /// their own cancel paths.
    /// </summary>
    public void EscapeUser()
    {
        CancelInvoke("LoadLevel");
        CancelInvoke("FoundOpponent");
    }

    /// <summary>
    /// The 22 local positions SearchingAnimation moves the profile between.
    /// </summary>
    private void AddMapCoordinats()
    {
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
}
