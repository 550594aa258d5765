/*
 * Builds and saves the post-match result screen for online and bot matches. When the component is
 * enabled it requests or sets the local rank, computes the round score from distance and coins,
 * updates the profile totals shown on the panels, and saves them. It then spawns one card prefab
 * per player at the child slots of playerLocations, parented under playerObjects. Active players
 * fill the first slots in list order; defeated players follow in reversed order, with ranks
 * continuing from the active count. scoreInt, _mostDistance and _totalDistance are shared, so
 * ScoreCalc must run before Init and Init before SaveUserData, the order OnEnable uses.
 */
using System;
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using Assets.Scripts.multiplayer;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using TordeLix;

public class ResultPageManager : MonoBehaviour
{

    /// <summary>
    /// Singleton reference set by the first instance to run Awake; any later instance destroys its
    /// own GameObject instead of replacing it.
    /// </summary>
    public static ResultPageManager instance = null;
    public GameObject playerObjects;
    public GameObject playerLocations;
    public AudioSource resultPageMusic;
    public GameObject leftPanel;
    public GameObject rightPanel;
    public Text gameoverModeText;
    public Text runningTries;

    [HideInInspector]
    public string profileImageString;
    public RawImage profileImage;
    public Text rateL;
    private string ratesText;
    public Slider playerLevelFill;
    public Text playerLevel;
    public Text distanceKm;
    public Text distancM;
    public Text mostDistanceKm;
    public Text mostDistanceM;
    public Text totalDistanceKm;
    public Text totalDistanceM;
    public Text oranium;
    public Text score;
    public Text playerRank;
    public Text playerName1;
    public Text playerName2;
    public Text onlineHighScore;
    public Text onlineTotalScore;
    public GameObject playerRoundInfo;
    public GameObject playerTotalInfo;
    public Text speedRecord;
    int _speedRecord;
    int _onlineTotalScore;
    /// <summary>
    /// Set by Init and read by SaveUserData, so SaveUserData saves stale values (zero on a fresh
    /// instance) if Init has not run first.
    /// </summary>
    double _mostDistance;
    double _totalDistance;

    [HideInInspector]
    public int roundRank;
    /// <summary>
    /// Round score written by ScoreCalc and read by Init and SaveUserData; it stays zero until
    /// ScoreCalc has run at least once.
    /// </summary>
    int scoreInt;

    public GameObject slider;
    public GameObject spawn;


    void Awake()
    {
        // GameObject.Find returns only active objects, so both of these must be active when Awake
        // runs or the SetActive call throws.
        disableSounds();
        // This increment runs before the duplicate check below, so even an instance that is about
        // to destroy itself adds one to the online try count.
        if (ServerHandler.instance.multiplayer)
        {
            UserDataInit.instance.onlineRunningTries++;
        }
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }



    void disableSounds()
    {
        GameObject.Find("MatchMakingMusic").SetActive(false);
        GameObject.Find("Audio Sources").SetActive(false);

    }

