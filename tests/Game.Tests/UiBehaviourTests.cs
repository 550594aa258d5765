/*
 * Tests small UI and scene behaviours by building objects with console-style commands, calling
 * their handlers directly, and checking colours, active flags, scene loads, PlayerPrefs and
 * sprites. Scenes are registered in SceneRegistry with a builder callback, so a load shows up
 * through a counter or through a root object the builder creates. Assets are supplied through
 * Resources.Register, which lets the set commands refer to them by path. The charge-timer tests
 * write LeftGames, TimeToChest and LastChestOpen before placing the component, and they use real
 * sleeps because the component measures elapsed time against DateTime.Now ticks.
 */
using System;
using System.Linq;
using System.Threading;
using ExitGames.UtilityScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UiBehaviourTests : GameTest
{
    /// <summary>
    /// The sprite is named after its path, so a test can tell which sprite an Image shows by
    /// comparing names.
    /// </summary>
    static Sprite RegisterSprite(string path)
    {
        var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = path;
        return Resources.Register(path, sprite);
    }

    [Fact]
    public void TextButtonTransition_colours_the_text_on_hover_and_restores_it_on_exit()
    {
        // The short run lets the component start before the pointer handlers are called.
        Do("new Label", "add Label TextButtonTransition",
           "set Label TextButtonTransition.NormalColor 0,1,0", "set Label TextButtonTransition.HoverColor 1,0,0", "run 0.02");
        var text = Obj("Label").GetComponent<Text>();

        // The handlers are called with null event data, so they must not need it.
        Do("call Label TextButtonTransition.OnPointerEnter null");
        Assert.Equal(new Color(1, 0, 0), text.color);

        Do("call Label TextButtonTransition.OnPointerExit null");
        Assert.Equal(new Color(0, 1, 0), text.color);
    }

    [Fact]
    public void ButtonInsideScrollList_holds_the_parent_scroll_while_pressed()
    {
        // Row is a child of List, so the button can find the ScrollRect above it. The starting
        // velocity of 0,300 makes the zeroing on press visible.
        Do("new List", "add List ScrollRect", "set List ScrollRect.velocity 0,300",
           "new List/Row", "add List/Row ButtonInsideScrollList", "run 0.02");
        var scroll = Obj("List").GetComponent<ScrollRect>();

        Do("call List/Row ButtonInsideScrollList.OnPointerDown null");
        Assert.False(scroll.enabled);
        Assert.Equal(Vector2.zero, scroll.velocity);

        Do("call List/Row ButtonInsideScrollList.OnPointerUp null");
        Assert.True(scroll.enabled);
    }

    [Fact]
    public void ButtonInsideScrollList_outside_a_scroll_list_does_nothing()
    {
        // Here there is no ScrollRect parent. The test passes only if the console output contains
        // no error.
        Do("new Row", "add Row ButtonInsideScrollList", "run 0.02",
           "call Row ButtonInsideScrollList.OnPointerDown null", "call Row ButtonInsideScrollList.OnPointerUp null");

        Assert.DoesNotContain("error:", Output.ToString());
    }

    [Fact]
    public void UIBlur_gives_its_own_material_with_the_current_blur_size()
    {
        // The shader is registered under a path so the set command can resolve it. Assert.Same
        // then proves the material uses that exact instance.
        var shader = Resources.Register("shaders/blur", new Shader());
        Do("new Panel", "add Panel UIBlur", "set Panel UIBlur._shader shaders/blur", "set Panel UIBlur.blurSize 3", "run 0.02");
        var blur = Obj("Panel").GetComponent<UIBlur>();

        var material = blur.GetModifiedMaterial(null);
        Assert.Same(shader, material.shader);
        Assert.Equal(3f, material.GetFloat("_blurSizeXY"));

        // A blurSize changed after the first material is reflected in the next one, so the value
        // is read again on every call.
        Do("set Panel UIBlur.blurSize 7.5", "run 0.02");
        Assert.Equal(7.5f, blur.GetModifiedMaterial(null).GetFloat("_blurSizeXY"));
    }

    [Fact]
    public void QuitOnEscapeOrBack_quits_on_Escape()
    {
        Do("new Quitter", "add Quitter QuitOnEscapeOrBack", "run 0.1");
        // The test first confirms the app is not quitting, so the later true can only come from
        // the Escape key.
        Assert.False(Application.isQuitting);

        Do("key Escape", "run 0.1");

        Assert.True(Application.isQuitting);
        Assert.True(Host.Quit);
    }

    [Fact]
    public void backResult_reloads_the_current_scene_on_Escape()
    {
        int builds = 0;
        // The builder counts each build of scene 20. The count is 1 after the load and 2 after
        // Escape reloads the scene.
        SceneRegistry.Register(20, "ResultTest", () => builds++);
        Do("load 20", "new Back", "add Back backResult", "run 0.1");
        Assert.Equal(1, builds);

        Do("key Escape", "run 0.1");

        Assert.Equal(2, builds);
        Assert.Equal(20, SceneManager.GetActiveScene().buildIndex);
        // Back was added after the load, so the rebuilt scene no longer contains it.
        Assert.Null(Obj("Back"));
    }

    [Fact]
    public void Koniec_Menu_button_loads_the_Menu_scene()
    {
        // MenuRoot appears only when scene 1 is built, so its absence before the button press and
        // its presence after prove the load.
        SceneRegistry.Register(1, "Menu", () => new GameObject("MenuRoot"));
        Do("new End", "add End Koniec", "run 0.1");
        Assert.Null(Obj("MenuRoot"));

        Do("gui Menu", "run 0.1");

        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.NotNull(Obj("MenuRoot"));
        Assert.Null(Obj("End"));
    }

    [Fact]
    public void GameoverManager_exit_loads_the_menu_scene_1()
    {
        SceneRegistry.Register(1, "Menu", () => new GameObject("MenuRoot"));
        Do("new Gameover", "add Gameover GameoverManager", "run 0.02");

        Do("call Gameover GameoverManager.Exit_Wifi_panel", "run 0.02");

        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Obj("MenuRoot"));
    }

    [Fact]
    public void OBDAVIO_Error_shows_its_content_with_the_message()
    {
        // Content starts inactive, so the later check shows that ShowError activates it.
        Do("new Error", "new Error/Content", "active Error/Content off", "new Error/Content/Info", "add Error/Content/Info Text",
           "add Error OBDAVIO_Error",
           "set Error OBDAVIO_Error.content Error/Content",
           "set Error OBDAVIO_Error.infoText Error/Content/Info", "run 0.02");

        // The static Instance has been set by the time the 0.02 s run finishes.
        OBDAVIO_Error.Instance.ShowError("Not enough coins", OBDAVIO_Error.ErrorType.NotEnoughCoins);

        Assert.True(Obj("Error/Content").activeInHierarchy);
        Assert.Equal("Not enough coins", Obj("Error/Content/Info").GetComponent<Text>().text);
    }

    [Fact]
    public void OBDAVIO_ExplosionPanel_shows_title_and_score()
    {
        Do("new Explosion", "new Explosion/Title", "add Explosion/Title Text", "new Explosion/Score", "add Explosion/Score Text",
           "add Explosion OBDAVIO_ExplosionPanel",
           "set Explosion OBDAVIO_ExplosionPanel.titleText Explosion/Title",
           "set Explosion OBDAVIO_ExplosionPanel.scoreText Explosion/Score", "run 0.02");

        OBDAVIO_ExplosionPanel.Instance.Show("Boom", 1250);

        Assert.Equal("Boom", Obj("Explosion/Title").GetComponent<Text>().text);
        // The score is shown as plain digits: 1250 becomes "1250".
        Assert.Equal("1250", Obj("Explosion/Score").GetComponent<Text>().text);
    }

    [Fact]
    public void EndClosePanel_leaves_the_panel_open_outside_scenes_0_and_3()
    {
        // Index 2 lies outside scenes 0 and 3, where the panel is expected to stay open.
        SceneRegistry.Register(2, "Town_Highway", () => { });
        Do("load 2", "new ClosePanel", "add ClosePanel Animator", "run 0.02");
        var animator = Obj("ClosePanel").GetComponent<Animator>();
        // Only the Close state carries the EndClosePanel behaviour, while Idle has none.
        animator.AddState("Close", null, ScriptableObject.CreateInstance<EndClosePanel>());
        animator.AddState("Idle", null);

        Do("call ClosePanel Animator.Play Idle");
        Assert.True(Obj("ClosePanel").activeSelf);
    }

    [Fact]
    public void FillTest_counts_down_whole_seconds_and_fills_the_slider_every_1_8_seconds()
    {
        Do("new Clock", "add Clock Text", "new Fill", "add Fill Slider", "add Fill FillTest", "set Fill FillTest.timer Clock");

        Do("run 3.9");

        // After 3.9 s, two 1.8 s fill steps have passed, at 1.8 s and 3.6 s. The slider is
        // compared to 0.03 at four decimal places.
        Assert.Equal("176", Obj("Clock").GetComponent<Text>().text);
        Assert.Equal(0.03f, Obj("Fill").GetComponent<Slider>().value, 4);
    }

    [Fact]
    public void SceneActivator_hides_the_field_and_keeps_the_menu()
    {
        Do("new Soccer", "new Menu", "new Field", "add Soccer SceneActivator",
           "set Soccer SceneActivator.SoccerMenu Menu", "set Soccer SceneActivator.SoccerField Field", "run 0.02");

        Assert.Same(Obj("Soccer").GetComponent<SceneActivator>(), SceneActivator.instance);
        Assert.False(Obj("Field").activeSelf);
        Assert.True(Obj("Menu").activeSelf);
    }

    [Fact]
    public void LanguageSpecificTextureDB_Instance_finds_the_scene_database()
    {
        var persian = Resources.Register("fonts/persian", new Font());
        // The instance is null before any database object exists in the scene.
        Assert.Null(LanguageSpecificTextureDB.Instance);

        Do("new Texts", "add Texts LanguageSpecificTextureDB", "set Texts LanguageSpecificTextureDB.PersianFont fonts/persian", "run 0.02");

        Assert.Same(Obj("Texts").GetComponent<LanguageSpecificTextureDB>(), LanguageSpecificTextureDB.Instance);
        Assert.Same(persian, LanguageSpecificTextureDB.Instance.PersianFont);
    }

    /// <summary>
    /// Builds a panel with Low, Medium and High Image children and wires them into InGameQuality.
    /// The short run lets the component start and set the first highlight.
    /// </summary>
    void PlaceQualityPanel(string root)
    {
        Do("new " + root,
           "new " + root + "/Low", "add " + root + "/Low Image",
           "new " + root + "/Medium", "add " + root + "/Medium Image",
           "new " + root + "/High", "add " + root + "/High Image",
           "add " + root + " InGameQuality",
           "set " + root + " InGameQuality.low " + root + "/Low",
           "set " + root + " InGameQuality.medium " + root + "/Medium",
           "set " + root + " InGameQuality.high " + root + "/High",
           "run 0.02");
    }

    static bool[] Highlighted(string root)
    {
        // A choice counts as highlighted when its Image is enabled. Results are in Low, Medium,
        // High order.
        return new[] { "Low", "Medium", "High" }.Select(n => Obj(root + "/" + n).GetComponent<Image>().enabled).ToArray();
    }

    [Fact]
    public void InGameQuality_buttons_store_and_apply_the_quality_and_highlight_the_choice()
    {
        PlaceQualityPanel("Quality");

        Do("call Quality InGameQuality.OnClickMediumButton");
        // Medium is stored as 1, both in PlayerPrefs and in QualitySettings.
        Assert.Equal(1, PlayerPrefs.GetInt("QualityLevel"));
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(new[] { false, true, false }, Highlighted("Quality"));

        Do("call Quality InGameQuality.OnClickHighButton");
        Assert.Equal(2, PlayerPrefs.GetInt("QualityLevel"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(new[] { false, false, true }, Highlighted("Quality"));
    }

    [Fact]
    public void InGameQuality_start_highlights_the_saved_quality_and_low_on_a_first_run()
    {
        PlaceQualityPanel("First");
        // With no QualityLevel saved, start highlights Low.
        Assert.Equal(new[] { true, false, false }, Highlighted("First"));

        // Saving 1 before placing the second panel shows that start reads the saved level.
        PlayerPrefs.SetInt("QualityLevel", 1);
        PlaceQualityPanel("Saved");
        Assert.Equal(new[] { false, true, false }, Highlighted("Saved"));
    }

    /// <summary>
    /// These are the six icon objects. The same list is assigned to three array fields below.
    /// </summary>
    const string Icons = "Charges/Icon0,Charges/Icon1,Charges/Icon2,Charges/Icon3,Charges/Icon4,Charges/Icon5";

    void SaveCharges(int left, float roundTimeMs, double msSinceLastCharge)
    {
        PlayerPrefs.SetInt("LeftGames", left);
        PlayerPrefs.SetFloat("TimeToChest", roundTimeMs);
        // LastChestOpen holds a tick count as a string, set the given time in the past. For
        // example, 25 minutes is 1,500,000 ms, which is 15,000,000,000 ticks earlier at 10,000
        // ticks per ms.
        PlayerPrefs.SetString("LastChestOpen", (DateTime.Now.Ticks - (long)(msSinceLastCharge * TimeSpan.TicksPerMillisecond)).ToString());
    }

    GameChargeTimer PlaceChargeTimer(float roundTimeMs)
    {
        RegisterSprite("charge/on");
        RegisterSprite("charge/off");
        Do("new Charges", "new Charges/Timer", "add Charges/Timer Text", "new Charges/Left", "add Charges/Left Text");
        // Each of the six icons gets an Image and a ParticleSystem.
        for (int i = 0; i < 6; i++) Do("new Charges/Icon" + i, "add Charges/Icon" + i + " Image", "add Charges/Icon" + i + " ParticleSystem");
        Do("add Charges GameChargeTimer",
           "set Charges GameChargeTimer.chargeTimer Charges/Timer",
           "set Charges GameChargeTimer.leftGames Charges/Left",
           "set Charges GameChargeTimer.chargeSprites " + Icons,
           "set Charges GameChargeTimer.chargeEffectOn " + Icons,
           "set Charges GameChargeTimer.ChargeEffectOff " + Icons,
           "set Charges GameChargeTimer.timerOn charge/on",
           "set Charges GameChargeTimer.timerOff charge/off",
           "set Charges GameChargeTimer.roundTime " + roundTimeMs.ToString(System.Globalization.CultureInfo.InvariantCulture),
           "run 0.02");
        return Obj("Charges").GetComponent<GameChargeTimer>();
    }

    static string[] IconSprites()
    {
        return Enumerable.Range(0, 6).Select(i => Obj("Charges/Icon" + i).GetComponent<Image>().sprite.name).ToArray();
    }

    static string TimerText() { return Obj("Charges/Timer").GetComponent<Text>().text; }

    [Fact]
    public void GameChargeTimer_credits_one_charge_per_round_spent_closed_and_counts_down_the_next()
    {
        // A 10-minute round with 25 minutes elapsed credits two whole rounds, so 3 charges become
        // 5 and only the sixth icon shows off.
        SaveCharges(3, 600000f, 25 * 60 * 1000);

        var timer = PlaceChargeTimer(600000f);

        Assert.Equal(5, PlayerPrefs.GetInt("LeftGames"));
        Assert.Equal("5", Obj("Charges/Left").GetComponent<Text>().text);
        Assert.Equal(new[] { "charge/on", "charge/on", "charge/on", "charge/on", "charge/on", "charge/off" }, IconSprites());
        Assert.False(timer.chargeIsFull);
        // The minutes may read 09 or 10, depending on how much time passes before the text is
        // checked.
        Assert.Matches(@"^0h (09|10)m \d\ds$", TimerText());
    }

    [Fact]
    public void GameChargeTimer_countdown_reads_hours_minutes_seconds()
    {
        // The remaining time is 3,725,450 ms, which is 3,600,000 + 120,000 + 5,450, or 1 h 2 min
        // 5.45 s. The seconds read 05, or 04 once a little time has passed.
        SaveCharges(5, 7200000f, 7200000 - 3725450);

        PlaceChargeTimer(7200000f);

        Assert.Matches(@"^1h 02m 0[45]s$", TimerText());
    }

    [Fact]
    public void GameChargeTimer_refills_while_running_and_stops_at_six()
    {
        // With a 200 ms round and a 500 ms sleep, two rounds pass, yet the count goes only from 5
        // to 6.
        SaveCharges(5, 200f, 0);
        var timer = PlaceChargeTimer(200f);

        Thread.Sleep(500);
        Do("run 0.02");

        Assert.Equal(6, PlayerPrefs.GetInt("LeftGames"));
        Assert.True(timer.chargeIsFull);
        // Once the charges are full, the countdown text is emptied.
        Assert.Equal("", TimerText());
        Assert.All(IconSprites(), s => Assert.Equal("charge/on", s));
    }

    [Fact]
    public void GameChargeTimer_recharge_stops_at_six_and_the_next_spend_waits_a_full_round()
    {
        SaveCharges(4, 1000f, 0);
        PlaceChargeTimer(1000f);

        // Three recharges starting from 4 stop at 6.
        for (int i = 0; i < 3; i++) Do("call Charges GameChargeTimer.RechargeGame");
        Assert.Equal(6, PlayerPrefs.GetInt("LeftGames"));

        // The sleep is longer than one round. Spending afterwards still leaves 5, so no charge was
        // credited for the time spent full.
        Thread.Sleep(1200);
        // The spend goes through the static count in PrefsManager. After the next update,
        // PlayerPrefs shows the lower value.
        PrefsManager.leftgames--;
        Do("run 0.02");
        Assert.Equal(5, PlayerPrefs.GetInt("LeftGames"));
    }
}
