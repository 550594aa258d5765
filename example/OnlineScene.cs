// Scene 2's online parts, made in code: the online panel and lobby, the race's progress bar, the result page, the bot
// road and the prefabs the online scripts instantiate or load from Resources, with the names and inspector values
// those scripts look up or use. Missing art is a blank placeholder.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>
    /// Only forwards to Online.Build with the same root and server handler.
    /// </summary>
    static partial void BuildOnlineParts(GameObject root, ServerHandler server) { Online.Build(root, server); }

    static class Online
    {
        /// <summary>
        /// Set by Assets and reused by Build for the rank sprites. Because the field is static, it
        /// keeps the first build's sprite on later builds, where Assets returns before reaching the
        /// assignment.
        /// </summary>
        static Sprite blank;

        /// <summary>
        /// Makes count children named prefix plus a 1-based number, all with the same active state,
        /// so Row("Bar", 4, ...) gives Bar1 to Bar4.
        /// </summary>
        static GameObject[] Row(string prefix, int count, Transform parent, bool active = true)
        {
            return Enumerable.Range(1, count).Select(i => Obj(prefix + i, parent, active)).ToArray();
        }

        static AudioSource Sound(string name, Transform parent)
        {
            // Does not play on awake and carries a blank clip named after the source.
            var source = Add<AudioSource>(name, parent);
            source.playOnAwake = false;
            source.clip = BlankClip(name, 1);
            return source;
        }

        static GameObject Effect(string name, Transform parent)
        {
            // The returned holder starts inactive and has a Particles child with a ParticleSystem.
            var go = Obj(name, parent, false);
            Add<ParticleSystem>("Particles", go.transform);
            return go;
        }

        /// <summary>A result card: child 0 holds the bars (1, four images), the rank (2, text at 0), the avatar (3),
        /// the name (5) and the distance (6).</summary>
        static GameObject Card(string name)
        {
            var card = Obj(name, null);
            // The order of the calls below fixes the child indices in the summary. Frame is 0, and
            // the empty Title object at 4 keeps Name at 5 and Distance at 6, so adding or moving a
            // child shifts what a lookup by index finds.
            var face = Obj("Card", card.transform);
            Add<Image>("Frame", face.transform);
            // The four bar images start disabled.
            foreach (var bar in Row("Bar", 4, Obj("Bars", face.transform).transform)) bar.AddComponent<Image>().enabled = false;
            Add<Text>("Text", Obj("Rank", face.transform).transform);
            Add<RawImage>("Avatar", face.transform);
            Obj("Title", face.transform);
            Add<Text>("Name", face.transform);
            Add<Text>("Distance", face.transform);
            // Registered under its own name so it can be loaded from Resources by that name.
            return Resources.Register(name, card);
        }

        /// <summary>The Resources the online scripts load by name, made once.</summary>
        static void Assets()
        {
            // The car's registration marks the assets as made, so a second build returns here
            // without making them again.
            if (Resources.Load("Rebel_Org_multiplayer") != null) return;
            blank = BlankSprite("blank");
            // The multiplayer car is a copy of the first vehicle in the OBDAVIO_PlayerVehicles
            // resource, with its car controller disabled and a PhotonView added.
            var car = (GameObject)Object.Instantiate(Resources.Load<OBDAVIO_PlayerVehicles>("OBDAVIO_PlayerVehicles").vehicles[0].vehicle);
            car.name = "Rebel_Org_multiplayer";
            car.GetComponent<RCC_CarControllerV3>().enabled = false;
            car.AddComponent<PhotonView>();
            var wheels = Obj("WheelTransforms", car.transform).transform;
            // Empty wheel transforms under WheelTransforms, in FL, FR, RR, RL order.
            foreach (var wheel in new[] { "Wheel_FL", "Wheel_FR", "Wheel_RR", "Wheel_RL" }) Obj(wheel, wheels);
            // Expects the copied vehicle to have a child named Body with a Renderer; otherwise
            // Find returns null and the GetComponent call throws.
            car.AddComponent<Change_Mat_Car>().body = car.transform.Find("Body").GetComponent<Renderer>();
            // NetworkChar is added to the car and is also the one component that RemoveComponents
            // holds.
            car.AddComponent<RemoveComponents>().components = new Component[] { car.AddComponent<NetworkChar>() };
            Resources.Register("Rebel_Org_multiplayer", car);
            // Five result cards, one per name, each registered by Card.
            foreach (var name in new[] { "Player_wrecked", "Player_survived", "Player_blast", "Player_Feul", "Player_inGame" }) Card(name);
            // Plain Image objects, registered under the names they are loaded by.
            Resources.Register("playerEmpty", new GameObject("playerEmpty", typeof(Image)));
            Resources.Register("radar_point", new GameObject("radar_point", typeof(Image)));
            Resources.Register("tale", new GameObject("tale", typeof(Image)));
        }

        /// <summary>A progress-bar avatar: child 0 (the marker image) holds the back (0), the name (1) and the user
        /// mark (2, off); child 1 is where the tail hangs.</summary>
        static GameObject Avatar()
        {
            // The root carries tale, and the child order below gives the indices in the summary;
            // Engine.MakeAsset then turns the result into an asset.
            var avatar = Obj("Avatar", null);
            avatar.AddComponent<tale>();
            var marker = Add<Image>("Marker", avatar.transform);
            Add<Image>("Back", marker.transform);
            Add<Text>("Name", marker.transform);
            Add<Image>("UserMark", marker.transform).enabled = false;
            Obj("TailPoint", avatar.transform);
            return Engine.MakeAsset(avatar);
        }

        /// <summary>A bot road piece: its two reaction zones and the lane points they steer the bot to.</summary>
        static GameObject RoadPiece(int kind)
        {
            var piece = Obj("BotRoadPiece" + kind, null);
            var zones = Obj("Obstacle", piece.transform).transform;
            foreach (var zone in new[] { "botReactStart", "botReactSecond" })
            {
                // Each of the two reaction zones gets a Bot_React and a trigger BoxCollider.
                Add<Bot_React>(zone, zones).gameObject.AddComponent<BoxCollider>().isTrigger = true;
            }
            // Even kinds put runaway at x 3.5 and odd kinds at x -3.5, with runaway2 on the
            // opposite side. For kind 1, runaway is at (-3.5, 0, 20), crash is at (0, 0, 30) in
            // the centre and runaway2 is at (3.5, 0, 40).
            float side = kind % 2 == 0 ? 3.5f : -3.5f;
            Obj("runaway", zones).transform.localPosition = new Vector3(side, 0f, 20f);
            Obj("crash", zones).transform.localPosition = new Vector3(0f, 0f, 30f);
            Obj("runaway2", zones).transform.localPosition = new Vector3(-side, 0f, 40f);
            return Engine.MakeAsset(piece);
        }

        static GameObject BotCar(Transform road)
        {
            var bot = Obj("Bot_Car", null);
            bot.AddComponent<Rigidbody>();
            var drive = bot.AddComponent<Bot_transform>();
            // The four children Wheel1 to Wheel4 serve as the wheel models.
            drive.wheelModels = Row("Wheel", 4, bot.transform).Select(w => w.transform).ToArray();
            // Left and Right are made under the road, not the bot, and are turned -20 and 20
            // degrees about the y axis.
            drive.Left = Obj("Left", road);
            drive.Left.transform.eulerAngles = new Vector3(0f, -20f, 0f);
            drive.Right = Obj("Right", road);
            drive.Right.transform.eulerAngles = new Vector3(0f, 20f, 0f);
            var mind = bot.AddComponent<Bot_Mind>();
            mind.CrashUnit = 2;
            mind.speedUnit = 2f;
            var damage = bot.AddComponent<Bot_Collision>();
            // Two inactive smoke effects serve as the damage smoke.
            damage.damageSmoke1 = Effect("DamageSmoke1", bot.transform);
            damage.damageSmoke2 = Effect("DamageSmoke2", bot.transform);
            bot.AddComponent<SAICSmartAICar>();
            // The collider sits on a child tagged Bot, separate from the Rigidbody on the root.
            var body = Obj("BotCollider", bot.transform);
            body.tag = "Bot";
            body.AddComponent<BoxCollider>();
            return Engine.MakeAsset(bot);
        }

        public static void Build(GameObject root, ServerHandler server)
        {
            // Assets runs first because the rank data below uses the blank sprite it sets.
            Assets();
            BuildSdk();
            // A UserDataInit is made only when the scene has none, so a repeated build still
            // leaves one.
            if (Object.FindObjectOfType<UserDataInit>() == null) new GameObject("UserDataInit").AddComponent<UserDataInit>();
            var handler = OBDAVIO_GameplayHandler.Instance;

            // The sounds of the matchmaking, which the result page turns off with "MatchMakingMusic" and "Audio Sources".
            var sounds = Add<OnlinePanelSoundManager>("Audio Sources", null);
            // Four sounds, each with a blank clip and no play on awake; the two radio clips are
            // kept in a separate array.
            sounds.matchMakingMusic = Sound("MatchMakingMusic", sounds.transform);
            sounds.nuclearAlarm = Sound("NuclearAlarm", sounds.transform);
            sounds.walkyTalky = Sound("WalkyTalky", sounds.transform);
            sounds.clickSounds = Sound("ClickSounds", sounds.transform);
            sounds._walkyTalky = new[] { BlankClip("Radio1", 1), BlankClip("Radio2", 1) };

            // The online panel: the matchmaking monitor, the lobby, the radar and the run button.
            var panel = Obj("Online_Panel", root.transform);
            // The panel is stored on the server handler, as are the progress line, result canvas,
            // bot road, bot car and obstacle assets built below.
            server.Online_Panel = panel;
            var monitor = panel.AddComponent<OnlinePanelManager>();
            monitor.monitor = Obj("Monitor", panel.transform);
            monitor.statusText = Add<Text>("Status", monitor.monitor.transform);
            monitor.profilePanel = Obj("Profile", panel.transform);
            var lobby = panel.AddComponent<OnlineMenu>();
            // Four lobby labels, Player1 to Player4, under Players.
            lobby.playerLabels = Row("Player", 4, Obj("Players", panel.transform).transform).Select(p => p.AddComponent<Text>()).ToArray();
            lobby.myName = Add<Text>("MyName", panel.transform);
            lobby.myLevel = Add<Text>("MyLevel", panel.transform);
            var radar = Obj("PositionsRadar", panel.transform);
            // Twenty radar positions spaced 10 apart along x by sibling index: Position1 is at 0,
            // Position2 at 10 and Position20 at 190.
            foreach (var point in Row("Position", 20, radar.transform)) point.transform.localPosition = new Vector3(point.transform.GetSiblingIndex() * 10f, 0f, 0f);
            Obj("pointsRadar", panel.transform);
            var run = Add<RunCancleCommand>("Run", panel.transform);
            // The run timer starts hidden.
            run.timer = Obj("Timer", panel.transform, false);

            // The progress bar: the avatars are placed under rankUi, their tails under LineRanking.
            var line = Obj("LineRanking", root.transform);
            // server.line and the tales field of ArrangePlayers both point at this one object.
            server.line = line;
            var bar = Obj("rankUi", root.transform);
            handler.ranking = bar;
            bar.AddComponent<ArrangePlayers>().tales = line;
            var ranks = bar.AddComponent<RankData>();
            // The avatar asset made by Avatar serves as the player template.
            ranks.player = Avatar();
            // All rank sprites and tails share the one blank sprite.
            ranks.Splayer2 = ranks.Splayer3 = ranks.Splayer4 = ranks.Sunknown = ranks.unkownBack = blank;
            ranks.tale1 = ranks.tale2 = ranks.tale3 = ranks.tale4 = blank;
            // Five distinct name colors.
            ranks.name1 = Color.red;
            ranks.name2 = Color.blue;
            ranks.name3 = Color.green;
            ranks.name4 = Color.yellow;
            ranks.name5 = Color.white;

            // The result page: the cards, the stats, the level bar, the ranking counts and the rank title.
            var result = Obj("Result_Canvas", root.transform, false);
            // The result canvas starts hidden and is the same object for the server handler and
            // the gameplay handler.
            server.Result_Canvas = handler.resultPanel = result;
            var title = result.AddComponent<Rank>();
            var page = result.AddComponent<ResultPageManager>();
            // Each name is a public field of ResultPageManager. A child of the same name gets a
            // component of that field's type, which is then stored in the field, so a wrong name
            // makes GetField return null and the loop throw.
            foreach (var name in new[] { "runningTries", "profileImage", "playerLevelFill", "playerLevel", "distanceKm", "distancM", "mostDistanceKm",
                "mostDistanceM", "totalDistanceKm", "totalDistanceM", "oranium", "score", "playerName1", "playerName2", "onlineHighScore",
                "onlineTotalScore", "speedRecord" })
            {
                var field = typeof(ResultPageManager).GetField(name);
                field.SetValue(page, Obj(name, result.transform).AddComponent(field.FieldType));
            }
            // The level fill runs up to 10.
            page.playerLevelFill.maxValue = 10f;
            page.playerObjects = Obj("PlayerObjects", result.transform);
            page.playerLocations = Obj("PlayerLocations", result.transform);
            // Five slots stacked 100 apart downwards: Slot1 is at y 0 and Slot5 at y -400.
            foreach (var slot in Row("Slot", 5, page.playerLocations.transform)) slot.transform.localPosition = new Vector3(0f, -100f * slot.transform.GetSiblingIndex(), 0f);
            page.resultPageMusic = Sound("ResultPageMusic", result.transform);
            page.resultPageMusic.loop = true;
            // GameObject.Find only finds an active object named Spawn Point, so spawn stays null
            // when there is none.
            page.spawn = GameObject.Find("Spawn Point");
            page.slider = Obj("LevelBar", result.transform);
            // The level bar's showLevel gets the Fill image as its slider, with a ValueResult text
            // beside it.
            page.slider.AddComponent<showLevel>()._slider = Add<Image>("Fill", page.slider.transform);
            Add<Text>("ValueResult", page.slider.transform);
            Add<levelValue>("LevelValue", result.transform).gameObject.AddComponent<Text>();
            var pie = Add<PieGraph>("PieGraph", result.transform);
            // Four colors, four labels and four numbers, with a wedge asset made from an Image
            // object.
            pie.colors = new[] { Color.red, Color.blue, Color.green, Color.yellow };
            pie.texts = Row("Label", 4, pie.transform);
            pie.numbers = Row("Number", 4, pie.transform);
            pie.wedgePrefab = Engine.MakeAsset(new GameObject("Wedge", typeof(Image))).GetComponent<Image>();
            var marks = Obj("Ranks", result.transform).transform;
            // Indices 0 to 3 hold rank1 to rank4 and indices 4 to 7 hold RankLetter1 to
            // RankLetter4, all starting inactive.
            var markers = Row("rank", 4, marks, false).Concat(Row("RankLetter", 4, marks, false)).ToArray();
            title.rank1 = markers[0]; title.rank2 = markers[1]; title.rank3 = markers[2]; title.rank4 = markers[3];
            title.RankLetter1 = markers[4]; title.RankLetter2 = markers[5]; title.RankLetter3 = markers[6]; title.RankLetter4 = markers[7];
            title.title = Add<Text>("Title", marks).gameObject;
            title.titleShadow = Add<Text>("TitleShadow", marks).gameObject;
            // The title and its shadow start with the same text.
            title.title.GetComponent<Text>().text = title.titleShadow.GetComponent<Text>().text = "SURVIVED";

            // The bot race: the bot road (off until the bot comes), its road pieces, the bot car and its shadow.
            var botRoad = Obj("BotRoad", null, false);
            var roads = botRoad.AddComponent<BotRoad>();
            // With kinds 1 to 4, pieces 1 and 3 put runaway at x -3.5, and pieces 2 and 4 put it
            // at x 3.5.
            roads.road1 = RoadPiece(1);
            roads.road2 = RoadPiece(2);
            roads.road3 = RoadPiece(3);
            roads.road4 = RoadPiece(4);
            botRoad.AddComponent<RoadManager>();
            server.botRoad = botRoad;
            // The bot's Left and Right steering points end up as children of this road.
            server.Botcar = BotCar(botRoad.transform);
            // The shadow is a separate inactive object carrying CarShadow.
            server.botShadow = Obj("BotShadow", null, false);
            server.botShadow.AddComponent<CarShadow>();

            // What the room's createObstacle event places: obstacle kinds and their colliders.
            server.spawnPrefab = Enumerable.Range(0, 6).Select(i => Engine.MakeAsset(new GameObject("Obstacle" + i, typeof(BoxCollider)))).ToArray();
            server.collidObject = Engine.MakeAsset(new GameObject("ObstacleCollider", typeof(BoxCollider)));
        }
    }
}
