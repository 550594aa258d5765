/*
 * Runs the client side of an online race on Photon PUN. Start connects and registers OnEvent, and
 * a room is joined at random or created when that fails. OnJoinedRoom then asks for a start slot,
 * which spawnChar uses to place the local car and publish its profile. Later traffic arrives as
 * custom events whose byte codes are the action enum values; OnEvent decodes JSON or raw numbers
 * per code and updates the shared players list, the playersArray map of cars keyed by player ID,
 * the room countdown and the result screen. createGame stops the waiting coroutines and hands off
 * to the gameplay handler, while startByBot switches to a race against an AI car.
 */
using Assets.Scripts.multiplayer;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Photon;
using Random = UnityEngine.Random;

public class ServerHandler : Photon.PunBehaviour
{
    public bool resultShow;
    public bool multiplayer = true;
    /// <summary>
    /// Prefabs indexed by obstacleData.obstacleType; spawnObstacle drops any type outside
    /// 0..Length-1.
    /// </summary>
    public GameObject[] spawnPrefab = new GameObject[6];

    private bool selfHost = true;

    public GameObject carShadow;



    internal float startTime;

    /// <summary>
    /// Replaced wholesale, not merged, by the resetPlayersClass and ExitedPlayer events; its order
    /// sets car colours in setCArColors.
    /// </summary>
    public List<Assets.Scripts.multiplayer.player> players = new List<Assets.Scripts.multiplayer.player>(); //the list of players
    /// <summary>
    /// Player ID string to that player's car, rebuilt from tagged scene objects by
    /// creatingPlayersObject and creatingPlayersObject2.
    /// </summary>
    public Dictionary<string, GameObject> playersArray = new Dictionary<string, GameObject>();

    /// <summary>
    /// Keeps the first name seen for each ID, so an exited player's name can still be shown after
    /// they leave players.
    /// </summary>
    public Dictionary<string, string> playerNames = new Dictionary<string, string>();
    public List<exitedPlayerClass> exitedPlayer = new List<exitedPlayerClass>();

    public GameObject Botcar;
    internal bool botMode;
    internal bool fromBot;



    internal bool botLost;

    internal int kindLoose;
    



    class Player
    {
        private Sprite avatar;
        private string name;
        private Vector3 position;

    }

    public bool ready = false;

    public GameObject botRoad;
    public GameObject bot;
    private GameObject spawn;
    private GameObject cam;

    /// <summary>
    /// Set in Awake; the last ServerHandler to wake wins.
    /// </summary>
    public static ServerHandler instance;

    internal bool spawned = false;

    public bool reset;
    /// <summary>
    /// Kept in step with each other: after an ExitedPlayer event IDs[i] is the player whose
    /// distance is distances[i].
    /// </summary>
    public int[] objectRandomDistance;


    private float lastobject;
    private int obstacleNumber = 0;


    public GameObject collidObject;

    public GameObject Ping;


    public float constDistance = 264;



    public List<String> IDs = new List<String>();
    public List<int> distances = new List<int>();
    /// <summary>
    /// Slot numbers of joined players, appended from the last entry of each player list and
    /// replaced by the server's copy when someone exits.
    /// </summary>
    private List<int> deployedPlayers = new List<int>();

    public int timerQuantity;
    /// <summary>
    /// Countdown length in seconds; roomTimer wraps back to it after reaching zero.
    /// </summary>
    private int timerDefult = 17;

    public bool gameStarted = false;
    /// <summary>
    /// Always holds the most recently created roomTimer instance so StopCoroutine can stop the live
    /// link of the chain.
    /// </summary>
    IEnumerator TimerCourotine;

    public matchData gameData;
    public GameObject Online_Panel;
    public Assets.Scripts.multiplayer.
        player myMockData;

    public string carName;

    private bool playerDataSet;
    public GameObject line;

    /// <summary>
    /// Pool of free radar slot indices 0..19; savedPosRadar is a stack of slots in use, in the
    /// order their dots were created.
    /// </summary>
    private List<int> radar = new List<int>();

    private bool firstEnteredLobby = false;
    private int lastPlayerInLobby;
    private List<int> savedPosRadar = new List<int>();

    //for delayed bot
    internal string botName = "BOT";

    public GameObject botShadow;
    public bool botShowed;