    /// <summary>
    /// Bot mode runs every step. Outside bot mode, the music, score, profile update and save steps
    /// run only in multiplayer. In every case the player cards are built after the rank step and
    /// before the slider coroutine starts.
    /// </summary>
    void OnEnable()
    {
        OBDAVIO_GameplayHandler.Instance.stopWave();
        if (!ServerHandler.instance.botMode)
        {
            setRankTitle();
            if (ServerHandler.instance.multiplayer)
            {
                resultPageMusic.Play();
                ScoreCalc();
                Init();
                SaveUserData();
            }
            players(activePlayer(), defeatedPlayer());
            SetLevelItems();
            slider.GetComponent<showLevel>().SetLevel();
        }
        else
        {
            setRankTitle();
            resultPageMusic.Play();
            ScoreCalc();
            Init();
            SaveUserData();
            players(activePlayer(), defeatedPlayer());
            SetLevelItems();
            slider.GetComponent<showLevel>().SetLevel();
        }
        StartCoroutine(setSlider());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time and never finishes while Time.timeScale is 0, so time is
    /// resumed for about 0.1 seconds to let the slider refresh, then the game is paused again.
    /// </summary>
    IEnumerator setSlider()
    {
        Time.timeScale = 1;
        yield return new WaitForSeconds(0.1f);
        slider.GetComponent<showLevel>().SetLevel();
        Time.timeScale = 0;
    }
    /// <summary>
    /// Recomputes scoreInt from the current distance and coins; with unchanged inputs this gives
    /// the same value ScoreCalc produced earlier in OnEnable.
    /// </summary>
    void SetLevelItems()
    {
        ScoreCalc();
    }

    void OnDisable()
    {
        resultPageMusic.Stop();
    }

    /// <summary>
    /// Outside bot mode the rank is not set here. Instead, an int pair of the local Photon player
    /// ID and the gameplay handler's lastType is sent to the server as a HANDLE_RANKING event.
    /// </summary>
    void setRankTitle()
    {
        if (!ServerHandler.instance.botMode)
        {
            int[] data = new int[2];
            data[0] = PhotonNetwork.player.ID;
            data[1] = OBDAVIO_GameplayHandler.Instance.lastType;
            ServerHandler.instance.raiseToServer(ServerHandler.CUSTOM_EVENT.HANDLE_RANKING, data, true);
        }
        else
        {
            // In bot mode the local player's rank is set directly. The first argument is 1 when
            // the bot lost and 2 otherwise. The second argument is -1 or the kindLoose code.
            if (ServerHandler.instance.botLost)
            {
                Rank.instance.setRanking(1, -1);
            }
            else
            {
                Rank.instance.setRanking(2, ServerHandler.instance.kindLoose);
            }
        }

    }

    /// <summary>
    /// Destroys the current cards and rebuilds them from fresh active and defeated lists, so
    /// calling it twice does not stack duplicate cards.
    /// </summary>
    public void ResetResult()
    {
        removePlayers();
        players(activePlayer(), defeatedPlayer());
    }

    /// <summary>
    /// Straight-line distance from the spawn point divided by 1000; for example, a player 2500
    /// scene units from spawn gives 2.5.
    /// </summary>
    public double DistanceCounter(GameObject player)
    {
        return Vector3.Distance(spawn.transform.position, player.transform.position) / 1000.0;
    }

    /// <summary>
    /// The bar group is child 1 of the card's child 0. All bars are switched off first, then the
    /// bar at index myInterval() minus 1 is enabled for values 1 to 4; any other value leaves every
    /// bar off.
    /// </summary>
    void colorizePlayer(GameObject player)
    {
        GameObject bars = player.transform.GetChild(0).transform.GetChild(1).gameObject;
        offAll(bars);
        switch (ArrangePlayers.instance.myInterval())
        {
            case 1:
                bars.transform.GetChild(0).GetComponent<Image>().enabled = true;
                break;
            case 2:
                bars.transform.GetChild(1).GetComponent<Image>().enabled = true;
                break;
            case 3:
                bars.transform.GetChild(2).GetComponent<Image>().enabled = true;
                break;
            case 4:
                bars.transform.GetChild(3).GetComponent<Image>().enabled = true;
                break;


        }

    }

    void offAll(GameObject bars)
    {
        if (bars.transform.childCount > 0)
            for (int i = 0; i < bars.transform.childCount; i++)
            {
                bars.transform.GetChild(i).gameObject.GetComponent<Image>().enabled = false;

            }
    }

    /// <summary>
    /// Outside bot mode there is one card per entry in ServerHandler.players, each with type 0 and
    /// a distance looked up by ID. In bot mode there is exactly one card for the side that did not
    /// lose: the local car (ID 1) when the bot lost, otherwise the bot (ID 0). Convert.ToInt32
    /// rounds the double distance to the nearest integer, with halves going to even.
    /// </summary>
    List<gameOver> activePlayer()
    {
        List<gameOver> cards = new List<gameOver>();
        if (!ServerHandler.instance.botMode)
        {
            foreach (var player in ServerHandler.instance.players)
            {
                gameOver card = new gameOver();
                card.avatar = player.avatarString;
                card.playerId = int.Parse(player.id);
                card.distance = calculateDistance(int.Parse(player.id));
                card.type = 0;
                cards.Add(card);
            }
        }
        else
        {
            if (ServerHandler.instance.botLost)
            {
                gameOver card = new gameOver();
                card.avatar = UserDataInit.instance.avatarString;
                card.playerId = 1;
                card.distance = Convert.ToInt32(OBDAVIO_GameplayHandler.Instance.DistanceCounter(GameObject.Find(ServerHandler.instance.carName)));
                card.type = ServerHandler.instance.kindLoose;
                cards.Add(card);
            }
            else
            {
                gameOver card = new gameOver();
                card.avatar = UserDataInit.instance.avatarString;
                card.playerId = 0;
                card.playerName = ServerHandler.instance.botName;
                card.distance = Convert.ToInt32(OBDAVIO_GameplayHandler.Instance.DistanceCounter(GameObject.Find("Bot_Car(Clone)")));
                card.type = ServerHandler.instance.kindLoose;
                cards.Add(card);
            }

        }
        return cards;
    }

    /// <summary>
    /// IDs and distances are used as parallel collections, matched by position. The ID is converted
    /// to a string to find its position, and a missing ID gives IndexOf -1, which makes the indexed
    /// lookup throw.
    /// </summary>
    int calculateDistance(int id)
    {
        return ServerHandler.instance.distances[ServerHandler.instance.IDs.IndexOf(id.ToString())];
    }

    /// <summary>
    /// Outside bot mode this copies every defeated entry from the server's game data. In bot mode
    /// it returns the single loser card, the opposite of what activePlayer returns, so the two
    /// lists together always hold both the local car and the bot.
    /// </summary>
    List<gameOver> defeatedPlayer()
    {
        List<gameOver> cards = new List<gameOver>();
        if (!ServerHandler.instance.botMode)
        {
            for (int i = 0; i < ServerHandler.instance.gameData.defeatedPlayer.Count; i++)
            {
                gameOver card = new gameOver();
                card.avatar = ServerHandler.instance.gameData.defeatedPlayer[i].avatar;
                card.playerName = ServerHandler.instance.gameData.defeatedPlayer[i].name;
                card.playerId = ServerHandler.instance.gameData.defeatedPlayer[i].id;
                card.distance = ServerHandler.instance.gameData.defeatedPlayer[i].distance;
                card.type = ServerHandler.instance.gameData.defeatedPlayer[i].type;
                cards.Add(card);
            }
        }
        else
        {
            if (!ServerHandler.instance.botLost)
            {
                gameOver card = new gameOver();
                card.avatar = UserDataInit.instance.avatarString;
                card.playerName = ServerHandler.instance.carName;
                card.playerId = 1;
                card.distance = Convert.ToInt32(OBDAVIO_GameplayHandler.Instance.DistanceCounter(GameObject.Find(ServerHandler.instance.carName)));
                card.type = ServerHandler.instance.kindLoose;
                cards.Add(card);
            }
            else
            {
                gameOver card = new gameOver();
                card.avatar = UserDataInit.instance.avatarString;
                card.playerName = ServerHandler.instance.botName;
                card.playerId = 0;
                card.distance = Convert.ToInt32(OBDAVIO_GameplayHandler.Instance.DistanceCounter(GameObject.Find("Bot_Car(Clone)")));
                card.type = ServerHandler.instance.kindLoose;
                cards.Add(card);
            }

        }
        return cards;
    }

    /// <summary>
    /// With a single survivor, the defeated cards start at slot 1, right after the winner. With
    /// more survivors, createDefeatedPlayer chooses a later starting slot.
    /// </summary>
    void players(List<gameOver> activePlayer, List<gameOver> defeatedPlayer)
    {
        if (activePlayer.Count == 1)
        {
            createActivPlayeres(activePlayer);
            finalLeaderboard(defeatedPlayer, activePlayer.Count);
        }
        else
        {
            createActivPlayeres(activePlayer);
            createDefeatedPlayer(defeatedPlayer, activePlayer.Count);
        }

    }

    /// <summary>
    /// Assigning players to tempPlayers does not copy the list, so Reverse reorders the caller's
    /// list in place. After the reversal, the last defeated entry gets rank activePlayers + 1 and
    /// the slot right after the active cards.
    /// </summary>
    void finalLeaderboard(List<gameOver> players, int activePlayers)
    {
        List<gameOver> tempPlayers = players;
        tempPlayers.Reverse();
        for (int i = 0; i < tempPlayers.Count; i++)
        {
            GameObject player = null;
            // Types 1, 2 and 3 choose the fuel, wrecked and blast prefabs; any other type falls
            // through to the survived prefab.
            switch (tempPlayers[i].type)
            {
                default:
                    player = Instantiate(Resources.Load("Player_survived"), playerLocations.transform.GetChild(i + 1).transform.position, playerLocations.transform.GetChild(i + 1).transform.rotation) as GameObject;
                    break;
                case 1:
                    player = Instantiate(Resources.Load("Player_Feul"), playerLocations.transform.GetChild(i + 1).transform.position, playerLocations.transform.GetChild(i + 1).transform.rotation) as GameObject;
                    break;
                case 2:
                    player = Instantiate(Resources.Load("Player_wrecked"), playerLocations.transform.GetChild(i + 1).transform.position, playerLocations.transform.GetChild(i + 1).transform.rotation) as GameObject;
                    break;
                case 3:
                    player = Instantiate(Resources.Load("Player_blast"), playerLocations.transform.GetChild(i + 1).transform.position, playerLocations.transform.GetChild(i + 1).transform.rotation) as GameObject;
                    break;
            }
            // Card layout under child 0: child 2 holds the rank text, child 3 the avatar RawImage,
            // child 5 the name and child 6 the distance.
            player.transform.SetParent(playerObjects.transform);
            player.transform.GetChild(0).transform.GetChild(5).GetComponent<Text>().text = tempPlayers[i].playerName;
            setRank(player, activePlayers + i + 1);
            player.transform.GetChild(0).transform.GetChild(6).GetComponent<Text>().text = tempPlayers[i].distance.ToString();
            player.transform.GetChild(0).transform.GetChild(3).GetComponent<RawImage>().texture = AvatarClass.Base64ToTexture2D(tempPlayers[i].avatar);
            // SetParent keeps world transform by default, which can alter the local scale under a
            // scaled parent, so the scale is reset to 1 afterwards.
            player.transform.localScale = new Vector3(1, 1, 1);
            if (tempPlayers[i].playerId == PhotonNetwork.player.ID)
            {
                colorizePlayer(player);
            }
        }
    }

    /// <summary>
    /// Destroy is deferred until the end of the frame, so childCount and child indices stay stable
    /// while this loop runs.
    /// </summary>
    void removePlayers()
    {
        for (int i = 0; i < playerObjects.transform.childCount; i++)
        {
            Destroy(playerObjects.transform.GetChild(i).gameObject);
        }
    }

    void createDefeatedPlayer(List<gameOver> players, int activePlayers)
    {
        List<gameOver> tempPlayers = players;
        tempPlayers.Reverse();
        int index = 0;
        // Defeated cards start at slot 3 when two players are still active and at slot 4
        // otherwise. For example, with 2 active and 2 defeated players, the reversed defeated list
        // gets ranks 3 and 4 in slots 3 and 4.
        if (activePlayers == 2)
        {
            index = 3;
        }
        else
        {
            index = 4;
        }
        for (int i = 0; i < tempPlayers.Count; i++)
        {
            GameObject player = null;
            switch (tempPlayers[i].type)
            {
                default:
                    player = Instantiate(Resources.Load("Player_survived"), playerLocations.transform.GetChild(i + index).transform.position, playerLocations.transform.GetChild(i + index).transform.rotation) as GameObject;
                    break;
                case 1:
                    player = Instantiate(Resources.Load("Player_Feul"), playerLocations.transform.GetChild(i + index).transform.position, playerLocations.transform.GetChild(i + index).transform.rotation) as GameObject;
                    break;
                case 2:
                    player = Instantiate(Resources.Load("Player_wrecked"), playerLocations.transform.GetChild(i + index).transform.position, playerLocations.transform.GetChild(i + index).transform.rotation) as GameObject;
                    break;
                case 3:
                    player = Instantiate(Resources.Load("Player_blast"), playerLocations.transform.GetChild(i + index).transform.position, playerLocations.transform.GetChild(i + index).transform.rotation) as GameObject;
                    break;
            }
            player.transform.SetParent(playerObjects.transform);
            player.transform.GetChild(0).transform.GetChild(5).GetComponent<Text>().text = tempPlayers[i].playerName;
            setRank(player, activePlayers + i + 1);
            player.transform.GetChild(0).transform.GetChild(6).GetComponent<Text>().text = tempPlayers[i].distance.ToString();
            player.transform.GetChild(0).transform.GetChild(3).GetComponent<RawImage>().texture = AvatarClass.Base64ToTexture2D(tempPlayers[i].avatar);
            player.transform.localScale = new Vector3(1, 1, 1);
            if (tempPlayers[i].playerId == PhotonNetwork.player.ID)
            {
                colorizePlayer(player);
            }
        }
    }

    void createActivPlayeres(List<gameOver> players)
    {
        for (int i = 0; i < players.Count; i++)
        {
            GameObject player = null;
            // A lone survivor always gets the survived prefab, whatever its type. If that survivor
            // is the local player, the in-game ranking object is hidden as well.
            if (players.Count == 1)
            {
                player = Instantiate(Resources.Load("Player_survived"), playerLocations.transform.GetChild(i).transform.position, playerLocations.transform.GetChild(i).transform.rotation) as GameObject;
                if (PhotonNetwork.player.ID == players[0].playerId)
                {
                    OBDAVIO_GameplayHandler.Instance.ranking.SetActive(false);
                }
            }
            else
            {
                // With several active players, type 0 uses the in-game prefab, while types 1 to 3
                // use the same defeat prefabs as the defeated cards.
                switch (players[i].type)
                {
                    default:
                        player = Instantiate(Resources.Load("Player_inGame"), playerLocations.transform.GetChild(i).transform.position, playerLocations.transform.GetChild(i).transform.rotation) as GameObject;
                        break;
                    case 1:
                        player = Instantiate(Resources.Load("Player_Feul"), playerLocations.transform.GetChild(i).transform.position, playerLocations.transform.GetChild(i).transform.rotation) as GameObject;
                        break;
                    case 2:
                        player = Instantiate(Resources.Load("Player_wrecked"), playerLocations.transform.GetChild(i).transform.position, playerLocations.transform.GetChild(i).transform.rotation) as GameObject;
                        break;
                    case 3:
                        player = Instantiate(Resources.Load("Player_blast"), playerLocations.transform.GetChild(i).transform.position, playerLocations.transform.GetChild(i).transform.rotation) as GameObject;
                        break;
                }
            }
            player.transform.SetParent(playerObjects.transform);
            // Outside bot mode the name is looked up by player ID through ArrangePlayers. In bot
            // mode the card is named from carName or botName, matching which side activePlayer
            // returned.
            if (!ServerHandler.instance.botMode)
            {
                player.transform.GetChild(0).transform.GetChild(5).GetComponent<Text>().text = ArrangePlayers.instance.getPlayerName(players[i].playerId + "");
            }
            else
            {
                if (ServerHandler.instance.botLost)
                {
                    player.transform.GetChild(0).transform.GetChild(5).GetComponent<Text>().text = ServerHandler.instance.carName;
                }
                else
                {
                    player.transform.GetChild(0).transform.GetChild(5).GetComponent<Text>().text = ServerHandler.instance.botName;
                }
            }
            // Active cards are ranked by list position, so the first player in
            // ServerHandler.players is shown as 1st.
            setRank(player, i + 1);
            player.transform.GetChild(0).transform.GetChild(6).GetComponent<Text>().text = players[i].distance.ToString();
            player.transform.GetChild(0).transform.GetChild(3).GetComponent<RawImage>().texture = AvatarClass.Base64ToTexture2D(players[i].avatar);
            player.transform.localScale = new Vector3(1, 1, 1);

            // Only the local player's card is colorized.
            if (players[i].playerId == PhotonNetwork.player.ID)
            {
                colorizePlayer(player);
            }
        }
    }

    /// <summary>
    /// Only ranks 1 to 4 have a label; any other rank leaves the prefab's existing rank text
    /// unchanged.
    /// </summary>
    void setRank(GameObject player, int rank)
    {
        switch (rank)
        {
            case 1:
                player.transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = "1st";
                break;
            case 2:
                player.transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = "2nd";
                break;
            case 3:
                player.transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = "3rd";
                break;
            case 4:
                player.transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = "4th";
                break;
        }

    }


    /// <summary>
    /// Every call adds this round's distance and score to the running totals again, so Init must
    /// run only once per result. The most-distance and total-distance values it stores are what
    /// SaveUserData writes to the profile.
    /// </summary>
    void Init()
    {

        if (scoreInt > UserDataInit.instance.onlineHighScore)
            UserDataInit.instance.onlineHighScore = scoreInt;

        if (GUIController.instance.distanceDBL > UserDataInit.instance.mostDistOnline)
            UserDataInit.instance.mostDistOnline = GUIController.instance.distanceDBL;
        _mostDistance = UserDataInit.instance.mostDistOnline;
        mostDistanceKm.text = ((int)_mostDistance).ToString();
        // Splits kilometres into whole and metre parts. For example, 3.4567 shows "3" and (0.4567
        // * 1000) truncated to 456; floating-point error can shift the last digit down by one.
        mostDistanceM.text = ((int)((_mostDistance - (int)_mostDistance) * 1000)).ToString();

        _totalDistance = UserDataInit.instance.totalDistOnline + GUIController.instance.distanceDBL;
        UserDataInit.instance.totalDistOnline = _totalDistance;

        totalDistanceKm.text = ((int)_totalDistance).ToString();
        totalDistanceM.text = ((int)((_totalDistance - (int)_totalDistance) * 1000)).ToString();

        playerName1.text = UserDataInit.playerNickName;
        playerName2.text = UserDataInit.playerNickName;
        onlineHighScore.text = UserDataInit.instance.onlineHighScore.ToString();

        // This in-memory total is separate from the profile's OnlineTotalScore, which SaveUserData
        // increases by the same scoreInt on its own.
        UserDataInit.instance.onlineTotalScore += scoreInt;
        _onlineTotalScore = UserDataInit.instance.onlineTotalScore;
        onlineTotalScore.text = _onlineTotalScore.ToString();

        profileImageString = UserDataInit.instance.avatarString;
        profileImage.GetComponent<RawImage>().texture = AvatarClass.Base64ToTexture2D(profileImageString);

        runningTries.text = UserDataInit.instance.onlineRunningTries.ToString();
        speedRecord.text = ((int)OBDAVIO_PlayerHandler.Instance.speedRecord).ToString();
        playerLevel.text = UserDataInit.instance.playerLevel.ToString();
        playerLevelFill.value = UserDataInit.instance.playerLevel;

        distanceKm.text = GUIController.instance.integerDistanceKilometer.ToString();
        distancM.text = GUIController.instance.floatDistanceKilometer.ToString();
        oranium.text = OBDAVIO_PlayerHandler.Instance.totalCoins.ToString();
        // Calls ScoreCalc again rather than formatting scoreInt, so the text and scoreInt both
        // reflect the current distance and coins.
        score.text = ScoreCalc();

    }

    string getGameoverState(int mode)
    {
        return null;
    }

    private string ScoreCalc()
    {

        // Score is distance times 100 plus coins times 10, each truncated separately. For example,
        // a distance of 2.345 and 7 coins give 234 + 70 = 304.
        scoreInt = (int)(GUIController.instance.distanceDBL * 100) + (int)(OBDAVIO_PlayerHandler.Instance.totalCoins * 10);
        return scoreInt.ToString();
    }

    /// <summary>
    /// Scores under 5000 give level 1. Above that, the level is (75 + sqrt(score - 4375)) / 50,
    /// truncated: 5000 gives (75 + 25) / 50 = 2, and 10000 gives (75 + 75) / 50 = 3. The threshold
    /// keeps the square root argument positive.
    /// </summary>
    private int getLevel(int score)
    {
        int level = 0;
        if (score < 5000)
        {
            level = 1;
        }
        else
        {
            level = (int)((75 + Mathf.Sqrt(score-4375)) / 50);
        }
        return level;
    }

    /// <summary>
    // Save user data
    /// </summary>
    public void SaveUserData()
    {
        // The posted score is the profile's running total after this round's scoreInt has been
        // added. The player level is derived from that same total, and UpdateAndSaveOffline is
        // called only after every profile field has been assigned.
        Profile.Instance.Offline.SpeedRecord.LocalValue = (int)OBDAVIO_PlayerHandler.Instance.speedRecord;
        Profile.Instance.Offline.OnlineTotalScore.LocalValue += scoreInt;
        Profile.Instance.Offline.OnlineRunTries.LocalValue = UserDataInit.instance.onlineRunningTries;

        _onlineTotalScore = Profile.Instance.Offline.OnlineTotalScore.LocalValue;
        Singleton<VelroraKit>.Instance.PostScore(new Score("scor", _onlineTotalScore.ToString()), PostScoreCallback, true, true);

        Profile.Instance.Offline.OnlineScore.LocalValue = UserDataInit.instance.onlineHighScore;
        Profile.Instance.Offline.MostDistOnline.LocalValue = (float)_mostDistance;
        Profile.Instance.Offline.TotalDistOnline.LocalValue = (float)_totalDistance;
        Profile.Instance.Offline.PlayerLevel.LocalValue = getLevel(Profile.Instance.Offline.OnlineTotalScore.LocalValue);

        StateHandler();

        Profile.Instance.UpdateAndSaveOffline();
    }

    private void StateHandler() {
    }

    private void PostScoreCallback(bool status, PostScroreModel response, string error_message, int code) {
    }

    /// <summary>
    /// Plain container of public fields with no behavior; nothing in it validates or limits the
    /// values assigned to it.
    /// </summary>
    public class PlayerData
    {
        public int rank;
        public string pic;
        public string nickName;
        public int distance;
        public int gameOverMode;
        public int requestState;
        public int score;
        public int oraniumStone;
        public int level;
    }
}
