// J9 online race, J10 bot race, J11 result page and profile stats: scene 2 with MainMenuController.isOnline, the
// host playing the room's server plug-in through `event CODE JSON` lines (codes are ServerHandler.action values).
using System;
using System.Linq;
using TordeLix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineRaceTests : SdkTest
{
    /// <summary>
    /// RivalCar renames its fake car to this name so that it matches an instantiated rival prefab.
    /// </summary>
    const string Rival = "Rebel_Org_multiplayer(Clone)";
    /// <summary>
    /// Player list event for the local player (id 1, the nickname set in the constructor) and one
    /// rival (id 2).
    /// </summary>
    const string TwoPlayers = "event 10 [{'id':'1','name':'Player','interval':1},{'id':'2','name':'Rival','interval':2}]";

    public OnlineRaceTests()
    {
        // Each test starts from a reset loopback, online mode, the nickname Player that the name
        // label and cards expect, and a LeftGames pref of 3.
        PhotonNetwork.ResetLoopback();
        MainMenuController.isOnline = true;
        UserDataInit.playerNickName = "Player";
        PlayerPrefs.SetInt("LeftGames", 3);
    }

    public override void Dispose()
    {
        // Online mode and the loopback are reset before base disposal, so static state set here
        // does not leak into later tests.
        MainMenuController.isOnline = false;
        PhotonNetwork.ResetLoopback();
        base.Dispose();
    }

    /// <summary>Loads the race, joins a room through the run button and takes slot 1 as the room server says.</summary>
    void JoinRoom()
    {
        // Each step gets a 0.1 s run so the scene and the run button have started before the next
        // command. Event 28 1 is the reply that assigns slot 1.
        Do("load Town_Highway", "run 0.1", "call Canvas/Online_Panel/Run RunCancleCommand.click", "run 0.1", "event 28 1");
    }

    /// <summary>Another player's car, as Photon places it: named as the prefab's clone, with that player's view id.</summary>
    void RivalCar(int id = 2)
    {
        string car = "Car" + id;
        // The view id follows Photon's scheme of owner number × 1000 plus the view's index, so id
        // 2 gives 2001 and the view belongs to player 2.
        Do("new " + car, "add " + car + " PhotonView", "set " + car + " PhotonView.viewID " + (id * 1000 + 1),
           "tag " + car + " Player", "add " + car + " Change_Mat_Car", "set " + car + " GameObject.name " + Rival);
    }

    static string Text(Transform t, string path) { return t.Find(path).GetComponent<Text>().text; }

    /// <summary>Each card as "slot kind rank name distance", in slot order.</summary>
    static string[] Cards()
    {
        // Each card is matched to the slot at exactly the same position; a card standing anywhere
        // else makes First throw. "(Clone)" is stripped, so Player_Feul(Clone) reads as
        // Player_Feul. Sorting the strings puts Slot1 before Slot2.
        var slots = Obj("Canvas/Result_Canvas/PlayerLocations").transform.Cast<Transform>().ToList();
        return Obj("Canvas/Result_Canvas/PlayerObjects").transform.Cast<Transform>()
            .Select(card => string.Join(" ", slots.First(s => s.position == card.position).name, card.name.Replace("(Clone)", ""),
                Text(card, "Card/Rank/Text"), Text(card, "Card/Name"), Text(card, "Card/Distance")))
            .OrderBy(c => c).ToArray();
    }

    static int Saved(string parameter)
    {
        // Reads the offline profile entry stored as JSON under profile_offline_ plus the parameter
        // and returns its Value, so {"Value":1} gives 1. A missing key yields an empty string, and
        // parsing that throws.
        return Convert.ToInt32(Newtonsoft.Json.Linq.JObject.Parse(PlayerPrefs.GetString("profile_offline_" + parameter))["Value"]);
    }

    /// <summary>Whole kilometres from the spawn point.</summary>
    static int Km(string car)
    {
        // World distance is divided by 1000 and rounded, so 1499 gives 1 and 1600 gives 2.
        // Math.Round sends halves to even, so 2500 gives 2.
        return (int)Math.Round(Vector3.Distance(Obj("Spawn Point").transform.position, Obj(car).transform.position) / 1000.0);
    }

    static int RoundScore()
    {
        // Distance × 100 and coins × 10 are truncated separately and then added. For example,
        // distance 1.234 with 3 coins gives 123 + 30 = 153.
        return (int)(GUIController.instance.distanceDBL * 100) + (int)(OBDAVIO_PlayerHandler.Instance.totalCoins * 10);
    }

    [Fact]
    public void OnlineRace_TwoPlayersRaceAndTheOtherLeavingEndsOnTheResultPageWithTheStatsSaved()
    {
        // Logs from the whole race are gathered so the end of the test can check that no
        // ArgumentOutOfRange was logged. The first positionStart event raised must carry slot 1.
        var logs = LogsOf(() => JoinRoom());
        Assert.Equal(1, (int)PhotonNetwork.RaisedEvents.First(e => e.Code == (byte)ServerHandler.action.positionStart).Content);
        Assert.Equal(Obj("Spawn Point/Slot 1").transform.position, Obj("Player").transform.position);
        Assert.Equal("Player", Obj("Canvas/Online_Panel/MyName").GetComponent<Text>().text);

        RivalCar();
        // Event 14 12 followed by a second of play: the player stays on slot 1, the four name
        // slots show both players and then blanks, the body turns red and the status reads Ready.
        logs.AddRange(LogsOf(() => Do(TwoPlayers, "event 14 12", "run 1")));
        Assert.Equal(Obj("Spawn Point/Slot 1").transform.position, Obj("Player").transform.position);
        Assert.Equal(new[] { "Player", "Rival", "", "" }, Obj("Canvas/Online_Panel/Players").GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Equal(Color.red, Obj("Player/Body").GetComponent<Renderer>().material.color);
        Assert.Equal("Ready", Obj("Canvas/Online_Panel/Monitor/Status").GetComponent<Text>().text);

        // Event 13 starts the race, three seconds of driving follow, then event 29. The lobby
        // panel closes and the rank bar places the two avatars at -230 and 230.
        logs.AddRange(LogsOf(() => Do("event 13", "run 3", "event 29")));
        Assert.False(Obj("Canvas/Online_Panel").activeSelf);
        Assert.Equal(-230f, Obj("Canvas/rankUi/Player").transform.localPosition.x);
        Assert.Equal(230f, Obj("Canvas/rankUi/Rival").transform.localPosition.x);
        Assert.True(GUIController.instance.distanceDBL > 0.1);
        Assert.True(Obj("Canvas/HUD/SpeedoMeter/Circle").GetComponent<Image>().fillAmount > 0f);
        // The last event raised is the speed report, and it carries the player's current speed.
        var speed = PhotonNetwork.RaisedEvents.Last();
        Assert.Equal(((byte)ServerHandler.action.speed, Obj("Player").GetComponent<OBDAVIO_PlayerHandler>().speed), (speed.Code, (float)speed.Content));

        // The leading position is read before the obstacle event, which must then place Chunk 3
        // (the first prefab index) 300 ahead of it and switch it on.
        float lead = ArrangePlayers.instance.sortedPos[0];
        Do("event 18 {'time':0,'rang':2,'prefabIndex':[3,5]}", "run 0.1");
        Assert.Equal(lead + 300f, Obj("DamagedCarSpawner/Chunk 3").transform.position.z, 2);
        Assert.True(Obj("DamagedCarSpawner/Chunk 3").activeSelf);

        // Event 11 reports player 2 leaving at distance 3 while player 1 stands at 5. The rival
        // goes into exitedPlayer and the result page opens with the local player first.
        Do("event 11 {'playerData':{'id':'2','name':'Rival','type':1,'distance':3,'players':[{'id':'1','name':'Player','interval':1}]},"
           + "'blowUP':false,'IDs':['1'],'distances':[5],'deployedPlayer':[1]}", "run 1");
        Assert.Equal("Rival", ServerHandler.instance.exitedPlayer.Single().name);
        Assert.True(Obj("Canvas/Result_Canvas").activeSelf);
        Assert.Equal(new[] { "Slot1 Player_survived 1st Player 5", "Slot2 Player_Feul 2nd Rival 3" }, Cards());
        Assert.True(Obj("Canvas/Result_Canvas/ResultPageMusic").GetComponent<AudioSource>().isPlaying);
        // The run counts once: tries is 1, and both the total and the round score equal
        // RoundScore. totalDistOnline matches the race distance to five places.
        int score = RoundScore();
        Assert.Equal((1, score, score), (Saved("OnlineRunTries"), Saved("OnlineTotalScore"), Saved("OnlineScore")));
        Assert.Equal(GUIController.instance.distanceDBL, UserDataInit.instance.totalDistOnline, 5);
        Assert.DoesNotContain(logs, l => l.Contains("ArgumentOutOfRange"));

        // Answering the rank with event 27 [0,0] shows rank1 together with its letter.
        Do("event 27 [0,0]");
        Assert.True(Obj("Canvas/Result_Canvas/Ranks/rank1").activeSelf && Obj("Canvas/Result_Canvas/Ranks/RankLetter1").activeSelf);
    }

    [Fact]
    public void OnlineRace_TheRoomTimerStopsAtStartAndALonePlayerSitsAtTheBarsCentre()
    {
        JoinRoom();
        // After event 17 start the room timer must not count down during three more seconds.
        Do("run 1.5", "event 17 start");
        int left = ServerHandler.instance.timerQuantity;
        Do("event 10 [{'id':'1','name':'Player','interval':1}]", "run 3");
        Assert.Equal(left, ServerHandler.instance.timerQuantity);

        // With one player the avatar sits at x 0, midway between the -230 and 230 used for two
        // players.
        Do("event 13", "run 0.5");
        Assert.Equal(0f, Obj("Canvas/rankUi/Player").transform.localPosition.x);
    }

    [Fact]
    public void ResultPage_LocalLossRaisesItsDataAndTheCardsStatsLevelBarPostAndRankFollow()
    {
        // A leaderboard named Online and an anonymous login let the round's score be posted and
        // read back. Count1st is seeded to 5 before the race.
        int board = backend.AddLeaderboard("Online", "scor", 1);
        Assert.True(Call<UserModel>(cb => Kit.AnonymousLogin("Tester", cb)).Status);
        Profile.Instance.Offline.Count1st.LocalValue = 5;
        JoinRoom();
        RivalCar();
        // Setting energy to 0.01 runs the player out of fuel. The single gameOver event must carry
        // player 1, type 1, no blow-up and both ids.
        Do(TwoPlayers, "event 13", "run 4", "set Player OBDAVIO_PlayerHandler.totalEnergy 0.01", "run 0.5");
        var lost = Newtonsoft.Json.JsonConvert.DeserializeObject<Assets.Scripts.multiplayer.gameoverAndDis>(
            (string)PhotonNetwork.RaisedEvents.Single(e => e.Code == (byte)ServerHandler.action.gameOver).Content);
        Assert.Equal((1, 1, false), (lost.gm.playerId, lost.gm.type, lost.blowUP));
        Assert.Equal(new[] { "1", "2" }, lost.iDs);

        // The loser's own report puts the rival first at 9 and the player second at 4.
        Do("event 11 {'playerData':{'id':'1','name':'Player','type':1,'distance':4,'players':[{'id':'2','name':'Rival','interval':2}]},"
           + "'blowUP':false,'IDs':['2'],'distances':[9],'deployedPlayer':[2]}", "run 0.5");
        Assert.Equal(new[] { "Slot1 Player_survived 1st Rival 9", "Slot2 Player_Feul 2nd Player 4" }, Cards());
        Assert.True(Obj("Canvas/Result_Canvas/PlayerObjects/Player_Feul(Clone)/Card/Bars/Bar1").GetComponent<Image>().enabled);
        int score = RoundScore();
        Assert.True(score > 0);
        Assert.Equal((score, score, 1), (UserDataInit.instance.onlineTotalScore, Saved("OnlineTotalScore"), Saved("PlayerLevel")));
        // The expected fill of score/5000 and level text "1" describe progress within the first
        // level.
        Assert.Equal(score / 5000f, Obj("Canvas/Result_Canvas/LevelBar/Fill").GetComponent<Image>().fillAmount, 4);
        Assert.Equal("1", Obj("Canvas/Result_Canvas/LevelBar/ValueResult").GetComponent<Text>().text);
        Assert.Equal(score.ToString(), Obj("Canvas/Result_Canvas/LevelValue").GetComponent<Text>().text);
        var wedges = Obj("Canvas/Result_Canvas/PieGraph").GetComponentsInChildren<Image>().Select(w => Math.Round(w.fillAmount, 4));
        // Wedges are compared rounded to four places against 4, 3, 2 and 6 out of their total of
        // 15.
        Assert.Equal(new[] { 4, 3, 2, 6 }.Select(v => Math.Round(v / 15.0, 4)), wedges);
        Assert.Equal(score, Call<LeaderBoardItemUserModel>(cb => Kit.GetLeaderBoardPoints(board, cb, 0, 10)).Data.MyPoint);

        // The rank request carries [1,1]. Answering with event 27 [1,1] shows rank2 and the
        // out-of-fuel title.
        var asked = (int[])PhotonNetwork.RaisedEvents.Single(e => e.Code == (byte)ServerHandler.action.rank).Content;
        Assert.Equal(new[] { 1, 1 }, asked);
        Do("event 27 [1,1]");
        Assert.True(Obj("Canvas/Result_Canvas/Ranks/rank2").activeSelf);
        Assert.Equal("OUT OF FUEL", Obj("Canvas/Result_Canvas/Ranks/Title").GetComponent<Text>().text);
    }

    [Fact]
    public void BotRace_RunsOnItsOwnRoadAndThePlayersLossEndsOnTheResultPage()
    {
        JoinRoom();
        Do("event 10 [{'id':'1','name':'Player','interval':1}]", "event 14 10");
        // A lone player list followed by event 14 10 shows BOT in the second name slot.
        Assert.Equal(new[] { "Player", "BOT", "", "" }, Obj("Canvas/Online_Panel/Players").GetComponentsInChildren<Text>().Select(t => t.text));

        Do("event 30", "event 13");
        // Event 30 and then event 13 place the bot at an exact spawn position before any frame
        // runs.
        Assert.Equal(new Vector3(1.94f, 0.63f, 21.06f), Obj("Bot_Car(Clone)").transform.position);
        Do("run 0.1");
        // After 0.1 s the normal roads are destroyed, traffic pooling is hidden, the player has no
        // NetworkChar and BotRoad holds Road_1.
        Assert.Null(Obj("All Roads"));
        Assert.False(Obj("Traffic Pooling").activeSelf);
        Assert.Null(Obj("Player").GetComponent<NetworkChar>());
        Assert.NotNull(Obj("BotRoad/Road_1"));

        // After six seconds the pieces have moved on: Road_1 is gone, every key is above 1 and
        // some are above 10. The failure message lists the keys.
        Do("run 6");
        var roads = BotRoad.instance.roads.Keys;
        Assert.Null(Obj("BotRoad/Road_1"));
        Assert.True(roads.Min() > 1 && roads.Max() > 10, string.Join(",", roads));
        Assert.All(new[] { "BOT", "Player" }, avatar => Assert.NotNull(Obj("Canvas/rankUi/" + avatar)));

        var bot = Obj("Bot_Car(Clone)").transform;
        // The piece is the bot's z divided by 62, truncated, plus 2. A z of 130 gives 2 + 2, so
        // Road_4.
        string piece = "BotRoad/Road_" + ((int)(bot.position.z / 62f) + 2);
        // After botReactStart fires, the bot must steer to within 1.5 of the runaway marker's x
        // and end with yaw 0.
        Do("trigger " + piece + "/Obstacle/botReactStart Bot_Car(Clone)/BotCollider", "run 1");
        Assert.InRange(bot.position.x - Obj(piece + "/Obstacle/runaway").transform.position.x, -1.5f, 1.5f);
        Assert.Equal(0f, bot.eulerAngles.y, 3);

        // Four collisions of strength 20 leave the second damage smoke on and the first off.
        for (int hit = 0; hit < 4; hit++) Do("collide Bot_Car(Clone) \"Traffic Pooling/Traffic Car 0\" 20");
        Assert.Equal((false, true), (Obj("Bot_Car(Clone)/DamageSmoke1").activeSelf, Obj("Bot_Car(Clone)/DamageSmoke2").activeSelf));

        Do("set Player OBDAVIO_PlayerHandler.totalEnergy 0.01", "run 0.5");
        // Running out of fuel ends the race with the bot first and the player second, each listed
        // at their whole-kilometre distance.
        Assert.Equal(new[] { "Slot1 Player_survived 1st BOT " + Km("Bot_Car(Clone)"), "Slot2 Player_Feul 2nd Player " + Km("Player") }, Cards());
        Assert.True(Obj("Canvas/Result_Canvas/Ranks/rank2").activeSelf);
        Assert.Equal("OUT OF FUEL", Obj("Canvas/Result_Canvas/Ranks/Title").GetComponent<Text>().text);
    }

    [Fact]
    public void BotRace_ALaneChangeIsMeasuredInTheBotsParent()
    {
        // The lane parent sits at x 10 and the markers are turned by ±20°. TurningTo 3,0,0 must
        // land the bot between 1.5 and 3 in local x; a world x of 3 would be local -7.
        Do("load Town_Highway", "new Lane", "set Lane Transform.position 10,0,0", "new Lane/Left", "set Lane/Left Transform.eulerAngles 0,-20,0",
           "new Lane/Right", "set Lane/Right Transform.eulerAngles 0,20,0", "new Lane/Bot", "new Lane/Bot/Wheel", "add Lane/Bot Rigidbody",
           "add Lane/Bot Bot_transform", "set Lane/Bot Bot_transform.wheelModels Lane/Bot/Wheel", "set Lane/Bot Bot_transform.Left Lane/Left",
           "set Lane/Bot Bot_transform.Right Lane/Right", "run 0.1", "call Lane/Bot Bot_transform.TurningTo 3,0,0", "run 1");
        var bot = Obj("Lane/Bot").transform;
        Assert.InRange(bot.localPosition.x, 1.5f, 3f);
        Assert.Equal(0f, bot.eulerAngles.y, 3);
    }

    [Fact]
    public void BotRace_WhenTheBotLosesTheWaveThePlayerIsFirst()
    {
        JoinRoom();
        // botLost with kindLoose 3 followed by resultForBot puts the player first as survived and
        // gives the bot the blast card.
        Do("event 10 [{'id':'1','name':'Player','interval':1}]", "event 30", "event 13", "run 1",
           "set ServerHandler ServerHandler.botLost true", "set ServerHandler ServerHandler.kindLoose 3",
           "call GameplayHandler OBDAVIO_GameplayHandler.resultForBot", "run 0.5");
        Assert.Equal(new[] { "Slot1 Player_survived 1st Player " + Km("Player"), "Slot2 Player_blast 2nd BOT " + Km("Bot_Car(Clone)") }, Cards());
        Assert.True(Obj("Canvas/Result_Canvas/Ranks/rank1").activeSelf);
        Assert.Equal("SURVIVED", Obj("Canvas/Result_Canvas/Ranks/Title").GetComponent<Text>().text);
    }

    [Fact]
    public void BotRace_TheBotsWreckEndsItWithThePlayerFirst()
    {
        JoinRoom();
        Do("event 10 [{'id':'1','name':'Player','interval':1}]", "event 30", "event 13", "run 1");
        // Six collisions of strength 20 wreck the bot, which then gets the wrecked card.
        for (int hit = 0; hit < 6; hit++) Do("collide Bot_Car(Clone) \"Traffic Pooling/Traffic Car 0\" 20");
        Do("run 0.5");
        Assert.Equal(new[] { "Slot1 Player_survived 1st Player " + Km("Player"), "Slot2 Player_wrecked 2nd BOT " + Km("Bot_Car(Clone)") }, Cards());
    }

    [Fact]
    public void RoomEvents_AreHandledAsTheirCodeSaysAndOutOfShapeOnesSkipped()
    {
        JoinRoom();
        RivalCar();
        // Event 26 2 is followed by three obstacle events: a valid one at z 50 turned 90°, one
        // with only two coordinates, and one of type 6. Then comes a rank answer holding one
        // value. Only obstacle1 and collider 1 appear, and no error text is printed.
        var output = Do(TwoPlayers, "event 26 2","event 1 {'position':[0,0,50],'rotation':90,'obstacleType':2}",
            "event 1 {'position':[0,0],'rotation':0,'obstacleType':2}", "event 1 {'position':[0,0,80],'rotation':0,'obstacleType':6}",
            "event 27 [3]", "run 0.1");
        Assert.DoesNotContain("error", output);
        Assert.Equal(new Vector3(0f, 0f, 50f), Obj("obstacle1").transform.position);
        Assert.Equal(90f, Obj("obstacle1").transform.eulerAngles.y, 3);
        Assert.NotNull(Obj("collider 1"));
        Assert.Null(Obj("obstacle2"));
        var distances = Newtonsoft.Json.JsonConvert.DeserializeObject<Assets.Scripts.multiplayer.gameoverAndDis>(
            (string)PhotonNetwork.RaisedEvents.Single(e => e.Code == (byte)ServerHandler.action.getIDSDIS).Content);
        Assert.Equal(new[] { "1" }, distances.iDs);
        Assert.Equal(new[] { 0 }, distances.distances);
        Assert.DoesNotContain(new[] { "rank1", "rank2", "rank3", "rank4" }, r => Obj("Canvas/Result_Canvas/Ranks/" + r).activeSelf);
    }

    [Fact]
    public void LevelBar_FillsTheProgressInsideTheLevel()
    {
        Do("load Town_Highway", "new Bar", "add Bar showLevel", "new Bar/Fill", "add Bar/Fill Image",
           "set Bar showLevel._slider Bar/Fill", "new Bar/ValueResult", "add Bar/ValueResult Text", "run 0.1");
        // Each score is written to UserDataInit before SetLevel. A score exactly at a level's
        // start shows the next level with fill 0, as 5000 gives level 2.
        foreach (var (score, level, fill) in new[] { (2500, "1", 0.5f), (5000, "2", 0f), (15000, "3", 0.5f), (27500, "4", 0.5f) })
        {
            Do("set UserDataInit UserDataInit.onlineTotalScore " + score, "call Bar showLevel.SetLevel");
            Assert.Equal((level, fill), (Obj("Bar/ValueResult").GetComponent<Text>().text, Obj("Bar/Fill").GetComponent<Image>().fillAmount));
        }
    }

    [Fact]
    public void ResultPage_ALaterLeaverBlowsUpAndTheCardsAreRebuiltWithoutCountingTheRunAgain()
    {
        JoinRoom();
        // The real rival instantiated from the prefab with view id 2001 is the one whose
        // ExplosionEffect is checked later. Player 3 uses the fake car from RivalCar(3).
        var rival = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Rebel_Org_multiplayer"));
        rival.GetComponent<PhotonView>().viewID = 2001;
        RivalCar(3);
        Do("event 10 [{'id':'1','name':'Player','interval':1},{'id':'2','name':'Rival','interval':2},{'id':'3','name':'Third','interval':3}]",
           "event 13", "run 4", "set Player OBDAVIO_PlayerHandler.totalEnergy 0.01", "run 0.5",
           "event 11 {'playerData':{'id':'1','name':'Player','type':1,'distance':4,'players':[{'id':'2','name':'Rival'},{'id':'3','name':'Third'}]},"
           + "'IDs':['2','3'],'distances':[9,8]}", "run 0.5");
        // While the others are still racing, both rival cards show inGame and the local loser's
        // card stands in slot 4.
        Assert.Equal(new[] { "Slot1 Player_inGame 1st Rival 9", "Slot2 Player_inGame 2nd Third 8", "Slot4 Player_Feul 3rd Player 4" }, Cards());
        int score = RoundScore();
        // A second page that wakes is dropped and leaves the shown one in charge of the rebuild.
        Do("active \"Audio Sources\" on", "active \"Audio Sources/MatchMakingMusic\" on", "new Copy", "add Copy ResultPageManager", "run 0.1");

        // The rival leaves with blowUP: its explosion effect turns on and the cards are rebuilt
        // with Third first and the player in slot 3. Tries and totals must not change.
        Do("event 11 {'playerData':{'id':'2','name':'Rival','type':2,'distance':6,'players':[{'id':'3','name':'Third'}]},'blowUP':true,'IDs':['3'],'distances':[10]}", "run 0.5");
        Assert.True(rival.transform.Find("ExplosionEffect").gameObject.activeSelf);
        Assert.Equal(new[] { "Slot1 Player_survived 1st Third 10", "Slot2 Player_wrecked 2nd Rival 6", "Slot3 Player_Feul 3rd Player 4" }, Cards());
        Assert.Equal((1, score), (Saved("OnlineRunTries"), Saved("OnlineTotalScore")));
        Assert.Equal(score, UserDataInit.instance.onlineTotalScore);
    }
}