    private Assets.Scripts.multiplayer.
        player pl;
    /// <summary>
    /// Values are the byte event codes sent and matched against incoming events, so they must agree
    /// with the other side; codes run 1..20, then 23..30, leaving 21 and 22 unassigned.
    /// </summary>
    public enum action
    {
        createObstacle = 1,
        passObstacle,
        deleteCollider,
        sayDeletCollider,
        deleteObject,
        carDamaged,
        syncDamage,
        addPlayerPropertis,
        sortPlayers,
        resetPlayersClass,
        ExitedPlayer,
        playerWrecked,
        createGame,
        sendRoomTimer,
        getRoomTimer,
        createOrWait, joinCommand,
        obestacles,
        gameOver,
        lastPlayerChanged,
        changeWavedPlayer = 23,
        createPoint,
        refreshResult,
        getIDSDIS,
        rank,
        positionStart,
        speed,
        startByBot
    }

    /// <summary>
    /// Requests to the room server: HANDLE_RANKING asks it to rank the player; it answers with rank.
    /// </summary>
    public static class CUSTOM_EVENT
    {
        public const byte HANDLE_RANKING = (byte)action.rank;
    }

    /// <summary>
    /// Runs before Start, so the mode flag, match data and singleton are ready before Start decides
    /// between online and offline setup. The first timer coroutine is only created here;
    /// positionStart starts it.
    /// </summary>
    private void Awake()
    {
        Time.timeScale = 1;
        multiplayer = MainMenuController.isOnline;

        gameData = new matchData();
        instance = this;
        timerQuantity = timerDefult;
        TimerCourotine = roomTimer(1);
    }

    /// <summary>
    /// Ticks once per waitTime, then starts a fresh copy of itself and stores it in TimerCourotine.
    /// From 17 the first tick gives 16; when a tick finds 0 it resets to 17 and decrements, so
    /// after that the value runs 16 down to 0.
    /// </summary>
    public IEnumerator roomTimer(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (timerQuantity == 0)
        {
            timerQuantity = timerDefult;

        }
        timerQuantity--;

        TimerCourotine = roomTimer(1);
        StartCoroutine(TimerCourotine);
    }

    /// <summary>
    /// All outgoing custom events pass through here; eventCode should be an action value cast to
    /// byte.
    /// </summary>
    public void raiseToServer(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options = null)
    {
        PhotonNetwork.RaiseEvent(eventCode, eventContent, sendReliable, options);
    }

