// Scene 2 "Town_Highway", made in code: the offline highway run (the car, road, traffic, pickups, the wave,
// the HUD, the pause menu and the game-over page) with the names, tags, layers and inspector values its
// scripts look up or use. The online panel, lobby, result page and bot road come from OnlineScene.cs.
using System;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The name the run gives the player's car (ServerHandler.carName).</summary>
    public const string CarName = "MyCar";

    /// <summary>
    /// Registers Build under scene index 2 and the name "Town_Highway".
    /// </summary>
    static partial void RegisterHighwayScene() { SceneRegistry.Register(2, "Town_Highway", Highway.Build); }

    /// <summary>
    /// Adds the online panel, lobby, result page and bot road of scene 2 (OnlineScene.cs). root is the scene's UI
    /// "Canvas" (world objects such as the bot road go at the top level); server is the scene's ServerHandler. The
    /// gameplay handler is OBDAVIO_GameplayHandler.Instance; the highway objects the online scripts name exist:
    /// "Spawn Point" (with "Slot 1".."Slot 4", the handler's spawnPoint1..4), "All Roads", "Highway RoadGroup",
    /// "Traffic Pooling", "Traffic Lanes", "Pool Lanes". The call comes before the scene's objects wake.
    /// </summary>
    static partial void BuildOnlineParts(GameObject root, ServerHandler server);

    /// <summary>
    /// Builds the highway scene's objects in code. Build is the entry point, and the helpers above
    /// it make the shared assets and the rows of child objects that Build wires into the scripts'
    /// inspector fields.
    /// </summary>
    static class Highway
    {
        /// <summary>
        /// Ten sprites, one per digit 0 to 9 by index, shared by every digit display. The field
        /// also acts as the made-once flag in Assets, so it stays null until Assets has run.
        /// </summary>
        static Sprite[] digits;
        /// <summary>
        /// Made once in Assets and handed to the damaged-car spawner as a one-element array.
        /// </summary>
        static GameObject smokePrefab;

        /// <summary>
        /// Makes count children named prefix plus an index from 0, in sibling order. For example
        /// Row("Lane ", 4, ...) gives "Lane 0" to "Lane 3". ToArray creates the objects at once, a
        /// single time; a lazy sequence would make new objects each time it was read.
        /// </summary>
        static GameObject[] Row(string prefix, int count, Transform parent, bool active = true)
        {
            return Enumerable.Range(0, count).Select(i => Obj(prefix + i, parent, active)).ToArray();
        }

        static GameObject[] DigitRow(string prefix, int count, Transform parent)
        {
            // Every place starts on the "0" sprite. Build calls Assets first so digits is filled;
            // while digits is still null, digits[0] would throw.
            var row = Row(prefix, count, parent);
            foreach (var d in row) d.AddComponent<Image>().sprite = digits[0];
            return row;
        }

        static AudioSource Sound(string name, Transform parent, bool loop = false)
        {
            // Each AudioSource gets its own child object and stays silent until played. A looping
            // source gets a 30 second blank clip and a one-shot gets a 2 second one.
            var source = Add<AudioSource>(name, parent);
            source.clip = BlankClip(name, loop ? 30 : 2);
            source.playOnAwake = false;
            source.loop = loop;
            return source;
        }

        /// <summary>An effect object (off until shown) whose particle system is on the object itself.</summary>
        static GameObject Effect(string name, Transform parent)
        {
            // Created inactive, so the particle effect stays hidden until a script turns the
            // object on.
            var go = Obj(name, parent, false);
            go.AddComponent<ParticleSystem>();
            return go;
        }

        /// <summary>
        /// Every call makes a new material on a fresh shader, named so it can be told apart when
        /// shown.
        /// </summary>
        static Material Paint(string name) { return new Material(new Shader()) { name = name }; }

        static void Set(object target, string field, object value)
        {
            // Assigns an instance field by name, public or not. A missing name makes GetField
            // return null, so SetValue throws a NullReferenceException. A value of the wrong type
            // makes SetValue throw an ArgumentException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>The assets loaded by name (Resources) or referenced as prefabs, made once.</summary>
        static void Assets()
        {
            // The two layer names are defined on every call, ahead of the early return. The
            // traffic cars and chunks in Build look up their layers by these names.
            LayerMask.Define("TrafficCar", "DestroyerObject");
            // Everything below runs once. A later Build reuses the sprites, the registered
            // resources and the smoke prefab.
            if (digits != null) return;
            digits = Enumerable.Range(0, 10).Select(i => BlankSprite(i.ToString())).ToArray();
            var properties = ScriptableObject.CreateInstance<OBDAVIO_Properties>();
            Resources.Register("OBDAVIO_Properties", properties);
            var vehicles = ScriptableObject.CreateInstance<OBDAVIO_PlayerVehicles>();
            // Two unlocked vehicles, each a car prefab from Car made into an asset. Array order
            // gives each vehicle its index in the list.
            vehicles.vehicles = new[] { "Rebel (Highway)", "PD(Highway)" }
                .Select(n => new OBDAVIO_PlayerVehicles.Vehicles { vehicle = Engine.MakeAsset(Car(n)), unlocked = true }).ToArray();
            Resources.Register("OBDAVIO_PlayerVehicles", vehicles);
            smokePrefab = Engine.MakeAsset(Obj("Smoke"));
            smokePrefab.AddComponent<ParticleSystem>();
        }

        /// <summary>A player car prefab: RCC controller, body and wheels, effects and sounds.</summary>
        static GameObject Car(string name)
        {
            var car = Obj(name);
            car.tag = "Player";
            car.AddComponent<Rigidbody>();
            car.AddComponent<RCC_CarControllerV3>().engineTorque = 13000f;
            var player = car.AddComponent<OBDAVIO_PlayerHandler>();
            var body = Add<MeshRenderer>("Body", car.transform);
            body.sharedMaterial = Paint(name);
            player.body = body.gameObject;
            // Four wheels, "Wheel 0" to "Wheel 3", each with its own material and a WheelCollider.
            player.wheel = Row("Wheel ", 4, car.transform);
            foreach (var w in player.wheel)
            {
                w.AddComponent<MeshRenderer>().sharedMaterial = Paint(name + " wheel");
                w.AddComponent<WheelCollider>();
            }
            // Two 2x2 textures, named for the burnt body and wheels, go into sukhteCar and
            // sukhteWheels as they stand.
            player.sukhteCar = new Texture2D(2, 2) { name = "burnt body" };
            player.sukhteWheels = new Texture2D(2, 2) { name = "burnt wheels" };
            // All seven effect objects are children of the car and start inactive through Effect.
            player.CollectableEffect = Effect("CollectableEffect", car.transform);
            player.PolotoniumEffect = Effect("PolotoniumEffect", car.transform);
            player.feulCollecting = Effect("FeulCollecting", car.transform);
            player.explosionEffect = Effect("ExplosionEffect", car.transform);
            player.damageSmoke1 = Effect("DamageSmoke1", car.transform);
            player.damageSmoke2 = Effect("DamageSmoke2", car.transform);
            player.boostEffect = Effect("BoostEffect", car.transform);
            // All the car's sounds sit under one "Sounds" child. Only lowestFuel and carBoost
            // loop, so only they get the 30 second clip.
            var sounds = Obj("Sounds", car.transform).transform;
            player.carHit = Sound("CarHit", sounds);
            player.carStart = Sound("CarStart", sounds);
            player.lowestFuel = Sound("LowestFuel", sounds, true);
            player.roadSide = Sound("RoadSide", sounds);
            player.healthAlarm = Sound("HealthAlarm", sounds);
            player.explosionCar = Sound("ExplosionCar", sounds);
            player.carBoost = Sound("CarBoost", sounds, true);
            player.boostFull = Sound("BoostFull", sounds);
            player.oraniumCollect = Sound("OraniumCollect", sounds);
            player.fuelCollect = Sound("FuelCollect", sounds);
            player.boostCollect = Sound("BoostCollect", sounds);
            player.barrelExplosion = Sound("BarrelExplosion", sounds);
            player.lowestFuelValue = 25f;
            return car;
        }

        static GameObject Pickup(string tag, Transform parent, float x, float z)
        {
            // The object is named and tagged with the same string, so Pickup("Battery", ...) gives
            // an object both named and tagged "Battery". It is a trigger box at world (x, 0.5, z).
            var go = Obj(tag, parent);
            go.tag = tag;
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.transform.position = new Vector3(x, 0.5f, z);
            return go;
        }

        public static void Build()
        {
            // Order matters here: shared assets first, then world objects, then the HUD and menus
            // the handler points at. The online parts come last because they expect the canvas,
            // the ServerHandler and the highway objects to exist already.
            Assets();

            var server = Add<ServerHandler>("ServerHandler", null);
            server.carName = CarName;
            server.carShadow = Obj("CarShadow", null, false);
            server.carShadow.AddComponent<CarShadow>();
            Add<AudioTimeManager>("AudioTimeManager", null);
            Add<skyParalax>("Sky", null).gameObject.AddComponent<MeshRenderer>().sharedMaterial = Paint("Sky");

            var spawn = Obj("Spawn Point");
            var slots = Enumerable.Range(1, 4).Select(i => Obj("Slot " + i, spawn.transform).transform).ToArray();
            // Slot i sits at x = -4.5 + 3 * i, which gives -4.5, -1.5, 1.5 and 4.5. That is 3
            // units apart, centred on 0.
            for (int i = 0; i < 4; i++) slots[i].position = new Vector3(-4.5f + 3f * i, 0f, 0f);

            // The road, the traffic (layer TrafficCar) and the pickups, one of each tag the car reacts to.
            var roads = Obj("All Roads");
            var roadGroup = Add<OBDAVIO_RoadPooling>("Highway RoadGroup", roads.transform);
            // Road pieces are spaced 100 units along z by sibling index: 0, 100, 200 and 300. The
            // group has no other children, so the sibling index equals the row index.
            foreach (var piece in Row("Road ", 4, roadGroup.transform)) piece.transform.position = new Vector3(0f, 0f, 100f * piece.transform.GetSiblingIndex());
            var deadZone = Obj("DeadZone", roads.transform);
            deadZone.tag = "DeadZone";
            deadZone.AddComponent<BoxCollider>().isTrigger = true;
            // The DeadZone trigger lies 10 units below the road's level.
            deadZone.transform.position = new Vector3(0f, -10f, 0f);
            var traffic = Add<OBDAVIO_TrafficPooling>("Traffic Pooling", null);
            foreach (var car in Row("Traffic Car ", 4, traffic.transform))
            {
                car.tag = "TrafficCar";
                car.layer = LayerMask.NameToLayer("TrafficCar");
                car.AddComponent<BoxCollider>();
                // Traffic car i sits at x = -1.5 when i is even and 1.5 when i is odd, with z = 80
                // + 70 * i. That places the cars at 80, 150, 220 and 290.
                car.transform.position = new Vector3(car.transform.GetSiblingIndex() % 2 == 0 ? -1.5f : 1.5f, 0f, 80f + 70f * car.transform.GetSiblingIndex());
            }
            // Four empty lanes, "Lane 0" to "Lane 3", are made under "Traffic Lanes". The returned
            // row is not kept.
            Row("Lane ", 4, Obj("Traffic Lanes").transform);
            var pool = Add<OBDAVIO_CoinsPooling>("Pool Lanes", null);
            string[] tags = { "TwentyFiveCoins", "FiftyCoins", "HundredCoins", "FiveHundredCoins", "Battery", "Boost", "MagicBox", "Slip", "Barrel" };
            // Pickup i goes at x = 1.5 * (i % 3 - 1), which cycles -1.5, 0, 1.5, and at z = 150 +
            // 40 * i. The nine run from "TwentyFiveCoins" at z 150 to "Barrel" at z 470.
            for (int i = 0; i < tags.Length; i++) Pickup(tags[i], pool.transform, 1.5f * (i % 3 - 1), 150f + 40f * i);
            // A "Chunk2" trigger under a "Wreck" object at z 600, beyond the last pickup.
            Pickup("Chunk2", Obj("Wreck", pool.transform).transform, 0f, 600f);

            var spawner = Add<DamagedCarSpawner>("DamagedCarSpawner", null);
            // Seven inactive chunks, each on the DestroyerObject layer with a solid box. Each also
            // has a child trigger, renamed "Trigger" and tagged "Chunk", placed at world (0, 0.5,
            // 0).
            var chunks = Row("Chunk ", 7, spawner.transform, false);
            foreach (var chunk in chunks)
            {
                chunk.layer = LayerMask.NameToLayer("DestroyerObject");
                chunk.AddComponent<BoxCollider>();
                Pickup("Chunk", chunk.transform, 0f, 0f).name = "Trigger";
            }
            // lowLevelChunks and smokePrefab go through Set by field name; the three distances are
            // assigned directly.
            Set(spawner, "lowLevelChunks", chunks);
            Set(spawner, "smokePrefab", new[] { smokePrefab });
            spawner.distanceToCar = 300f;
            spawner.distanceToNextChunkLow = 50f;
            spawner.safeDistanceToNextChank = 20f;

            // The wave: "Cube" is its body, which the player's car finds by name.
            var wave = Add<WaveExplosion>("WaveExplosion", null);
            wave.anim = wave.gameObject.AddComponent<Animator>();
            wave.alarmLights = Obj("AlarmLights", wave.transform, false);
            wave.alarmLightAnim = wave.alarmLights.AddComponent<Animator>();
            // "Cube" gets no components; only its name and its place under the wave are set.
            Obj("Cube", wave.transform);

            var rig = Add<OBDAVIO_VehicleCamera>("VehicleCamera", null);
            var camera = Add<Camera>("Main Camera", rig.transform);
            camera.tag = "MainCamera";
            // The shake tween lives on the camera object, not on the rig that holds it.
            rig.ShakeComponent = camera.gameObject.AddComponent<DOTweenAnimation>();

            // The UI: the HUD gauges, the pause menu, the charge panels and the game-over page.
            var canvas = Obj("Canvas");
            var menu = canvas.AddComponent<OBDAVIO_MenuHandlerGameplay>();
            var pauseManager = canvas.AddComponent<InGamePauseMenuManager>();
            var hud = Obj("HUD", canvas.transform);

            var gui = Add<GUIController>("GUI", hud.transform);
            // Score and kilometre displays share the same ten digit sprites. There are 5 score
            // places, 4 whole-kilometre places and 3 fractional ones.
            gui.integerSpritesScore = gui.numberSpritesKilometer = digits;
            gui.integerPlacesScore = DigitRow("Score", 5, gui.transform);
            gui.integerPlacesKilometer = DigitRow("Km", 4, gui.transform);
            gui.floatPlacesKilometer = DigitRow("KmFrac", 3, gui.transform);
            gui.spawn = spawn;
            gui.speedMeterBallance = 1f;
            var score = Add<ScoreController>("Score", hud.transform);
            score.integerSprites = digits;
            score.integerPlaces = DigitRow("Digit", 5, score.transform);
            var speedo = Add<SpeedoMeter>("SpeedoMeter", hud.transform);
            speedo.speedMeterBallance = 1f;
            // Seventeen lamp Animators, one on each object "Lamp0" to "Lamp16".
            speedo.lamps = Row("Lamp", 17, speedo.transform).Select(l => l.AddComponent<Animator>()).ToArray();
            speedo.speedCircle = Add<Image>("Circle", speedo.transform);
            var fuel = Obj("FuelMeter", hud.transform);
            var needle = Add<FeulMeter>("Needle", fuel.transform);
            needle.gameObject.AddComponent<Image>();
            needle.lowFeul = Add<Image>("LowFuel", fuel.transform);

            var boost = Add<Boost>("Boost", hud.transform);
            // Twenty segment images, all disabled at the start so the bar begins empty.
            boost.boostCount = Row("Segment", 20, boost.transform).Select(s => s.AddComponent<Image>()).ToArray();
            foreach (var segment in boost.boostCount) segment.enabled = false;
            boost.boostKeyOn = Obj("BoostKey", boost.transform, false);
            boost.boostLight = Add<Image>("Light", boost.transform);
            boost.boostLightBack = Obj("LightBack", boost.transform);
            boost.boostOff = Obj("BoostOff", boost.transform);

            var damage = Obj("Damage", hud.transform).transform;
            // Six damage lamps, plus three rows of four glass pieces each that start hidden.
            menu.DamageLamps = Row("Lamp", 6, damage);
            menu.DamageGlassSpeed = Row("GlassSpeed", 4, damage, false);
            menu.DamageGlassOranium = Row("GlassOranium", 4, damage, false);
            menu.DamageGlassBoost = Row("GlassBoost", 4, damage, false);
            var viewport = Add<OBDAVIO_Viewport>("Points", hud.transform);
            viewport.pointsText = Add<Text>("Text", viewport.transform, false);

            // The pause menu and each of its five sub-panels start inactive.
            var pause = Obj("PauseMenu", canvas.transform, false);
            pauseManager.hud = hud;
            pauseManager.pauseMenu = pause;
            pauseManager.optionsMenu = Obj("Options", pause.transform, false);
            pauseManager.qualityPanel = Obj("Quality", pause.transform, false);
            pauseManager.controlsPanel = Obj("Controls", pause.transform, false);
            pauseManager.musicPanel = Obj("Music", pause.transform, false);
            pauseManager.soundsPanel = Obj("Sounds", pause.transform, false);
            // The menu handler and the pause manager point at the same HUD and pause-menu objects.
            menu.gameplayCanvas = hud;
            menu.optionsMenu = pause;
            menu.tiltInfo = Obj("TiltInfo", canvas.transform, false);
            menu.endOfChargeMenu = Obj("EndOfChargeMenu", canvas.transform, false);
            menu.chargerDialog = Obj("ChargerDialog", canvas.transform, false);
            menu.chargerDialog.AddComponent<charger>();

            var over = Obj("GameOverCanvas", canvas.transform, false);
            var panel = Add<OBDAVIO_GameOverPanel>("GameOverPanel", over.transform);
            panel.scoreText = Add<Text>("Score", panel.transform);
            panel.bestScoreText = Add<Text>("BestScore", panel.transform);
            panel.outOfFuel = Obj("OutOfFuel", panel.transform, false);
            panel.outOfDamage = Obj("OutOfDamage", panel.transform, false);
            panel.waveExplosion = Obj("WaveBlast", panel.transform, false);
            panel.redPanel = Add<Image>("RedPanel", panel.transform);
            panel.redPanel.enabled = false;
            menu.gameoverCanvas = over;
            // gameoverPanel and gameOverPanel both get the same panel object.
            menu.gameoverPanel = menu.gameOverPanel = panel.gameObject;

            var charge = Add<ChargeController>("ChargeController", null);
            // Shares the menu's charger dialog and uses the HUD as its run panel.
            charge.chargerDialog = menu.chargerDialog;
            charge.runPanel = hud;
            charge.clickSounds = Sound("Click", charge.transform);

            // The run: levels every 30 s, speeds 100 to 290 km/h, music and effects on mixers.
            var handler = Add<OBDAVIO_GameplayHandler>("GameplayHandler", null);
            handler._gameType = OBDAVIO_GameplayHandler.GameType.highwayMode;
            handler.spawnPoint = spawn.transform;
            handler.spawnPoint1 = slots[0];
            handler.spawnPoint2 = slots[1];
            handler.spawnPoint3 = slots[2];
            handler.spawnPoint4 = slots[3];
            handler.spawn = spawn;
            // Both arrays hold 20 entries, one per level index. For example, levelSpeed[5] = 100 +
            // 10 * 5 = 150.
            handler.timeToNextLevel = Enumerable.Repeat(30f, 20).ToArray();
            handler.levelSpeed = Enumerable.Range(0, 20).Select(i => 100f + 10f * i).ToArray();
            // The five HUD gauge objects, in this order.
            handler.gauges = new[] { gui.gameObject, score.gameObject, speedo.gameObject, fuel, boost.gameObject };
            handler.gameoverImg = Obj("GameOverImg", over.transform, false);
            handler.outOfFuelImg = Obj("OutOfFuelImg", over.transform, false);
            handler.explosionImg = Obj("ExplosionImg", over.transform, false);
            // cameraa is set through Set by field name, pointing at the camera rig's object.
            Set(handler, "cameraa", rig.gameObject);
            var audio = Obj("Audio", handler.transform).transform;
            // The music states all loop; only wavePreEffect and stateGameover are one-shots.
            handler.stateNormal = Sound("StateNormal", audio, true);
            handler.stateWaveComing = Sound("StateWaveComing", audio, true);
            handler.stateWaveOn = Sound("StateWaveOn", audio, true);
            handler.stateWavePreOff = Sound("StateWavePreOff", audio, true);
            handler.stateGameoverLoop = Sound("StateGameoverLoop", audio, true);
            handler.waveEffect = Sound("WaveEffect", audio, true);
            handler.wavePreEffect = Sound("WavePreEffect", audio);
            handler.waveAlarmEffect = Sound("WaveAlarmEffect", audio, true);
            handler.stateGameover = Sound("StateGameover", audio);
            // Two mixers, each with its own snapshots. "Normal" exists on both as two separate
            // snapshots.
            handler.effects = new AudioMixer("Effects");
            handler.musics = new AudioMixer("Musics");
            handler.normalMusic = new AudioMixerSnapshot(handler.musics, "Normal");
            handler.gameover = new AudioMixerSnapshot(handler.musics, "Gameover");
            handler.gameoverLoop = new AudioMixerSnapshot(handler.musics, "GameoverLoop");
            handler.normalEffects = new AudioMixerSnapshot(handler.effects, "Normal");

            // Ads are added to the canvas before the online parts are built.
            AddAds(canvas.transform);
            BuildOnlineParts(canvas, server);
            // If BuildOnlineParts left Online_Panel or line unset, an inactive object of that name
            // under the canvas fills it. Either way, neither field stays null.
            if (server.Online_Panel == null) server.Online_Panel = Obj("Online_Panel", canvas.transform, false);
            if (server.line == null) server.line = Obj("line", canvas.transform, false);
        }
    }
}
