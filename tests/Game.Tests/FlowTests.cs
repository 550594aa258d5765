/*
 * Drives whole scenes through launch, the tutorial pages, the menu panels, the play-charge meter
 * and the options, asserting on the active scene, UI objects and stored PlayerPrefs. The
 * constructor registers every scene so that "load" commands work in each test. Menu-page paths are
 * built from quoted constants, and the helpers read charge labels, fragment sprites and the camera
 * position. Several tests set static fields or preferences before loading a scene, so the state
 * they set up is already in place when the scene starts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FlowTests : GameTest
{
    /// <summary>
    /// Menu opens a double quote that each derived constant closes, because "UI Root" contains a
    /// space. Page takes the same path unquoted.
    /// </summary>
    const string Menu = "\"UI Root/MenuManager/";
    const string Main = Menu + "MainMenuPrefab\"";
    const string Options = Menu + "Options_Menu\"";
    const string Controls = Menu + "Controls_Panel\"";

    public FlowTests()
    {
        Scenes.RegisterAll();
    }

    static string Scene() { return SceneManager.GetActiveScene().name; }
    static GameObject Page(string name) { return Obj("UI Root/MenuManager/" + name); }
    /// <summary>
    /// Returns the charge label's text, for example "2/6" for two charges out of six.
    /// </summary>
    static string Remain() { return Page("MainMenuPrefab/Charges/remain").GetComponent<UILabel>().text; }
    static string[] Fragments()
    {
        // Returns the sprite names of fragments 1 to 6 in order. In these tests "charge_on" marks
        // each available charge and "charge_off" each missing one.
        return Enumerable.Range(1, 6).Select(i => Page("MainMenuPrefab/Charges/viedoChargeFragment" + i).GetComponent<UI2DSprite>().sprite2D.name).ToArray();
    }
    static string[] Click(string button)
    {
        // Sets the pressed button's ClickType, fires the shared Pre_Next click handler and waits
        // 0.6 s. Callers append further commands as needed.
        return new[] { "call Canvas/Buttons/" + button + " ClickType.Type", "call Canvas/Buttons Pre_Next.Click", "run 0.6" };
    }
    static float CameraX() { return Obj("Main Camera").transform.localPosition.x; }

    [Fact]
    public void Launch_sends_a_first_run_to_the_tutorial_and_a_later_run_to_the_menu()
    {
        // Without the tutorialShowed preference, launch goes to the tutorial. Once it is set to 1,
        // the same launch goes to the menu.
        Do("load Start", "run 0.1");
        Assert.Equal("Tutorial", Scene());

        PlayerPrefs.SetInt("tutorialShowed", 1);
        Do("load Start", "run 0.1");
        Assert.Equal("Menu", Scene());
    }

    [Fact]
    public void Tutorial_pages_go_forward_and_back_and_the_last_next_marks_it_shown_with_6_charges()
    {
        // Charges start at 0 so that the final Next can be seen setting them to 6.
        PrefsManager.leftgames = 0;
        Do("load Start", "run 0.1");
        Assert.Equal("Tutorial page 1", Obj("Canvas/Page1/Caption/Text/Shadow").GetComponent<Text>().text);
        Do(Click("Next"));
        // Leaving page 1 starts the fade-out on its caption and shadow, shows page 2 at once, and
        // hides Next until the move is done.
        Assert.True(Obj("Canvas/Page1/Caption/Text").GetComponent<Animator>().GetBool("FadeOut"));
        Assert.True(Obj("Canvas/Page1/Caption/Text/Shadow").GetComponent<Animator>().GetBool("FadeOut"));
        Assert.True(Obj("Canvas/Page2").activeSelf);
        Assert.False(Obj("Canvas/Buttons/Next").activeSelf);

        Do("run 2");
        Assert.False(Obj("Canvas/Page1").activeSelf);
        // The camera x for each page is expected to be 0.1, 4.63 and 16.5 for pages 1, 2 and 4.
        Assert.Equal(4.63f, CameraX(), 3);
        Assert.True(Obj("Canvas/Buttons/Next").activeSelf);
        Assert.True(Obj("Canvas/Buttons/Previous").activeSelf);

        Do(Click("Previous"));
        Do("run 2");
        Assert.True(Obj("Canvas/Page1").activeSelf);
        Assert.False(Obj("Canvas/Page2").activeSelf);
        Assert.Equal(0.1f, CameraX(), 3);
        Assert.False(Obj("Canvas/Buttons/Previous").activeSelf);

        // Three Next clicks, each followed by 2 s, move from page 1 to page 4.
        for (int i = 0; i < 3; i++) Do(Click("Next").Append("run 2").ToArray());
        Assert.True(Obj("Canvas/Page4").activeSelf);
        Assert.Equal(16.5f, CameraX(), 3);

        // Next on the last page stores tutorialShowed = 1 and LeftGames = 6, and loads the menu.
        Do(Click("Next"));
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialShowed"));
        Assert.Equal(6, PlayerPrefs.GetInt("LeftGames"));
        Assert.Equal("Menu", Scene());
    }

    [Fact]
    public void Tutorial_escape_opens_the_close_panel_and_staying_plays_PopupBack_which_hides_it()
    {
        Do("load Tutorial", "run 0.1", "key Escape", "run 0.1");
        Assert.True(Obj("Canvas/ClosePanel").activeSelf);

        // Passing false to CloseGame means staying: PopupBack must play and the application must
        // not quit.
        Do("call Canvas/Buttons Pre_Next.CloseGame false");
        Assert.True(Obj("Canvas/ClosePanel").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PopupBack"));
        Assert.False(Application.isQuitting);
        Do("run 1");
        Assert.False(Obj("Canvas/ClosePanel").activeSelf);
    }

    [Fact]
    public void First_login_guest_shows_the_menu_buttons_and_sign_up_leads_to_registration_and_activation()
    {
        // After 1.1 s the first-login panel is still visible. By 1.6 s it is hidden and the
        // register panel is shown.
        Do("load Menu", "run 0.1", "call " + Menu + "FirstLoginPanel\" FirstLoginPanel.OnClickSignUp", "run 1.1");
        Assert.True(Page("FirstLoginPanel").activeSelf);
        Do("run 0.5");
        Assert.False(Page("FirstLoginPanel").activeSelf);
        Assert.True(Page("RegisterPanel").activeSelf);

        // Back on the activation panel must return to the register panel.
        Do("call " + Menu + "ActivitionPanel\" ActivitionPanel.Show", "call " + Menu + "RegisterPanel\" RegisterPanel.Hide",
           "call " + Menu + "ActivitionPanel\" ActivitionPanel.OnClickBack");
        Assert.False(Page("ActivitionPanel").activeSelf);
        Assert.True(Page("RegisterPanel").activeSelf);

        Do("load Menu", "run 0.1", "call " + Menu + "FirstLoginPanel\" FirstLoginPanel.OnClickGuest", "run 0.1");
        // Guest login sets the fade delay to 0. After 1 s the menu buttons are active in the
        // hierarchy.
        Assert.Equal(0f, Page("FirstLoginPanel").GetComponent<TweenAlpha>().delay);
        Do("run 1");
        Assert.False(Page("FirstLoginPanel").activeSelf);
        Assert.True(Page("MainMenuPrefab/Buttons").activeInHierarchy);
    }

    [Fact]
    public void Options_open_after_their_delays_and_each_panel_goes_back()
    {
        // At 0.4 s the main menu is still showing. By 0.8 s the options have replaced it.
        Do("load Menu", "run 0.1", "call " + Main + " MainMenuScript.OnClickedOptions", "run 0.4");
        Assert.True(Page("MainMenuPrefab").activeSelf);
        Assert.False(Page("Options_Menu").activeSelf);
        Do("run 0.4");
        Assert.False(Page("MainMenuPrefab").activeSelf);
        Assert.True(Page("Options_Menu").activeSelf);
        var options = Page("Options_Menu").GetComponent<Options_Menu>();

        Do("call " + Options + " Options_Menu.OnClickControls");
        // Each panel's flag on Options_Menu and its active state change together, both on opening
        // and on going back.
        Assert.True(options.controls && Page("Controls_Panel").activeSelf);
        Do("call " + Options + " Options_Menu.OnBackPressed");
        Assert.False(options.controls || Page("Controls_Panel").activeSelf);

        Do("call " + Options + " Options_Menu.OnClickMusic");
        Assert.True(options.music && Page("Music_Panel").activeSelf);
        Do("call " + Menu + "Music_Panel\" Music_Panel.OnBackPressed");
        Assert.False(options.music || Page("Music_Panel").activeSelf);
        Assert.True(Page("Options_Menu").activeSelf);

        Do("call " + Menu + "Leaderboard_Panel\" Leaderboard_Panel.Show", "call " + Menu + "Leaderboard_Panel\" Leaderboard_Panel.OnBackPressed");
        Assert.False(Page("Leaderboard_Panel").activeSelf);

        Do("call " + Options + " Options_Menu.OnBackPressed");
        Assert.False(Page("Options_Menu").activeSelf);
        Assert.True(Page("MainMenuPrefab").activeSelf);
    }

    [Fact]
    public void Start_with_2_charges_spends_one_shows_1_of_6_and_loads_Town_Highway()
    {
        // isOnline is set before loading so the test can see loading the menu clear it.
        PrefsManager.leftgames = 2;
        MainMenuController.isOnline = true;
        Do("load Menu", "run 0.1");
        Assert.False(MainMenuController.isOnline);
        Assert.Equal("2/6", Remain());
        Assert.Equal(new[] { "charge_on", "charge_on", "charge_off", "charge_off", "charge_off", "charge_off" }, Fragments());

        // Starting spends one charge, turns the second fragment off, hides the Charge page and
        // starts a timer near ten minutes, which the regex accepts as 09 or 10 minutes.
        Do("call " + Main + " MainMenuScript.OnClickedStart", "run 0.6");
        Assert.Equal("1/6", Remain());
        Assert.Equal("charge_off", Fragments()[1]);
        Assert.False(Page("MainMenuPrefab/Charge").activeSelf);
        Assert.Matches(@"^0h (09|10)m \d\ds$", Obj("ChargeTimer/Timer").GetComponent<Text>().text);

        // After 1.2 s in all the race scene is loaded, with one charge left.
        Do("run 0.6");
        Assert.Equal("Town_Highway", Scene());
        Assert.Equal(1, PrefsManager.leftgames);
    }

    [Fact]
    public void Without_charges_start_is_blocked_the_panel_opens_and_recharge_adds_3()
    {
        PrefsManager.leftgames = 0;
        // With no charges, the start press is blocked and the scene stays on the menu.
        Do("load Menu", "run 0.1", "call " + Main + " MainMenuScript.OnClickedStart", "run 1.5");
        Assert.Equal("Menu", Scene());
        Assert.Equal("0/6", Remain());
        Assert.False(Page("MainMenuPrefab/Buttons/Start").GetComponent<BoxCollider2D>().enabled);
        Assert.True(Page("MainMenuPrefab/Buttons/CantStart").activeSelf);

        Do("call " + Main + " MainMenuScript.OpenChargePanel");
        Assert.True(Page("MainMenuPrefab/OutOfChargePanel").activeSelf);

        // PlayedGames is set to 4 so the test can check that RechargeGame resets it to 0 while
        // adding three charges and unblocking start.
        PlayerPrefs.SetInt("PlayedGames", 4);
        Do("call " + Main + " MainMenuScript.RechargeGame");
        Assert.Equal("3/6", Remain());
        Assert.Equal(new[] { "charge_on", "charge_on", "charge_on", "charge_off", "charge_off", "charge_off" }, Fragments());
        Assert.Equal(0, PlayerPrefs.GetInt("PlayedGames"));
        Assert.True(Page("MainMenuPrefab/Buttons/Start").GetComponent<BoxCollider2D>().enabled);
        Assert.False(Page("MainMenuPrefab/Buttons/CantStart").activeSelf);
    }

    [Fact]
    public void Charges_earned_while_closed_are_shown_and_an_mtn_player_starts_without_the_video_charge()
    {
        PrefsManager.leftgames = 0;
        PrefsManager.lastOperator = "mtn";
        // LastChestOpen holds DateTime ticks as a string. With it 25 minutes in the past and 0
        // charges, the menu shows 2/6.
        PlayerPrefs.SetString("LastChestOpen", DateTime.Now.AddMinutes(-25).Ticks.ToString());
        Do("load Menu", "run 0.1");
        Assert.Equal("2/6", Remain());
        Assert.False(Page("MainMenuPrefab/Charge").activeSelf);

        // A player with the "mtn" operator reaches the race scene with the Charge page hidden.
        Do("call " + Main + " MainMenuScript.OnClickedStart", "run 1.1");
        Assert.Equal("Town_Highway", Scene());
    }

    [Fact]
    public void Spending_from_a_full_meter_starts_the_refill_clock_instead_of_refilling_at_once()
    {
        PrefsManager.leftgames = 6;
        // The meter is full and the last open was 3 hours ago, which would refill it if counted.
        PlayerPrefs.SetString("LastChestOpen", DateTime.Now.AddHours(-3).Ticks.ToString());
        Do("load Menu", "run 0.1", "call " + Main + " MainMenuScript.OnClickedStart", "run 0.1");

        // Spending one charge leaves 5, and the timer restarts near ten minutes with slot 6 off,
        // instead of 3 hours' worth refilling at once.
        Assert.Equal(5, PrefsManager.leftgames);
        Assert.Matches(@"^0h (09|10)m \d\ds$", Obj("ChargeTimer/Timer").GetComponent<Text>().text);
        Assert.Equal("charge_off", Obj("ChargeTimer/Charge6").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void ChargeController_spends_one_per_offline_run_and_mtn_skips_it_only_when_registered()
    {
        PrefsManager.leftgames = 3;
        MainMenuController.newMenu = false;
        // With newMenu false, each new ChargeController spends a charge. The first run includes a
        // ServerHandler, and 3 becomes 2.
        Do("new Run1", "add Run1 ServerHandler", "add Run1 ChargeController", "run 0.1");
        Assert.Equal(2, PrefsManager.leftgames);

        PrefsManager.Registered_MTN = 0;
        Do("new Run2", "add Run2 ChargeController", "run 0.1");
        Assert.Equal(1, PrefsManager.leftgames);

        // A registered "mtn" player keeps the count at 1.
        PrefsManager.Registered_MTN = 1;
        Do("new Run3", "add Run3 ChargeController", "run 0.1");
        Assert.Equal(1, PrefsManager.leftgames);
    }

    [Fact]
    public void Menu_stores_medium_quality_on_first_launch_and_the_control_scheme_is_stored_and_shown()
    {
        Do("load Menu", "run 0.1", "call " + Options + " Options_Menu.Show", "call " + Options + " Options_Menu.OnClickControls", "run 0.1");
        // On first launch the menu stores quality level 1, applies it to QualitySettings and marks
        // Medium. Manual control info is shown by default.
        Assert.Equal(1, PlayerPrefs.GetInt("QualityLevel"));
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(Page("Options_Menu/Quality/Medium").GetComponent<Image>().enabled);
        Assert.True(Page("Controls_Panel/ManualInfo").activeSelf);

        Do("call " + Controls + " ControlMenu.OnClickGyroControl");
        Assert.Equal(1, PlayerPrefs.GetInt("ControllerType"));

        Do("load Menu", "run 0.1", "call " + Options + " Options_Menu.OnClickControls", "run 0.1");
        // After reloading, only the Gyro choice is shown as selected and only its info panel is
        // active, read back from ControllerType = 1.
        Assert.Equal(new[] { 0f, 0f, 1f }, new[] { "Manual", "Auto", "Gyro" }.Select(n => Page("Controls_Panel/" + n).GetComponent<UISprite>().alpha));
        Assert.Equal(new[] { false, false, true }, new[] { "ManualInfo", "AutoInfo", "GyroInfo" }.Select(n => Page("Controls_Panel/" + n).activeSelf));
    }

    [Fact]
    public void RCC_Useless_dropdowns_show_the_steering_and_behaviour_settings()
    {
        var settings = RCC_Settings.Instance;
        // RCC_Settings.Instance is shared, so the three fields are saved here and restored in the
        // finally block, whether or not the asserts pass.
        var saved = (settings.behaviorType, settings.useAccelerometerForSteering, settings.useSteeringWheelForSteering);
        try
        {
            settings.behaviorType = RCC_Settings.BehaviorType.HighwayRacer;
            settings.useAccelerometerForSteering = settings.useSteeringWheelForSteering = true;
            Do("load Menu", "run 0.1", "call " + Options + " Options_Menu.Show", "run 0.1");
            // Accelerometer and steering-wheel steering together select dropdown entry 2, and
            // HighwayRacer selects behaviour entry 6.
            Assert.Equal(2, Page("Options_Menu/ControllerDropdown").GetComponent<Dropdown>().value);
            Assert.Equal(6, Page("Options_Menu/BehaviorDropdown").GetComponent<Dropdown>().value);
        }
        finally
        {
            (settings.behaviorType, settings.useAccelerometerForSteering, settings.useSteeringWheelForSteering) = saved;
        }
    }
}