    /// <summary>
    /// Dispatcher registered as PhotonNetwork.OnEventCall in Start. The content type depends on the
    /// code: JSON text for lists and records, a boxed int for getIDSDIS and positionStart, an int
    /// array for rank; a mismatched type makes the cast or parse throw.
    /// </summary>
    private void OnEvent(byte eventCode, object content, int senderId)
    {
        switch (eventCode)
        {
            case (byte)action.createObstacle:
                spawnObstacle(content.ToString());
                break;

            // Obstacles and colliders are found by the names spawnObstacle gave them, so these
            // codes carry names such as "obstacle3" or "collider 3".
            case (byte)action.sayDeletCollider:
                Destroy(GameObject.Find(content.ToString()));
                break;
            case (byte)action.deleteObject:
                Destroy(GameObject.Find(content.ToString()));
                break;
            case (byte)action.syncDamage:
                Destroy(GameObject.Find(content.ToString()));
                break;
            case (byte)action.resetPlayersClass:

                List<Assets.Scripts.multiplayer.player> receivedPlayers = JsonConvert.DeserializeObject<List<Assets.Scripts.multiplayer.player>>(content.ToString());
                players.Clear();
                players = receivedPlayers;

                // Records the slot of the newest player, assuming the server lists the latest
                // joiner last; an empty list makes this index throw.
                deployedPlayers.Add(players[players.Count - 1].position);
                foreach (Assets.Scripts.multiplayer.player p in players)
                {
                    if (!playerNames.ContainsKey(p.id))
                        playerNames.Add(p.id, p.name);
                }

                // Start the ready animation only while more than 12 seconds are left, so a late
                // list update does not restart it near the end of the countdown.
                if (!gameStarted && players.Count > 1 && timerQuantity > 12)
                    StartCoroutine(OnlinePanelManager.instance.ReadyState());

                if (Online_Panel.activeInHierarchy && !gameStarted)
                    OnlineMenu.instance.OnlinePlayers();                
                
                // Colours need the rebuilt map, so creatingPlayersObject must run before
                // setCArColors.
                creatingPlayersObject();
                setCArColors();
                break;
            case (byte)action.ExitedPlayer:
                exitAndDistances exitDatas = JsonConvert.DeserializeObject<exitAndDistances>(content.ToString());

                GameObject exitedCar;
                // TryGetValue plus a null check copes with a car that has no map entry or has
                // already been destroyed.
                if (exitDatas.blowUP && playersArray.TryGetValue(exitDatas.playerData.id, out exitedCar) && exitedCar != null)
                    exitedCar.GetComponent<OBDAVIO_PlayerHandler>().ExplosionCarOnly();

                players.Clear();
                players = exitDatas.playerData.players;
                // Rebuilds the map without the leaver's car so later distance lookups skip it.
                creatingPlayersObject2(exitDatas.playerData.id);

                exitedPlayerClass exitedClass = new exitedPlayerClass();
                exitedClass.id = exitDatas.playerData.id;
                string exitedName;
                // Prefer the name stored when the player joined; fall back to the one sent with
                // the exit.
                exitedClass.name = playerNames.TryGetValue(exitDatas.playerData.id, out exitedName) ? exitedName : exitDatas.playerData.name;
                exitedPlayer.Add(exitedClass);

                matchData.player player = new matchData.player();
                // Player IDs travel as decimal strings; int.Parse throws if the ID is not numeric.
                player.id = int.Parse(exitDatas.playerData.id);
                player.type = exitDatas.playerData.type;
                player.distance = exitDatas.playerData.distance;
                player.avatar = exitDatas.playerData.avatar;
                player.name = exitDatas.playerData.name;
                gameData.defeatedPlayer.Add(player);
                gameData.defeatedId.Add(int.Parse(exitDatas.playerData.id));

                deployedPlayers = exitDatas.deployedPlayer;
                IDs.Clear();
                distances.Clear();
                IDs = exitDatas.IDs;
                distances = exitDatas.distances;


                if (gameStarted)
                {
                    // The local player is out once their ID is no longer in the updated list; if
                    // results are already shown they are refreshed instead of reopened.
                    if (isDefeated())
                    {
                        if (Result_Canvas.activeInHierarchy)
                            ResultPageManager.instance.ResetResult();
                        else
                        {
                            OBDAVIO_GameplayHandler.Instance.DisableGuages();
                            Result_Canvas.SetActive(true);
                            resultShow = true;
                        }
                    }
                    else if (players.Count == 1)
                    {
                            OBDAVIO_GameplayHandler.Instance.DisableGuages();
                            Result_Canvas.SetActive(true);
                            resultShow = true;

                    }
                }

                if (Online_Panel.activeInHierarchy && !gameStarted)
                    OnlineMenu.instance.OnlinePlayers();
                break;

            case (byte)action.sendRoomTimer:
                // The room's countdown overrides the local one; ReadyState fires only on exactly
                // 12, so a tick that skips 12 never triggers it.
                timerQuantity = int.Parse(content.ToString());
                if (timerQuantity == 12)
                    StartCoroutine(OnlinePanelManager.instance.ReadyState());

                // botShowed makes this refresh happen once per match, on the first timer value of
                // 10 or less.
                if (timerQuantity <= 10 && !botShowed)
                {
                    OnlineMenu.instance.OnlinePlayers();
                    botShowed = true;
                }
                break;
            case (byte)action.createGame:
                // stopTimer ends every coroutine on this component, so LevelController has to be
                // started after it, as it is below.
                stopTimer();
                startTime = Time.time;
                gameStarted = true;
                createShadows();
                OnlinePanelSoundManager.instance.matchMakingMusic.Stop();
                OnlinePanelSoundManager.instance.nuclearAlarm.Stop();
                OBDAVIO_GameplayHandler.Instance.stateNormal.Play();

                // The local car is found by the carName that setUserData gave it when it spawned.
                mycar = GameObject.Find(carName);

                // Intervals reads the final player list, so it runs here, once the game has
                // started.
                Intervals();

                ArrangePlayers.instance.startArranging();

                if (Online_Panel.activeInHierarchy)
                {
                    OnlinePanelManager.instance.stop();
                    Online_Panel.SetActive(false);
                }
                StartCoroutine(OBDAVIO_GameplayHandler.Instance.LevelController());


                break;
            case (byte)action.joinCommand:

                switch (content.ToString())
                {
                    case "wait":
                        break;

                    case "start":
                        // Only the countdown coroutine is stopped; "wait" and any other text leave
                        // it running.
                        StopCoroutine(TimerCourotine);
                        break;
                }

                break;
            case (byte)action.obestacles:


                obstacle chunkWave = JsonConvert.DeserializeObject<obstacle>(content.ToString());

                DamagedCarSpawner.instance.LowLevelChunksSpawnMultiplayer(chunkWave.time, chunkWave.rang, chunkWave.prefabIndex);


                break;
            case (byte)action.changeWavedPlayer:
                // Waves are only given to the local player when they are named and someone else is
                // still in the room.
                if (players.Count > 1 && int.Parse(content.ToString()) == PhotonNetwork.player.ID)
                {
                    OBDAVIO_GameplayHandler.Instance.activeWave();

                }

                break;
            case (byte)action.getIDSDIS:
                // Answers a distance request: every player except the sender is reported, with
                // distances[i] belonging to iDs[i], and the reply goes back under the same code.
                // Each listed ID must have a car in playersArray or the lookup throws.
                int senderIDSDIS = (int)content;

                gameoverAndDis gameOverAndDistances = new gameoverAndDis();
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].id != senderIDSDIS.ToString())
                    {
                        gameOverAndDistances.distances.Add((int)OBDAVIO_GameplayHandler.Instance.DistanceCounter(instance.playersArray[players[i].id]));
                        gameOverAndDistances.iDs.Add(players[i].id);
                    }
                }

                raiseToServer((byte)action.getIDSDIS, JsonConvert.SerializeObject(gameOverAndDistances), true, null);
                break;

            case (byte)action.rank:
                // values[0] is a zero-based place, so it is shifted by one: [0, 450] shows place 1
                // with 450.
                int[] values = (int[])content;
                if (values != null && values.Length >= 2)
                    Rank.instance.setRanking(values[0] + 1, values[1]);
                break;

            case (byte)action.positionStart:
                // Asks for the room's current timer and starts the local countdown before
                // spawning, so the local count runs until a sendRoomTimer event corrects it.
                raiseToServer((byte)action.getRoomTimer, null, true, null);
                StartCoroutine(TimerCourotine);
                spawnChar((int)content);
                break;

            // Only the leading client answers, so one speed value is sent per request; in bot mode
            // the ID "0" marks the bot as leader and its speed is sent instead.
            case (byte)action.speed:
                if (!botMode)
                {
                    ArrangePlayers.instance.sortPlayers();
                    if(PhotonNetwork.player.ID.ToString() == ArrangePlayers.instance.sortedPosID[0])
                        raiseToServer((byte)action.speed, GameObject.Find(carName).GetComponent<OBDAVIO_PlayerHandler>().speed, true, null);
                }
                else
                {
                    ArrangePlayers.instance.sortPlayersByBot();
                    if (ArrangePlayers.instance.sortedPosID[0] == "0")
                        raiseToServer((byte)action.speed, GameObject.Find("Bot_Car(Clone)").GetComponent<SAICSmartAICar>().speed, true, null);
                    else               //the best is not the bot
                        raiseToServer((byte)action.speed, GameObject.Find(carName).GetComponent<OBDAVIO_PlayerHandler>().speed, true, null);

                }
                break;

            case (byte)action.startByBot:
                // Switches to a race against the AI car: the bot is built first, then the
                // multiplayer road object is destroyed.
                mycar = GameObject.Find(carName);
                botMode = true;
                createBot();
                Destroy(GameObject.Find("All Roads").gameObject);
                break;

        }
    }

    private void createShadows()
    {
    }

      public GameObject Result_Canvas;
    public GameObject mycar;

    /// <summary>
    /// The bot prefab gets the result canvas before it is instantiated, so the clone carries that
    /// reference. The shared highway, traffic and lane objects are then hidden and the local car
    /// gets its RemoveComponents call; GameObject.Find only finds active objects, so a second call
    /// would throw on the hidden ones.
    /// </summary>
    private void createBot()
    {
        botRoad.SetActive(true);

        Botcar.GetComponentInChildren<SAICSmartAICar>().result = Result_Canvas;
        bot = Instantiate(Botcar, new Vector3(1.94f, 0.63f, 21.06f), Quaternion.Euler(0, 0, 0));

        GameObject.Find("Highway RoadGroup").SetActive(false);
        GameObject.Find("Traffic Pooling").SetActive(false);
        GameObject.Find("Traffic Lanes").SetActive(false);
        GameObject.Find("Pool Lanes").SetActive(false);
        GameObject.Find(carName).GetComponent<RemoveComponents>().RemoveIt();

        botShadow.SetActive(true);
    }

    /// <summary>
    /// Colour indices are 1-based in list order: the first player gets material 1, the fourth gets
    /// 4. Each player ID must be a key in playersArray.
    /// </summary>
    private void setCArColors()
    {
        for (int i = 1; i <= players.Count; i++)
        {
            playersArray[players[i-1].id].GetComponent<Change_Mat_Car>().Changematerial(i);
        }
    }

    /// <summary>
    /// Also true when players is empty, since nothing clears the flag.
    /// </summary>
    private bool isDefeated()
    {
        bool defeated = true;
        foreach (Assets.Scripts.multiplayer.player player in players)
        {
            if (PhotonNetwork.player.ID.ToString() == player.id)
                defeated = false;
        }
        return defeated;

    }

    /// <summary>
    /// Compares as strings, so an ID of 5 matches the entry "5".
    /// </summary>
    private bool imInGame(int iD)
    {
        bool imInGame = false;
        foreach (Assets.Scripts.multiplayer.player player in players)
        {
            if (player.id == iD.ToString())
                imInGame = true;
        }
        return imInGame;
    }

    public void stopTimer()
    {
        OnlinePanelManager.instance.status = OnlinePanelManager.MonitorStatus.normal;
        StartCoroutine(OnlinePanelManager.instance.NormalState());
        // Stops every coroutine this component started, including the roomTimer chain and the
        // fixPlayers loop.
        StopAllCoroutines();
    }


    Dictionary<string, int> intervalDic = new Dictionary<string, int>();
    public List<string> intervalPlayer = new List<string>();


    /// <summary>
    /// Fills intervalDic from the current players and keeps the sorted ID order. intervalDic is
    /// never cleared, so a second run with the same IDs would throw in Dictionary.Add.
    /// </summary>
    private void Intervals()
    {
        foreach (Assets.Scripts.multiplayer.player item in players)
        {
            intervalDic.Add(item.id, item.interval);
        }

        intervalPlayer.Clear();
        intervalPlayer = ArrangePlayers.instance.sortDictionary(intervalDic);
    }

    void OnDisconnectedFromMasterServer(NetworkDisconnection info)
    {
        ready = false;
    }

    void creatingPlayersObject()
    {
        playersArray.Clear();
        GameObject[] tempCars = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject item in tempCars)
        {
            if (item.gameObject.name == "Rebel_Org_multiplayer(Clone)" || item.gameObject.name == instance.carName)
            {
                // PUN numbers views as owner ID times 1000 plus a count, so view 2001 belongs to
                // player 2 and is stored under "2". Two matching cars with one owner would make
                // Add throw.
                playersArray.Add(((item.gameObject.GetComponent<PhotonView>().viewID / 1000)) + string.Empty, item);

            }
        }
    }

    void creatingPlayersObject2(string id)
    {
        playersArray.Clear();
        GameObject[] tempCars = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject item in tempCars)
        {
            if (item.gameObject.name == "Rebel_Org_multiplayer(Clone)" || item.gameObject.name == instance.carName)
            {
                // Same scan as creatingPlayersObject, but skips the car owned by the player ID
                // passed in.
                if ((item.gameObject.GetComponent<PhotonView>().viewID / 1000).ToString() != id)
                    playersArray.Add(((item.gameObject.GetComponent<PhotonView>().viewID / 1000)) + string.Empty, item);

            }
        }
    }

    void showPing()
    {
    }

    void OnConnectedToServer()
    {
    }

    /// <summary>
    /// Online mode registers the event handler before connecting, so no custom event arrives
    /// unhandled; offline mode only sets up the local view.
    /// </summary>
    private void Start()
    {
        if (multiplayer)
        {
            fillingRadarArray();

            PhotonNetwork.OnEventCall = this.OnEvent;
            // The user ID is built from the current local time text before connecting.
            PhotonNetwork.AuthValues = new AuthenticationValues(System.DateTime.Now.ToString()); ;
            // ConnectUsingSettings uses "v1.0" as the game version, and PUN matches only clients
            // with the same version string.
            if (!PhotonNetwork.connected)
                PhotonNetwork.ConnectUsingSettings("v1.0");
            spawn = GameObject.Find("Spawn Point");

            OnlinePanelManager.instance.status = OnlinePanelManager.MonitorStatus.normal;

            StartCoroutine(OnlinePanelManager.instance.NormalState());
        }
        else
        {
            carShadow.SetActive(true);
            line.SetActive(false);
            Online_Panel.SetActive(false);
        }

    }
    void fillingRadarArray()
    {
        // Adds slots 0..19, one per child expected under "PositionsRadar".
        for (int i = 0; i <= 19; i++)
        {
            radar.Add(i);
        }
    }
    public void leaveRoom()
    {
        PhotonNetwork.LeaveRoom(true);
    }
    public void joinRoom()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public override void OnJoinedLobby()
    {
        // Polls the lobby count once per second from the moment the lobby is joined.
        InvokeRepeating("showPlayerInLooby", 0, 1);
    }
    /// <summary>
    /// On the first tick while the online panel is shown, one dot is drawn per other player; later
    /// ticks add or remove a single dot when the count changes, even if it moved by more than one.
    /// Once the panel is hidden, the polling stops.
    /// </summary>
    private void showPlayerInLooby()
    {
        int playerInLooby = PhotonNetwork.countOfPlayersOnMaster;
        if (Online_Panel.activeInHierarchy)
        {
            if (!firstEnteredLobby)
            {
                showOldPlayersInLobby();
                firstEnteredLobby = true;
            }
            else
            {
                if (lastPlayerInLobby != playerInLooby)
                {
                    if (playerInLooby > lastPlayerInLobby)
                        showPointOnRadar();
                    else
                        removeAPointOnRadar();

                    lastPlayerInLobby = playerInLooby;
                }
            }
        }
        else
        {
            CancelInvoke("showPlayerInLooby");
        }



    }
    /// <summary>
    /// Undoes the newest showPointOnRadar: its slot goes back to the pool and the last child of
    /// "pointsRadar" is destroyed, which relies on dots being children in creation order.
    /// </summary>
    private void removeAPointOnRadar()
    {
        if (savedPosRadar.Count == 0)
            return;
        radar.Add(savedPosRadar[savedPosRadar.Count - 1]);
        savedPosRadar.RemoveAt(savedPosRadar.Count - 1);
        Destroy(GameObject.Find("pointsRadar").transform.GetChild(GameObject.Find("pointsRadar").transform.childCount - 1).gameObject);
    }

    private void showOldPlayersInLobby()
    {
        if (PhotonNetwork.countOfPlayersOnMaster > 1)          //the player in lobby is not null
        {
            // countOfPlayersOnMaster includes the local player, so with 3 on master two dots are
            // drawn.
            for (int i = 1; i <= PhotonNetwork.countOfPlayersOnMaster - 1; i++)
            {
                showPointOnRadar();
            }
        }
        lastPlayerInLobby = PhotonNetwork.countOfPlayersOnMaster;
    }



    private void showPointOnRadar()
    {
        int randomRadarPos = createRandomPos();
        GameObject radarPoint = Instantiate(Resources.Load("radar_point"), GameObject.Find("PositionsRadar").transform.GetChild(randomRadarPos).transform.position, Quaternion.identity) as GameObject;
        radarPoint.transform.SetParent(GameObject.Find("pointsRadar").transform);
    }

    /// <summary>
    /// Takes a random free slot and moves it to savedPosRadar. With an empty pool,
    /// fillingRadarArray adds all 20 slots again, so a slot can then be in use twice.
    /// </summary>
    private int createRandomPos()
    {
        if (radar.Count == 0)
            fillingRadarArray();

        Random.seed = System.DateTime.Now.Millisecond;
        int position = Random.Range(0, radar.Count);
        int radarPos = radar[position];
        radar.RemoveAt(position);
        savedPosRadar.Add(radarPos);

        return radarPos;

    }


    void OnPhotonRandomJoinFailed()
    {
        createdRoom();
    }


    /// <summary>
    /// Called when a random join fails; the room is public, holds up to four players, keeps a
    /// leaving player for 1000 ms and loads the "EndlessMode" server plugin. A null name lets the
    /// server choose one.
    /// </summary>
    public void createdRoom()
    {
        RoomOptions roomOption = new RoomOptions()
        {
            IsVisible = true,
            MaxPlayers = 4,
            PlayerTtl = 1000,
            Plugins = new String[] { "EndlessMode" }
        };

        int nr = UnityEngine.Random.Range(0, 1000000);

        PhotonNetwork.CreateRoom(null, roomOption, null);
    }

    /// <summary>
    /// Pins the cars to their spawn points about every 15 ms until the game starts; stopTimer also
    /// ends it.
    /// </summary>
    IEnumerator fixPlayers()
    {
        yield return new WaitForSeconds(0.015F);
        if (!gameStarted)
        {
            SetPosition();
            StartCoroutine(fixPlayers());
        }
    }
    /// <summary>
    /// Expects playersArray keys "1".."Count", which holds only while player IDs run from 1 without
    /// gaps. Returns the 1-based index of the entry whose car has carName, the last match if
    /// several do, or 0 if none.
    /// </summary>
    int getMyPhotonId()
    {
        int thisId = 0;
        for (int i = 0; i < players.Count; i++)
        {
            if (playersArray[(i + 1).ToString()].name == ServerHandler.instance.carName)
            {
                thisId = i + 1;
            }
        }
        return thisId;
    }

    public int getPlayerId()
    {
        return PhotonNetwork.player.ID;
    }

    /// <summary>
    /// Slot n goes to spawn point n, except that with exactly two players the second car uses spawn
    /// point 3. Keys "1".."Count" must exist in playersArray.
    /// </summary>
    void SetPosition()
    {
        for (int i = 0; i < players.Count; i++)
        {
            switch (i + 1)
            {
                case 1:
                    playersArray["1"].transform.position =
                    OBDAVIO_GameplayHandler.Instance.spawnPoint1.position;
                    playersArray["1"].transform.rotation =
                    OBDAVIO_GameplayHandler.Instance.spawnPoint1.rotation;
                    break;
                case 2:
                    if (players.Count != 2)
                    {
                        playersArray["2"].transform.position =
                        OBDAVIO_GameplayHandler.Instance.spawnPoint2.position;
                        playersArray["2"].transform.rotation =
                        OBDAVIO_GameplayHandler.Instance.spawnPoint2.rotation;
                    }
                    else
                    {
                        playersArray["2"].transform.position =
OBDAVIO_GameplayHandler.Instance.spawnPoint3.position;
                        playersArray["2"].transform.rotation =
                        OBDAVIO_GameplayHandler.Instance.spawnPoint3.rotation;
                    }
                    break;
                case 3:
                    playersArray["3"].transform.position =
                    OBDAVIO_GameplayHandler.Instance.spawnPoint3.position;
                    playersArray["3"].transform.rotation =
                    OBDAVIO_GameplayHandler.Instance.spawnPoint3.rotation;
                    break;
                case 4:
                    playersArray["4"].transform.position =
                    OBDAVIO_GameplayHandler.Instance.spawnPoint4.position;
                    playersArray["4"].transform.rotation =
                    OBDAVIO_GameplayHandler.Instance.spawnPoint4.rotation;
                    break;
            }
        }
    }

    public override void OnLeftRoom()
    {
        base.OnLeftRoom();
    }

    public override void OnJoinedRoom()
    {
        // The local ID is sent so a start slot can come back as a positionStart event, whose int
        // content spawnChar uses.
        raiseToServer((byte)action.positionStart, PhotonNetwork.player.ID, true, null);
    }
    /// <summary>
    /// Publishes the local profile as Photon custom properties, with the Photon player ID and the
    /// assigned slot replacing the profile's own values.
    /// </summary>
    void sendPlayerPropertis(Assets.Scripts.multiplayer.player player, int position)
    {
        ExitGames.Client.Photon.Hashtable playerHash = new ExitGames.Client.Photon.Hashtable {
            {"name", player.name },
            {"avatarString", player.avatarString},
            {"ID", PhotonNetwork.player.ID },
            {"mostDistDbl", player.mostDistDbl },
            {"mostDistOnline", player.mostDistOnline},
            {"nickNameCounter", player.nickNameCounter},
            {"offlineHighScore", player.offlineHighScore },
            {"onlineScore", player.onlineScore},
            {"playerLevel", player.playerLevel },
            {"playerRank", player.playerRank },
            {"speedRecord", player.speedRecord },
            {"totalDistDbl", player.totalDistDbl },
            {"totalDistOnline", player.totalDistOnline },
            {"totalScore", player.totalScore },
            {"position", position },
    };
        SetPlayerProperties(playerHash);

    }




    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        base.OnPhotonPlayerConnected(newPlayer);
    }

    /// <summary>
    /// setUserData must come first: it sets carName and myMockData, which the spawn and
    /// sendPlayerPropertis use.
    /// </summary>
    void spawnChar(int pos)
    {
        setUserData();
        OBDAVIO_GameplayHandler.Instance.SpawnPlayer(PlayerPrefs.GetInt("SelectedVehicleIndex"), true, PhotonNetwork.player.ID, pos);
        sendPlayerPropertis(myMockData, pos);

        spawned = true;
        carShadow.SetActive(true);
        StartCoroutine(fixPlayers());
    }

    [PunRPC]
    void ReceivedString(string str)
    {
    }

    /// <summary>
    /// ready is true only between connecting to the master and a disconnect.
    /// </summary>
    public override void OnConnectedToMaster()
    {
        base.OnConnectedToMaster();
        ready = true;
    }

    public void SetPlayerProperties(ExitGames.Client.Photon.Hashtable data)
    {
        //sets the custom properties event
        PhotonNetwork.SetPlayerCustomProperties(data);

    }

    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        // Updates to the local player's own properties are ignored.
        if (PhotonNetwork.player.ID == ((PhotonPlayer)playerAndUpdatedProps[0]).ID)
        {
            return;
        }
        System.Collections.Hashtable prop = playerAndUpdatedProps[1] as System.Collections.Hashtable;
    }
    /// <summary>
    /// Drops malformed data, meaning a missing position, fewer than three coordinates or a type
    /// outside spawnPrefab. Each obstacle and its collider share a counter so later events can find
    /// them by name; names match across clients only while every client spawns obstacles in the
    /// same order.
    /// </summary>
    void spawnObstacle(string content)
    {
        Assets.Scripts.multiplayer.obstacleData dataOfObstacle = JsonConvert.DeserializeObject<obstacleData>(content);
        if (dataOfObstacle == null || dataOfObstacle.position == null || dataOfObstacle.position.Length < 3)
            return;
        if (dataOfObstacle.obstacleType < 0 || dataOfObstacle.obstacleType >= spawnPrefab.Length)
            return;
        Vector3 position = new Vector3(dataOfObstacle.position[0], dataOfObstacle.position[1], dataOfObstacle.position[2]);
        // rotation is a yaw in degrees about the Y axis; the collider always faces forward.
        var spawnObject = Instantiate(spawnPrefab[dataOfObstacle.obstacleType], position, Quaternion.Euler(0, dataOfObstacle.rotation, 0));
        var collider = Instantiate(collidObject, position, Quaternion.Euler(0, 0, 0));
        obstacleNumber++;
        spawnObject.name = "obstacle" + obstacleNumber;
        collider.name = "collider " + obstacleNumber;
    }


    /// <summary>
    /// Builds the local profile from the lobby name or the stored nickname and from the
    /// UserDataInit values, falling back to the avatar saved in PlayerPrefs. nickNameCounter,
    /// interval and position keep their default values.
    /// </summary>
    public void setUserData()
    {
        if (OnlinePanelManager.instance.tempName == null)
        {
            carName = System.Collections.Fa.faConvert(UserDataInit.playerNickName);
        }
        else
            carName = System.Collections.Fa.faConvert(OnlinePanelManager.instance.tempName);

        pl = new Assets.Scripts.multiplayer.player();
        if (UserDataInit.instance.avatarString != null)
        {
            pl.avatarString = UserDataInit.instance.avatarString;
        }
        else
        {
            pl.avatarString = PlayerPrefs.GetString("PlayerAvatar");
        }
        pl.name = carName;
        pl.id = PhotonNetwork.player.ID.ToString();
        // mostDistOnline fills both the double and float fields, and totalDistOnline does the same
        // below.
        pl.mostDistDbl = UserDataInit.instance.mostDistOnline;
        pl.mostDistOnline = (float)UserDataInit.instance.mostDistOnline;
        pl.offlineHighScore = UserDataInit.instance.offlineHighScore;
        pl.onlineScore = UserDataInit.instance.onlineHighScore;
        pl.playerLevel = UserDataInit.instance.playerLevel;
        pl.playerRank = UserDataInit.instance.playerRank;
        pl.speedRecord = UserDataInit.instance.speedRecord;
        pl.totalDistDbl = UserDataInit.instance.totalDistOnline;
        pl.totalDistOnline = (float)UserDataInit.instance.totalDistOnline;
        pl.totalScore = UserDataInit.instance.onlineTotalScore;
        myMockData = pl;

        OnlineMenu.instance.setMyData(myMockData);
    }

    void OnFailedToConnectToMasterServer(NetworkConnectionError error)
    {
        // Invoke looks up "reConnect" by name on this component and calls it one second later.
        Invoke("reConnect", 1);
    }








    /// <summary>
    /// Collects players knocked out during the match, appended by ExitedPlayer events in exit
    /// order.
    /// </summary>
    public class matchData
    {
        public List<player> defeatedPlayer = new List<player>();
        public List<int> defeatedId = new List<int>();

        public class player
        {
            public string name;
            public int id;
            public int type;
            public int distance;

            public string avatar;
        };
    };
}

namespace Assets.Scripts.multiplayer
{
    /// <summary>
    /// Obstacle record sent as JSON with createObstacle: position is x, y, z and needs at least
    /// three values.
    /// </summary>
    public class obstacleData
    {
        public float[] position;
        public float rotation;
        public int obstacleType;
    }
    /// <summary>
    /// JSON shape of one entry in the server's player list; id is the Photon player ID as a decimal
    /// string and the key used in playersArray and playerNames.
    /// </summary>
    public class player
    {
        public string avatarString;
        public string name;
        public string id;
        public int playerRank;
        public int playerLevel;
        public int onlineScore;
        public int totalScore;
        public int nickNameCounter;
        public int speedRecord;
        public float mostDistOnline;
        public float totalDistOnline;
        public double mostDistDbl;
        public double totalDistDbl;
        public int offlineHighScore;
        public int interval;
        public int position;
    }
}
