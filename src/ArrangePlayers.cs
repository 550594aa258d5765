/*
 * Lays out one avatar GameObject per racer along a horizontal track, from x -230 for the leader
 * toward +230 for the last car, scaled by each car's world z. FixedUpdate drives it once
 * startArranging sets Arrange. In multiplayer, a change in ServerHandler's player count destroys
 * every child and rebuilds the avatars; otherwise the existing ones are only repositioned. In bot
 * mode three avatars are built on the first pass and moved after that. Each pass first rebuilds
 * posDictionary and the parallel sorted lists, which the position maths and the Avatars lookups
 * index into, so sortPlayers must run before them. Exited players take fixed 46-unit slots
 * leftward from +230, pulling the last racer's slot and the scale span in by that much each.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ArrangePlayers : Photon.MonoBehaviour {
    /// <summary>
    /// Assigned in Start, so it is null until this component's Start has run.
    /// </summary>
    public static ArrangePlayers instance;

    /// <summary>
    /// Maps player ID to car z position; exited players are entered at -10, so they sort after any
    /// car ahead of that z.
    /// </summary>
    public Dictionary<string, float> posDictionary = new Dictionary<string, float>();

    /// <summary>
    /// Parallel to sortedPos: index 0 holds the car with the largest z, the leader.
    /// </summary>
    public List<string> sortedPosID = new List<string>();

    public List<float> sortedPos = new List<float>();

    public bool stopArranging;
    private float yPosition;

    public int lastPlayersIndex;

    /// <summary>
    /// Horizontal spacing between exited-player markers, also subtracted from the 460-unit span
    /// once per exited player.
    /// </summary>
    private int distanceExitedPlayers = 46;

    public float startPos;

    /// <summary>
    /// Player count at the last rebuild; because it starts at 0, the first multiplayer pass with
    /// any players rebuilds.
    /// </summary>
    private int lastCountPlayer;
    private int lastAvatar;

    public GameObject tales;

    public string fisrtPlayerId;
    public bool Arrange;

    /// <summary>
    /// Set once the bot-mode avatars exist, so createAvatars runs only on the first bot-mode pass.
    /// </summary>
    private bool created;

    public bool botIsSecond;

    private List<GameObject> playerAvatar = new List<GameObject>();
    /// <summary>
    /// Keys are player IDs plus "0" for the "playerEmpty" placeholder in multiplayer, or "1" local
    /// car, "2" bot, "3" placeholder in bot mode; Add throws on a repeated key, so rebuilds clear
    /// it first.
    /// </summary>
    private Dictionary<string, GameObject> Avatars = new Dictionary<string, GameObject>();


    private void Start() {
        instance = this;
    }

    public void startArranging() {
        Arrange = true;
    }

    private void FixedUpdate() {
        if (Arrange && !stopArranging) {
            arranging();
        }
    }

    private void arranging() {
        if (!stopArranging) {
            if (!ServerHandler.instance.botMode) {
                // A changed count leaves the avatar set stale, so deletAllChild destroys the old
                // objects and reCreatePlayer rebuilds and re-keys Avatars.
                if (ServerHandler.instance.players.Count != lastCountPlayer) {
                    lastCountPlayer = ServerHandler.instance.players.Count;
                    deletAllChild();
                    reCreatePlayer();
                } else {
                    movePlayers();
                }
            } else if (!created) {
                created = true;
                createAvatars();
            } else {
                movePlayers_BOT();
            }
        }
    }


    private void movePlayers_BOT() {
        sortPlayers();

        // The leading car's avatar goes to -230, the trailing car's to its scaled slot and the
        // placeholder to +230.
        changePositions(-230f, yPosition, avatar(true, false));
        changePositions(posPlayer_BOT(), yPosition, avatar(false, false));
        changePositions(230f, yPosition, avatar(null, true));
    }

    /// <summary>
    /// Returns the bot-mode avatar for the leading car (firstCar true), the trailing car (false) or
    /// the placeholder (empty true, firstCar ignored). A leader named like the local car gets "1",
    /// otherwise "2"; a trailing car named "Bot_Car(Clone)" gets "2". Throws KeyNotFoundException
    /// if createAvatars has not run.
    /// </summary>
    private GameObject avatar(bool? firstCar, bool empty) {
        GameObject generate_avatar = null;

        if (!empty) {
            if (firstCar == true) {
                if (RoadManager.instance.getFirstCar().name == ServerHandler.instance.carName) {
                    generate_avatar = Avatars["1"];
                } else {
                    generate_avatar = Avatars["2"];
                }
            } else {
                if (RoadManager.instance.getsecondCar().name == "Bot_Car(Clone)") {
                    generate_avatar = Avatars["2"];
                } else {
                    generate_avatar = Avatars["1"];
                }
            }
        } else {
            generate_avatar = Avatars["3"];
        }

        return generate_avatar;
    }

    private void createAvatars() {

        // Kinds 1, 2 and 3 become the Avatars keys "1", "2" and "3" that avatar() looks up.
        creatingPlayer_BOT(-230f, yPosition,1);

        creatingPlayer_BOT(posPlayer_BOT(), yPosition,2);

        creatingPlayer_BOT(230f, yPosition,3);
    }

    private void movePlayers() {

        // A count of 1 or above 4 moves nothing here; the rightmost slot is +230 minus 46 per
        // exited player.
        switch (ServerHandler.instance.players.Count) {
            case 2:
                sortPlayers();
                changePositions(-230f, yPosition, Avatars[sortedPosID[0]]);
                changePositions(posPlayer(2, true), yPosition, Avatars[sortedPosID[1]]);
                // With two racers the "0" placeholder fills the right end.
                changePositions(230f - ServerHandler.instance.exitedPlayer.Count * distanceExitedPlayers, yPosition, Avatars["0"]);
                break;

            case 3:
                sortPlayers();
                changePositions(-230f, yPosition, Avatars[sortedPosID[0]]);
                changePositions(posPlayer(2, false), yPosition, Avatars[sortedPosID[1]]);
                changePositions(230f - ServerHandler.instance.exitedPlayer.Count * distanceExitedPlayers, yPosition, Avatars[sortedPosID[2]]);
                break;

            case 4:
                sortPlayers();
                changePositions(-230f, yPosition, Avatars[sortedPosID[0]]);
                changePositions(posPlayer(2, false), yPosition, Avatars[sortedPosID[1]]);
                changePositions(posPlayer(3, false), yPosition, Avatars[sortedPosID[2]]);
                changePositions(230f - ServerHandler.instance.exitedPlayer.Count * distanceExitedPlayers, yPosition, Avatars[sortedPosID[3]]);
                break;
        }

        lastCountPlayer = ServerHandler.instance.players.Count;
    }

    public void playerJoinedOrLeft() {
        deletAllChild();

        reCreatePlayer();
    }

    private void reCreatePlayer() {
        // deletAllChild has already destroyed the old objects; clearing drops their references so
        // the Add calls below cannot hit duplicate keys.
        Avatars.Clear();

        switch (ServerHandler.instance.players.Count) {
            // A lone racer is centred at x 0.
            case 1:
                sortPlayers();
                creatingPlayer(0, yPosition, sortedPosID[0]);
                exitedPlayers();
                break;

            case 2:
                sortPlayers();
                creatingPlayer(-230f, yPosition, sortedPosID[0]);
                creatingPlayer(posPlayer(2, true), yPosition, sortedPosID[1]);
                creatingPlayer(230f - ServerHandler.instance.exitedPlayer.Count * distanceExitedPlayers, yPosition, "0");
                exitedPlayers();
                break;

            case 3:
                sortPlayers();
                creatingPlayer(-230f, yPosition, sortedPosID[0]);
                creatingPlayer(posPlayer(2, false), yPosition, sortedPosID[1]);
                creatingPlayer(230f - ServerHandler.instance.exitedPlayer.Count * distanceExitedPlayers, yPosition, sortedPosID[2]);
                exitedPlayers();
                break;

            case 4:
                sortPlayers();
                creatingPlayer(-230f, yPosition, sortedPosID[0]);
                creatingPlayer(posPlayer(2, false), yPosition, sortedPosID[1]);
                creatingPlayer(posPlayer(3, false), yPosition, sortedPosID[2]);
                creatingPlayer(230f - ServerHandler.instance.exitedPlayer.Count * distanceExitedPlayers, yPosition, sortedPosID[3]);
                exitedPlayers();
                break;
        }
    }

    private void reCreatePlayer_botMode() {
        Avatars.Clear();
        sortPlayers();
        creatingPlayer(-230f, yPosition, sortedPosID[0]);
        creatingPlayer(posPlayer(2, true), yPosition, sortedPosID[1]);
        creatingPlayer(230f - ServerHandler.instance.exitedPlayer.Count * distanceExitedPlayers, yPosition, "0");

        exitedPlayers();
    }

    #region position Calculation



    /// <summary>
    /// Maps the trailing car linearly from +230 at spawn to -230 level with the leader. Example:
    /// leader 100 ahead of spawn and bot 25 ahead gives 230 - 0.25 * 460 = 115. While the leader
    /// is still at spawn the trailing car stays at +230.
    /// </summary>
    private float posPlayer_BOT() {
        float pos = 0f;

        float firstCarFromStart = 
            System.Math.Abs(
                RoadManager.instance.getFirstCar().transform.position.z
                - 
                OBDAVIO_GameplayHandler.Instance.spawnPoint.transform.position.z);

        // Unlike the leader's distance this one is signed, so a trailing car behind the spawn
        // point gives a negative ratio and an x above +230.
        float secondCarFromStart = RoadManager.instance.getsecondCar().transform.position.z - OBDAVIO_GameplayHandler.Instance.spawnPoint.transform.position.z;

        pos = firstCarFromStart == 0f ? 230f : 230f - (secondCarFromStart / firstCarFromStart) * 460f;

        return pos;
    }

    /// <summary>
    /// twoPlayers = false -> when there is three players and whichID = 2
    /// </summary>
    private float posPlayer(int whichID, bool twoPlayers) {
        float pos = 0f;

        // Each branch maps a car linearly, ratio 1 at the leader giving 230 minus the span and
        // ratio 0 giving +230. Example: z 300, 200, 100 with no exits gives ratio 0.5 and x 230 -
        // 0.5 * 460 = 0. A zero span divides by zero and gives a non-finite x.
        if (whichID == 2) {
            if (!twoPlayers) {
                // sortedPos includes exited players at -10, so with three entries the last is
                // index 2; any other count takes index 3 as the last.
                if (sortedPos.Count == 3) {
                    float distanceFromLast = sortedPos[0] - sortedPos[2];
                    float ratio = (sortedPos[1] - sortedPos[2]) / distanceFromLast;
                    pos = 230f - ratio * (460 - ServerHandler.instance.exitedPlayer.Count * distanceExitedPlayers);
                } else {
                    float distanceFromLast = sortedPos[0] - sortedPos[3];
                    float ratio = (sortedPos[1] - sortedPos[3]) / distanceFromLast;
                    pos = 230f - ratio * (460 - ServerHandler.instance.exitedPlayer.Count * distanceExitedPlayers);
                }
            } else {
                // With two racers the reference point is the spawn point rather than the last car.
                float distanceFromStart = sortedPos[0] - OBDAVIO_GameplayHandler.Instance.spawnPoint.transform.position.z;
                float ratio = (sortedPos[1] - OBDAVIO_GameplayHandler.Instance.spawnPoint.transform.position.z) / distanceFromStart;
                pos = 230f - ratio * (460 - ServerHandler.instance.exitedPlayer.Count * distanceExitedPlayers);
            }
        } else {
            // whichID 3 is the third entry, scaled between the leader and index 3 in the same way.
            float distanceFromLast = sortedPos[0] - sortedPos[3];
            float ratio = (sortedPos[2] - sortedPos[3]) / distanceFromLast;
            pos = 230f - ratio * (460 - ServerHandler.instance.exitedPlayer.Count * distanceExitedPlayers);
        }

        return pos;
    }

    #endregion position calculation


    #region Exited Players

    private void exitedPlayers() {

        // Exited player i is placed 46 * i units left of +230.
        for (int i = 0; i <= ServerHandler.instance.exitedPlayer.Count - 1; i++) {
            creatingExitedPlayer(ServerHandler.instance.exitedPlayer[i].id, i);
        }
    }

    private void creatingExitedPlayer(string id, int index) {
        // The local player gets no exited marker; the others use avatar type 6 and their name from
        // playerNames.
        if (id != PhotonNetwork.player.ID.ToString()) {
            RankData.instance.createPlayer(
                new Vector2(230f - (index * distanceExitedPlayers), yPosition),
                6,
                getPlayerNameFromList(id));
        }

    }

    #endregion Exited Players

    public void sortPlayers() {
        createPositionDictionary();
        sortPosPlayers();
    }

    public void sortPlayersByBot() {
        createPositionDictionaryByBot();
        sortPosPlayers();
    }

    private void createPositionDictionary() {
        posDictionary.Clear();

        foreach (KeyValuePair<string, GameObject> players in ServerHandler.instance.playersArray) {
            // Defeated IDs are left out, so they get no position or avatar; int.Parse throws
            // FormatException on a non-numeric key.
            if (!ServerHandler.instance.gameData.defeatedId.Contains(int.Parse(players.Key))) {
                posDictionary.Add(players.Key, players.Value.transform.position.z);
            }
        }

        foreach (Assets.Scripts.multiplayer.exitedPlayerClass exitedPlayerClass in ServerHandler.instance.exitedPlayer) {
            // Dictionary.Add throws ArgumentException if an exited ID is also still in
            // playersArray.
            posDictionary.Add(exitedPlayerClass.id, -10f);

        }
    }

    private void createPositionDictionaryByBot() {
        posDictionary.Clear();
        foreach (KeyValuePair<string, GameObject> players in ServerHandler.instance.playersArray) {
            if (!ServerHandler.instance.gameData.defeatedId.Contains(int.Parse(players.Key))) {
                posDictionary.Add(players.Key, players.Value.transform.position.z);
            }
        }

        // The bot is entered under key "0"; GameObject.Find returns null when no "Bot_Car(Clone)"
        // exists, and reading its transform then throws.
        posDictionary.Add("0", GameObject.Find("Bot_Car(Clone)").gameObject.transform.position.z);

    }

    private void sortPosPlayers() {

        bool firstPlayer = false;
        // Descending order puts the largest z first; OrderBy is stable, so cars with equal z keep
        // dictionary enumeration order.
        var items = from pair in posDictionary
                    orderby pair.Value descending
                    select pair;
        sortedPosID.Clear();
        sortedPos.Clear();
        foreach (KeyValuePair<string, float> kvp in items) {
            if (!firstPlayer) {
                firstPlayer = true;
                // The first sorted key is the leader; with an empty dictionary fisrtPlayerId keeps
                // its previous value.
                fisrtPlayerId = kvp.Key;
            }
            sortedPosID.Add(kvp.Key);
            sortedPos.Add(kvp.Value);
        }

    }

    // BOT
    private void sortPosPlayersByBot() {
        bool firstPlayer = false;
        var items = from pair in posDictionary
                    orderby pair.Value descending
                    select pair;
        sortedPosID.Clear();
        sortedPos.Clear();
        foreach (KeyValuePair<string, float> kvp in items) {
            if (!firstPlayer) {
                firstPlayer = true;
                fisrtPlayerId = kvp.Key;
            }
            sortedPosID.Add(kvp.Key);
            sortedPos.Add(kvp.Value);
        }
    }
      

    /// <summary>
    /// Returns keys ordered by ascending int value, with ties in enumeration order; an empty input
    /// gives an empty list.
    /// </summary>
    public List<string> sortDictionary(Dictionary<string, int> input) {

        List<string> sortedKey = new List<string>();

        var items = from pair in input
                    orderby pair.Value ascending
                    select pair;
        foreach (KeyValuePair<string, int> kvp in items) {
            sortedKey.Add(kvp.Key);

        }
        return sortedKey;
    }

    /// <summary>
    /// Walks back from the end of sortedPosID to the rearmost undefeated ID. Example: ["4","2","7"]
    /// with 7 defeated sets lastPlayersIndex to 1 and returns 2. An empty list passes -1 and
    /// throws.
    /// </summary>
    public int lastPlayerID() {
        getLastIndex(sortedPosID.Count - 1);

        return int.Parse(sortedPosID[lastPlayersIndex]);
    }

    /// <summary>
    /// Recurses toward index 0; if every ID down to 0 is defeated, lastPlayersIndex keeps its old
    /// value.
    /// </summary>
    public void getLastIndex(int index) {


        if (!ServerHandler.instance.gameData.defeatedId.Contains(int.Parse(sortedPosID[index]))) {
            lastPlayersIndex = index;
        } else {
            if (index > 0) {
                getLastIndex(index -= 1);
            }
        }
    }

    public void deletAllChild() {
        // Unity's Destroy takes effect at the end of the frame, so the old avatars and the
        // children of tales still exist for the rest of this frame.
        foreach (Transform child in transform) {
            GameObject.Destroy(child.gameObject);
        }

        foreach (Transform child in tales.transform) {
            GameObject.Destroy(child.gameObject);
        }
    }

    private void creatingPlayer_BOT(float xPos, float yPos, int kind) {
        GameObject player = null;
        string id = null;
        // Kind 1 is the local car under carName, kind 2 the bot under botName, and kind 3 the
        // "playerEmpty" prefab with no id or rename.
        if (kind != 3) {
            if (kind == 1) {
                id = ServerHandler.instance.carName;
            } else {
                id = ServerHandler.instance.botName;
            }
        }

        if (kind == 3) {
            player = Instantiate(Resources.Load("playerEmpty")) as GameObject;
        } else {
            int avatarType;
            if (id == ServerHandler.instance.carName) {
                avatarType = 1;
            } else {
                avatarType = 2;
            }
            // RankData creates the avatar at (-230, yPosition); the local position and unit scale
            // set below override that placement.
            player = RankData.instance.createPlayer(new Vector2(-230, yPosition), avatarType, id);
        }

        if (kind != 3) {
            player.name = id;
        }
        player.transform.localPosition = new Vector2(xPos, yPos);
        player.transform.localScale = new Vector3(1f, 1f, 1f);
        Avatars.Add(kind.ToString(), player);
    }

    private void creatingPlayer(float xPos, float yPos, string id) {
        GameObject player = null;
        string playerName = null;

        // ID "0" stands for the "playerEmpty" placeholder, which gets no name lookup or rename.
        if (id != "0") {
            playerName = getPlayerName(id);
        }

        if (id == "0") {
            player = Instantiate(Resources.Load("playerEmpty")) as GameObject;
        } else {

            // Other players get avatar type 5; the local player's type is its 1-based slot from
            // myInterval.
            if (id != PhotonNetwork.player.ID.ToString()) {
                player = RankData.instance.createPlayer(new Vector2(-230, yPosition), 5, playerName);
            } else {
                player = RankData.instance.createPlayer(new Vector2(-230, yPosition), myInterval(), playerName);
            }
        }

        if (id != "0") {
            player.name = playerName;
        }

        player.transform.localPosition = new Vector2(xPos, yPos);
        player.transform.localScale = new Vector3(1f, 1f, 1f);
        Avatars.Add(id, player);
    }

    /// <summary>
    /// IndexOf returns -1 when the local ID is absent, so the result is then 0; otherwise the slot
    /// is 1-based.
    /// </summary>
    public int myInterval() {
        return ServerHandler.instance.intervalPlayer.IndexOf(PhotonNetwork.player.ID.ToString()) + 1;
    }

    private void changePositions(float xPos, float yPos, GameObject avatar) {
        // The Vector2 converts to a Vector3 with z 0.
        avatar.transform.localPosition = new Vector2(xPos, yPos);
    }

    /// <summary>
    /// Linear scan where the last matching entry wins; an unknown ID yields an empty string.
    /// </summary>
    public string getPlayerName(string id) {
        string playerName = string.Empty;

        foreach (Assets.Scripts.multiplayer.player player in ServerHandler.instance.players) {
            if (player.id == id) {
                playerName = player.name;
            }
        }
        return playerName;
    }

    /// <summary>
    /// Same last-match-wins scan over playerNames, with an empty string when the ID is absent.
    /// </summary>
    private string getPlayerNameFromList(string id) {
        string playerName = string.Empty;

        foreach (KeyValuePair<string, string> player in ServerHandler.instance.playerNames) {
            if (player.Key == id) {

                playerName = player.Value;
            }
        }
        return playerName;
    }

}
