/*
 * Drives the Town_Highway scene through whole runs by text commands and checks what the player
 * sees: speed, kilometres, coins, score, tank, boost, damage, the wave, the menus and the
 * game-over panel. Each test starts offline, with the new menu off and every scene registered, on
 * the fresh player the base class gives, so PlayerPrefs saved in one test are gone in the next.
 * Commands run in order through the shared host: "run" advances game time, "trigger" and "collide"
 * fire a pickup or a hit at the named object, and "set" or "call" reach into a component. The
 * static helpers look objects up by path on every read, so they follow a scene that has been
 * reloaded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HighwayRunTests : GameTest
{
    /// <summary>
    /// The offline and new-menu flags are static and outlive a test, so they are set again for each
    /// one; the online test puts isOnline back itself.
    /// </summary>
    public HighwayRunTests()
    {
        MainMenuController.isOnline = false;
        MainMenuController.newMenu = false;
        Scenes.RegisterAll();
    }

    /// <summary>
    /// Found again on each read, so after "load Town_Highway" or RestartScene these return the new
    /// scene's objects and not the destroyed ones.
    /// </summary>
    static OBDAVIO_PlayerHandler Car { get { return Obj("MyCar").GetComponent<OBDAVIO_PlayerHandler>(); } }
    static OBDAVIO_GameplayHandler Handler { get { return Obj("GameplayHandler").GetComponent<OBDAVIO_GameplayHandler>(); } }
    static GUIController Gui { get { return Obj("Canvas/HUD/GUI").GetComponent<GUIController>(); } }
    /// <summary>
    /// Joins the sprite names of a row of digit places, so the row reads as the number it shows,
    /// e.g. "0002" for kilometre 2.
    /// </summary>
    static string Shown(GameObject[] places) { return string.Concat(places.Select(p => p.GetComponent<Image>().sprite.name)); }
    static string PanelScore { get { return Obj("Canvas/GameOverCanvas/GameOverPanel/Score").GetComponent<Text>().text; } }
    static string PanelBest { get { return Obj("Canvas/GameOverCanvas/GameOverPanel/BestScore").GetComponent<Text>().text; } }

    [Fact]
    public void Offline_run_drives_the_selected_car_levels_up_and_the_HUD_shows_it_until_the_tank_is_empty()
    {
        // Index 1 selects the car whose body material is checked below as the Highway one.
        PlayerPrefs.SetInt("SelectedVehicleIndex", 1);
        Do("load Town_Highway");
        // A second Kilometer is placed by hand with the HUD's own digit sprites and spawn point,
        // four integer and three fraction places, so both counters can be compared on the same
        // drive.
        var km = new GameObject("Kilometer").AddComponent<Kilometer>();
        km.numberSprites = Gui.numberSpritesKilometer;
        km.integerPlaces = Enumerable.Range(0, 4).Select(i => new GameObject("Km" + i, typeof(Image))).ToArray();
        km.floatPlaces = Enumerable.Range(0, 3).Select(i => new GameObject("KmFrac" + i, typeof(Image))).ToArray();
        km.spawn = Gui.spawn;
        // After 31 s the level has become 1, and the car has reached that level's top speed of
        // 110.
        Do("run 31");
        var car = Car;
        Assert.StartsWith("PD(Highway)", car.body.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal(1, Handler.gameLevel);
        Assert.Equal(110f, car.GetComponent<RCC_CarControllerV3>().maxspeed);
        Assert.Equal(110f, car.speed, 1);
        // The camera sits 6 up and 4 ahead of the car, to three decimals.
        Assert.Equal(0f, Vector3.Distance(car.transform.position + new Vector3(0f, 6f, 4f), Obj("VehicleCamera").transform.position), 3);
        var speedo = Obj("Canvas/HUD/SpeedoMeter").GetComponent<SpeedoMeter>();
        Assert.Equal(car.speed, speedo.speedometerSpeed);
        // At 110 lamp 4 is lit and lamp 5 is not, and the circle fills by speed over 500, about
        // 0.22.
        Assert.True(speedo.lamps[4].GetCurrentAnimatorStateInfo(0).IsName("SpeedLightAnimationOn"));
        Assert.True(speedo.lamps[5].GetCurrentAnimatorStateInfo(0).IsName("SpeedLightAnimationOff"));
        Assert.Equal(car.speed / 500f, speedo.speedCircle.fillAmount);

        // Stopped 2345.6 m from the spawn point: km 1 was paid at 100 km/h (multiplier 1), km 2 now, 100 each by
        // the HUD's GUIController and by the Kilometer placed by hand.
        Do("call MyCar RCC_CarControllerV3.DisableController", "set MyCar Rigidbody.velocity 0,0,0",
           "set MyCar Transform.position 0,0,2345.6", "run 1.5");
        // 2345.6 m reads as whole kilometres 0002 and fraction 345; the last decimetre has no
        // place.
        Assert.Equal("0002", Shown(Gui.integerPlacesKilometer));
        Assert.Equal("345", Shown(Gui.floatPlacesKilometer));
        Assert.Equal("0002345", Shown(km.integerPlaces) + Shown(km.floatPlaces));
        // Two kilometres, each paid at 100 by each of the two counters, make the 400.
        Assert.Equal(400f, car.totalCoins);
        Do("trigger MyCar \"Pool Lanes/FiftyCoins\"", "run 0.1");
        // The 50 pickup lifts 400 to 450, which the GUI and the ScoreController both show padded
        // to five places.
        Assert.Equal("00450", Shown(Gui.integerPlacesScore));
        Assert.Equal("00450", Shown(Obj("Canvas/HUD/Score").GetComponent<ScoreController>().integerPlaces));

        Do("set MyCar OBDAVIO_PlayerHandler.totalEnergy 50", "trigger MyCar \"Pool Lanes/Battery\"", "run 0.1");
        // The tank was 50 before the battery, so a battery adds 33 here; the pickups test shows it
        // capped at 100.
        Assert.Equal(83f, OBDAVIO_PlayerHandler.totalEnergy);
        // The needle turns from 40 degrees by 95 per full tank: 40 − 95 × 0.83 = −38.85, which
        // eulerAngles reports as 321.15.
        Assert.Equal(40f - 95f * 0.83f + 360f, Obj("Canvas/HUD/FuelMeter/Needle").transform.eulerAngles.z, 2);
        Assert.False(Obj("Canvas/HUD/FuelMeter/LowFuel").GetComponent<Image>().enabled);
        Do("set MyCar OBDAVIO_PlayerHandler.totalEnergy 24.9", "run 0.1");
        // 24.9 turns the low-fuel light on where 83 left it off.
        Assert.True(Obj("Canvas/HUD/FuelMeter/LowFuel").GetComponent<Image>().enabled);

        // With control back and almost nothing in the tank, half a second empties it and ends the
        // run.
        Do("call MyCar RCC_CarControllerV3.EnableController", "set MyCar OBDAVIO_PlayerHandler.totalEnergy 0.001", "run 0.5");
        Assert.True(Handler.isGameover);
        Assert.True(Obj("Canvas/GameOverCanvas/OutOfFuelImg").activeSelf);
        Assert.False(Obj("Canvas/HUD").activeSelf);
        // 4734 follows the score rule checked in the BestScore test: 2.345 km × 100 gives 234, 450
        // coins × 10 gives 4500; as the first run it is also the best and is saved.
        Assert.Equal("4734", PanelScore);
        Assert.Equal("4734", PanelBest);
        Assert.Equal(4734, PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void Boost_pickups_light_segments_and_the_key_boosts_for_as_many_seconds_as_the_level()
    {
        // Two boosts at 12 s do not light the key; the third lights it and segments 1 to 3,
        // segment 0 staying dark.
        Do("load Town_Highway", "run 12", "trigger MyCar \"Pool Lanes/Boost\"", "trigger MyCar \"Pool Lanes/Boost\"");
        var boost = Obj("Canvas/HUD/Boost").GetComponent<Boost>();
        Assert.False(boost.boostKeyOn.activeSelf);
        Do("trigger MyCar \"Pool Lanes/Boost\"");
        Assert.True(boost.boostKeyOn.activeSelf);
        Assert.Equal(new[] { false, true, true, true, false }, boost.boostCount.Take(5).Select(s => s.enabled));

        // Pressing the key raises the top speed to 150, shows the effect, spends the key and
        // disables the pickup's collider so it can't be collected during the boost.
        Do("call Canvas/HUD/Boost Boost.OnClickBoostKey", "run 0.5");
        var car = Car;
        Assert.Equal(OBDAVIO_PlayerHandler.BoostStatus.boost, car.boostStatus);
        Assert.Equal(150f, car.GetComponent<RCC_CarControllerV3>().maxspeed);
        Assert.True(car.boostEffect.activeSelf);
        Assert.False(boost.boostKeyOn.activeSelf);
        var pickup = Obj("Pool Lanes/Boost");
        Assert.False(pickup.GetComponent<BoxCollider>().enabled);

        // By 3.1 s after the press the boost is over, the counter is 0 and every segment is dark.
        Do("run 2.6");
        Assert.Equal(OBDAVIO_PlayerHandler.BoostStatus.normal, car.boostStatus);
        Assert.False(car.boostEffect.activeSelf);
        Assert.Equal(0, car.boost);
        Assert.All(boost.boostCount, s => Assert.False(s.enabled));

        // Twenty seconds later the pickup is live again and laid 1480 to 1500 m ahead of the car.
        Do("run 20");
        Assert.True(pickup.GetComponent<BoxCollider>().enabled);
        Assert.InRange(pickup.transform.position.z - car.transform.position.z, 1480f, 1500f);

        // A second full boost plays the boost sound at full volume.
        for (int i = 0; i < 3; i++) Do("trigger MyCar \"Pool Lanes/Boost\"");
        Do("call Canvas/HUD/Boost Boost.OnClickBoostKey", "run 0.1");
        Assert.True(car.carBoost.isPlaying);
        Assert.Equal(1f, car.carBoost.volume);
    }

    [Fact]
    public void Boost_is_full_at_19_and_its_light_blinks()
    {
        // Twenty pickups stop the counter at 19, play the full sound and light the last segment,
        // index 19.
        Do("load Town_Highway", "run 6");
        for (int i = 0; i < 20; i++) Do("trigger MyCar \"Pool Lanes/Boost\"");
        var boost = Obj("Canvas/HUD/Boost").GetComponent<Boost>();
        Assert.Equal(19, Car.boost);
        Assert.True(Car.boostFull.isPlaying);
        Assert.True(boost.boostCount[19].enabled);

        // The light is dark 0.75 s later and lit again 0.3 s after that, so it blinks.
        Do("run 0.75");
        Assert.Equal(0f, boost.boostLight.color.a);
        Do("run 0.3");
        Assert.Equal(1f, boost.boostLight.color.a);
    }

    [Fact]
    public void In_game_menu_pauses_resumes_restarts_continues_and_goes_to_the_menu()
    {
        // LeftGames 2 and music volume 0 are saved before the scene loads; by the time the menu
        // opens LeftGames has dropped to 1.
        PlayerPrefs.SetInt("LeftGames", 2);
        PlayerPrefs.SetInt("MusicsVolume", 0);
        Do("load Town_Highway", "run 2", "call Canvas OBDAVIO_MenuHandlerGameplay.OptionsMenu");
        Assert.Equal(1, PlayerPrefs.GetInt("LeftGames"));
        float z = Car.transform.position.z;
        // OptionsMenu pauses: time scale 0 keeps the car in place through a whole second, and
        // effects are muted at −80 dB.
        Do("run 1");
        Assert.True(Obj("Canvas/PauseMenu").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(z, Car.transform.position.z);
        Handler.effects.GetFloat("EffectsVolume", out float effects);
        Assert.Equal(-80f, effects);

        // A second call resumes at scale 1 and gives effects 0 dB back, while music stays at −80
        // because its saved volume is 0.
        Do("call Canvas OBDAVIO_MenuHandlerGameplay.OptionsMenu", "run 0.1");
        Assert.False(Obj("Canvas/PauseMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Handler.effects.GetFloat("EffectsVolume", out effects);
        Handler.musics.GetFloat("MusicsVolume", out float musics);
        Assert.Equal(0f, effects);
        Assert.Equal(-80f, musics);

        // ResetCar puts the car at 0, −5, 7 with no velocity.
        Do("call Canvas OBDAVIO_MenuHandlerGameplay.ResetCar");
        Assert.Equal(new Vector3(0f, -5f, 7f), Car.transform.position);
        Assert.Equal(Vector3.zero, Car.GetComponent<Rigidbody>().velocity);

        Do("set MyCar OBDAVIO_PlayerHandler.totalEnergy 0.001", "run 0.5");
        Assert.True(Handler.isGameover);
        // ContinueToGame after an empty tank gives control back and refills the tank, which one
        // second of driving has drawn just below 100.
        Do("call GameplayHandler OBDAVIO_GameplayHandler.ContinueToGame", "run 1");
        Assert.True(Car.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.InRange(OBDAVIO_PlayerHandler.totalEnergy, 99f, 99.999f);

        var first = Handler;
        // Restarting loads a new scene with a new handler and uses up the last left game.
        Do("call Canvas OBDAVIO_MenuHandlerGameplay.RestartScene", "run 0.1");
        Assert.NotSame(first, Handler);
        Assert.Equal(0, PlayerPrefs.GetInt("LeftGames"));

        // With no games left, restarting from the pause goes to scene 2 and opens the charger
        // dialog instead, unpaused.
        Do("call Canvas OBDAVIO_MenuHandlerGameplay.OptionsMenu", "call Canvas OBDAVIO_MenuHandlerGameplay.RestartScene", "run 0.1");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Obj("Canvas/PauseMenu").activeSelf);
        Assert.True(Obj("Canvas/ChargerDialog").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Do("call Canvas OBDAVIO_MenuHandlerGameplay.MainMenu", "run 0.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Pickups_do_what_their_tags_say()
    {
        // At 12 s each pickup is triggered in turn and its effect checked.
        Do("load Town_Highway", "run 12");
        var car = Car;
        var points = Obj("Canvas/HUD/Points/Text");
        Do("trigger MyCar \"Pool Lanes/TwentyFiveCoins\"");
        Assert.Equal(25f, car.totalCoins);
        Assert.Equal("+25", points.GetComponent<Text>().text);
        Assert.False(Obj("Pool Lanes/TwentyFiveCoins").activeSelf);
        Do("trigger MyCar \"Pool Lanes/FiveHundredCoins\"", "trigger MyCar \"Pool Lanes/HundredCoins\"");
        // 25 + 500 + 100 = 625; unlike the 25, the 100 pickup stays active and is moved 1500 m
        // ahead.
        Assert.Equal(625f, car.totalCoins);
        var hundred = Obj("Pool Lanes/HundredCoins");
        Assert.True(hundred.activeSelf);
        Assert.Equal(car.transform.position.z + 1500f, hundred.transform.position.z);
        // The "+25" text hides again within 1.1 s.
        Do("run 1.1");
        Assert.False(points.activeSelf);

        // 80 plus a battery would pass 100, so the tank stops at 100.
        Do("set MyCar OBDAVIO_PlayerHandler.totalEnergy 80", "trigger MyCar \"Pool Lanes/Battery\"", "run 0.02");
        Assert.Equal(100f, OBDAVIO_PlayerHandler.totalEnergy);

        // The chunk is switched on first so its trigger has something to turn off; the wreck is
        // gone by the next frame.
        Do("active \"DamagedCarSpawner/Chunk 0\" on", "trigger MyCar \"DamagedCarSpawner/Chunk 0/Trigger\"", "trigger MyCar \"Pool Lanes/Wreck/Chunk2\"", "trigger MyCar \"Pool Lanes/Barrel\"");
        Assert.False(Obj("DamagedCarSpawner/Chunk 0").activeSelf);
        Do("run 0.02");
        Assert.Null(Obj("Pool Lanes/Wreck"));
        // Health is 5, one below the 6 the traffic test starts from.
        Assert.Equal(5, car.health);

        float x = car.transform.position.x;
        // Slip sets directionHole to Right and pushes the car to a larger x.
        Do("trigger MyCar \"Pool Lanes/Slip\"", "run 0.2");
        Assert.Equal("Right", car.GetComponent<RCC_CarControllerV3>().directionHole);
        Assert.True(car.transform.position.x > x);

        // MagicBox adds 5000 coins and ends the run; the score is distance × 100 plus 5625 × 10 =
        // 56250, and as the first run it is the best.
        Do("trigger MyCar \"Pool Lanes/MagicBox\"", "run 0.1");
        Assert.Equal(5625f, car.totalCoins);
        Assert.False(car.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(Obj("Canvas/GameOverCanvas").activeSelf);
        Assert.Equal(((int)(Gui.distanceDBL * 100) + 56250).ToString(), PanelScore);
        Assert.Equal(PanelScore, PlayerPrefs.GetInt("BestScore").ToString());
    }

    [Fact]
    public void Traffic_hits_damage_the_car_repair_after_boosts_and_explode_it_at_zero()
    {
        // timeToNextLevel 100 keeps the level fixed throughout. A hit at 9 leaves health at 6.
        Do("load Town_Highway", "set GameplayHandler OBDAVIO_GameplayHandler.timeToNextLevel 100", "run 6",
           "collide MyCar \"Traffic Pooling/Traffic Car 0\" 9");
        var car = Car;
        Assert.Equal(6, car.health);
        // At 20 a hit costs one point, turns lamp 5 off and shakes the camera.
        Do("collide MyCar \"Traffic Pooling/Traffic Car 0\" 20", "run 0.1");
        Assert.Equal(5, car.health);
        Assert.False(Obj("Canvas/HUD/Damage/Lamp5").activeSelf);
        Assert.NotEqual(Vector3.zero, Obj("VehicleCamera/Main Camera").transform.localPosition);
        // A second hit within about a second costs nothing, and the shake has ended by then.
        Do("run 1", "collide MyCar \"Traffic Pooling/Traffic Car 1\" 20");
        Assert.Equal(5, car.health);
        Assert.Equal(Vector3.zero, Obj("VehicleCamera/Main Camera").transform.localPosition);

        // Hits 5 to 6 s apart each cost a point: 4 brings the first smoke, 2 swaps it for the
        // second, the alarm and the cracked glass.
        Do("run 5", "collide MyCar \"Traffic Pooling/Traffic Car 0\" 20");
        Assert.True(car.damageSmoke1.activeSelf);
        Do("run 6", "collide MyCar \"Traffic Pooling/Traffic Car 0\" 20", "run 6", "collide MyCar \"Traffic Pooling/Traffic Car 0\" 20");
        Assert.Equal(2, car.health);
        Assert.False(car.damageSmoke1.activeSelf);
        Assert.True(car.damageSmoke2.activeSelf);
        Assert.True(car.healthAlarm.isPlaying);
        Assert.True(Obj("Canvas/HUD/Damage/GlassSpeed2").activeSelf);

        // Five boosts repair the car to 6, clearing the smoke and lighting all six lamps.
        Do("run 6");
        for (int i = 0; i < 5; i++) Do("trigger MyCar \"Pool Lanes/Boost\"");
        Assert.Equal(6, car.health);
        Assert.False(car.damageSmoke2.activeSelf);
        Assert.All(Enumerable.Range(0, 6), i => Assert.True(Obj("Canvas/HUD/Damage/Lamp" + i).activeSelf));

        // At 1 health a hit explodes the car, burns the body texture and ends the run; 5.5 s later
        // the game-over loop is playing.
        Do("run 6", "set MyCar OBDAVIO_PlayerHandler.health 1", "collide MyCar \"Traffic Pooling/Traffic Car 0\" 20", "run 0.1");
        Assert.True(car.explosionEffect.activeSelf);
        Assert.Equal("burnt body", car.body.GetComponent<Renderer>().material.mainTexture.name);
        Assert.True(Obj("Canvas/GameOverCanvas/GameOverImg").activeSelf);
        Assert.Equal(PlayerPrefs.GetInt("BestScore").ToString(), PanelScore);
        Do("run 5.5");
        Assert.True(Handler.stateGameoverLoop.isPlaying);

        // A hit on a chunk explodes a freshly loaded car at once.
        Do("load Town_Highway", "run 6", "collide MyCar \"DamagedCarSpawner/Chunk 0\" 20", "run 0.1");
        Assert.True(Car.explosionEffect.activeSelf);
        Assert.True(Handler.isGameover);
        Assert.True(Obj("Canvas/GameOverCanvas/GameOverImg").activeSelf);

        // So does a barrel at 1 health.
        Do("load Town_Highway", "run 6", "set MyCar OBDAVIO_PlayerHandler.health 1", "trigger MyCar \"Pool Lanes/Barrel\"", "run 0.1");
        Assert.True(Car.explosionEffect.activeSelf);
        Assert.True(Handler.isGameover);
    }

    [Fact]
    public void An_odd_level_sends_the_wave_which_blasts_the_car_unless_the_level_passes_or_the_car_boosts_away()
    {
        // Levels of 30, 15 and 30 s put the car in level 1 at 31 s, which raises the alarm; the
        // wave moves from 36 s and has stopped by 60 s, after level 2 began at 45 s, without
        // catching the car.
        Do("load Town_Highway", "set GameplayHandler OBDAVIO_GameplayHandler.timeToNextLevel 30,15,30", "run 31");
        var wave = Obj("WaveExplosion").GetComponent<WaveExplosion>();
        Assert.True(wave.alarmLights.activeSelf);
        Assert.True(Handler.waveAlarmEffect.isPlaying);
        Do("run 5");
        Assert.True(wave.isWaveMoving);
        Do("run 24");
        Assert.False(wave.isWaveMoving);
        Assert.False(wave.alarmLights.activeSelf);
        Assert.False(Handler.isGameover);

        // 30 m behind, closing at speedDiff 5 km/h: caught about 21.6 s after it starts moving at 35 s.
        Do("load Town_Highway", "run 56");
        Assert.False(Handler.isGameover);
        Do("run 1.5");
        Assert.True(Handler.isGameover);
        Assert.True(Obj("Canvas/GameOverCanvas/ExplosionImg").activeSelf);
        // The wave's game over shows the explosion image and sets the panel's mode to 3.
        Assert.Equal(3, Obj("Canvas/GameOverCanvas/GameOverPanel").GetComponent<OBDAVIO_GameOverPanel>().mode);
        Assert.Equal(PlayerPrefs.GetInt("BestScore").ToString(), PanelBest);

        // A boost pressed at 36 s, as the wave sets off, carries the car more than 30 m clear of
        // it 23 s later.
        Do("load Town_Highway", "run 31");
        for (int i = 0; i < 5; i++) Do("trigger MyCar \"Pool Lanes/Boost\"");
        Do("run 5", "call Canvas/HUD/Boost Boost.OnClickBoostKey", "run 23");
        Assert.False(Handler.isGameover);
        Assert.True(Obj("WaveExplosion").transform.position.z < Car.transform.position.z - 30f);
    }

    [Fact]
    public void A_higher_score_raises_BestScore_a_lower_one_keeps_it_and_coins_add_up()
    {
        // Ends a run by draining the tank after the given seconds and checks the panel: distance ×
        // 100 plus coins × 10, each truncated to an int.
        int EndRunAfter(int seconds)
        {
            Do("load Town_Highway", "run " + seconds, "set MyCar OBDAVIO_PlayerHandler.totalEnergy 0.001", "run 0.5");
            Assert.Equal(((int)(Gui.distanceDBL * 100) + (int)(Car.totalCoins * 10)).ToString(), PanelScore);
            return int.Parse(PanelScore);
        }

        // Each call reloads the scene, so Car and Gui read the new run; a 10 s run scores below
        // the 30 s one and keeps the best, a 50 s run raises it, and PlayerCoins sums the coins of
        // all three.
        int first = EndRunAfter(30);
        float coins = Car.totalCoins;
        Assert.Equal(first, PlayerPrefs.GetInt("BestScore"));
        int second = EndRunAfter(10);
        Assert.True(second < first);
        Assert.Equal(first.ToString(), PanelBest);
        Assert.Equal(first, PlayerPrefs.GetInt("BestScore"));
        coins += Car.totalCoins;
        int third = EndRunAfter(50);
        Assert.True(third > first);
        Assert.Equal(third.ToString(), PanelBest);
        Assert.Equal(third, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(coins, PlayerPrefs.GetFloat("PlayerCoins"));
    }

    [Fact]
    public void The_HUD_shows_a_score_past_99999_as_99999()
    {
        // 123456 coins put the score far past 99999, and both score rows stop at 99999.
        Do("load Town_Highway", "run 4", "set MyCar OBDAVIO_PlayerHandler.totalCoins 123456", "run 0.1");
        Assert.Equal("99999", Shown(Gui.integerPlacesScore));
        Assert.Equal("99999", Shown(Obj("Canvas/HUD/Score").GetComponent<ScoreController>().integerPlaces));
    }

    [Fact]
    public void A_second_HUD_or_chunk_spawner_leaves_the_first_one_the_instance()
    {
        // A second GUIController and DamagedCarSpawner added at runtime leave instance pointing at
        // the scene's own.
        Do("load Town_Highway", "run 1", "new GUI2", "add GUI2 GUIController", "new Spawner2", "add Spawner2 DamagedCarSpawner", "run 0.1");
        Assert.Same(Gui, GUIController.instance);
        Assert.Same(Obj("DamagedCarSpawner").GetComponent<DamagedCarSpawner>(), DamagedCarSpawner.instance);
    }

    [Fact]
    public void GUIController_lamps_all_go_out_when_the_speed_drops_to_0()
    {
        // Built bare with 17 lamps all off; three Changer calls at 50 and three at 0 end with
        // every lamp off.
        var gui = new GameObject("Gui").AddComponent<GUIController>();
        gui.lamps = Enumerable.Range(0, 17).Select(i => new GameObject("Lamp" + i).AddComponent<Image>()).ToArray();
        foreach (var lamp in gui.lamps) lamp.enabled = false;
        gui.speedometerSpeed = 50f;
        for (int i = 0; i < 3; i++) gui.Changer();
        gui.speedometerSpeed = 0f;
        for (int i = 0; i < 3; i++) gui.Changer();
        Assert.All(gui.lamps, l => Assert.False(l.enabled));
    }

    [Fact]
    public void In_an_online_race_a_rivals_car_leaves_the_local_tank_alone()
    {
        // The finally block puts the static online flag and the loopback back so later tests run
        // offline.
        MainMenuController.isOnline = true;
        PhotonNetwork.ResetLoopback();
        try
        {
            Do("load Town_Highway", "run 0.1", "call Canvas/Online_Panel/Run RunCancleCommand.click", "run 0.1", "event 28 1");
            // The rival's car as Photon places it here: a copy of the same prefab, handler and all.
            Object.Instantiate(Resources.Load<GameObject>("Rebel_Org_multiplayer")).GetComponent<PhotonView>().viewID = 2001;
            Do("event 10 [{'id':'1','name':'Player','interval':1},{'id':'2','name':'Rival','interval':2}]",
               "event 14 12", "run 1", "event 13", "run 4", "event 29");
            // The shared static tank loses 5 in 5 s, one unit a second, with the rival's car in
            // the scene.
            float tank = OBDAVIO_PlayerHandler.totalEnergy;
            Do("run 5");
            Assert.Equal(5f, tank - OBDAVIO_PlayerHandler.totalEnergy, 1);
        }
        finally
        {
            MainMenuController.isOnline = false;
            PhotonNetwork.ResetLoopback();
        }
    }

    [Fact]
    public void DamagedCarSpawner_drops_smoke_ahead_of_a_fast_car_and_lays_chunks_70_m_apart_above_200()
    {
        // At level speed 250 smoke appears within 1.1 s at one of four lane x values, 385 to 500 m
        // ahead.
        Do("load Town_Highway", "set GameplayHandler OBDAVIO_GameplayHandler.levelSpeed 250", "run 1.1");
        var smoke = Obj("Smoke(Clone)").transform.position;
        Assert.Contains(smoke.x, new[] { -18f, 19f, -50f, 45f });
        Assert.InRange(smoke.z - Car.transform.position.z, 385f, 500f);

        // By 30.1 s one chunk lies on the centre line at height −0.8, 290 to 300 m ahead; 3 s
        // later a second lies 70 m beyond it.
        Do("run 29");
        var chunks = Obj("DamagedCarSpawner").transform.Cast<Transform>();
        var first = Assert.Single(chunks, c => c.gameObject.activeSelf).position;
        Assert.Equal(new Vector2(0f, -0.8f), new Vector2(first.x, first.y));
        Assert.InRange(first.z - Car.transform.position.z, 290f, 300f);
        Do("run 3");
        var placed = chunks.Where(c => c.gameObject.activeSelf).Select(c => c.position.z).OrderBy(z => z).ToArray();
        Assert.Equal(new[] { first.z, first.z + 70f }, placed);
    }
}
