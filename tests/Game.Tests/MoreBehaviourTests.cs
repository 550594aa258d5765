/*
 * Drives single game components through the GameTest command script and checks what they visibly
 * do: camera shakes, the car shadow, start-panel slides, NGUI paging and alpha, digit sprites,
 * table rows, name entry, localized text, logging, connection status, the explosion sequence and
 * bot-race switches. Each test creates objects, adds components, sets fields, advances simulated
 * time with run, then reads positions, active flags or texts through Obj. The helpers first place
 * a disabled ServerHandler, player handler or gameplay handler, so those objects exist before the
 * component under test wakes, while Unity skips the Start of a disabled behaviour.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MoreBehaviourTests : GameTest
{
    /// <summary>
    /// Compares each axis on its own to the given number of decimal places, because xUnit's
    /// precision overload rounds both values first. Positions reached by simulated motion differ
    /// from the exact literal only in low digits, so with the default of 3 a value of 4.9996
    /// matches 5.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual, int precision = 3)
    {
        Assert.Equal(expected.x, actual.x, precision);
        Assert.Equal(expected.y, actual.y, precision);
        Assert.Equal(expected.z, actual.z, precision);
    }

    // ServerHandler's Start builds the race; disabled, it only wakes and becomes the instance.
    void PlaceServer(bool multiplayer = false, bool botMode = false)
    {
        // The mode flags are set after the first run, so they are the values in place once the
        // instance has woken.
        Do("new Server", "add Server ServerHandler", "set Server ServerHandler.enabled false", "run 0.02",
           "set Server ServerHandler.multiplayer " + (multiplayer ? "true" : "false"),
           "set Server ServerHandler.botMode " + (botMode ? "true" : "false"));
    }

    /// <summary>
    /// The disabled player handler gives other components a car to find, but its own Start does not
    /// run. Speed is formatted with the invariant culture so a decimal point, not a comma, reaches
    /// the set command on any machine locale (12.5 becomes "12.5").
    /// </summary>
    void PlaceCar(string position, float speed = 0f)
    {
        Do("new Car", "add Car OBDAVIO_PlayerHandler", "set Car OBDAVIO_PlayerHandler.enabled false",
           "set Car OBDAVIO_PlayerHandler.speed " + speed.ToString(System.Globalization.CultureInfo.InvariantCulture),
           "set Car Transform.position " + position);
    }

    /// <summary>
    /// True when every axis lies in [-half, half]. This is a cube check, not a sphere: an offset of
    /// (1,1,1) with half 1 passes although its length is about 1.73.
    /// </summary>
    static bool Within(Vector3 p, float half) { return Mathf.Abs(p.x) <= half && Mathf.Abs(p.y) <= half && Mathf.Abs(p.z) <= half; }

    void PlaceGameplay()
    {
        // A disabled gameplay handler provides the object whose isGameover flag the second
        // CameraShaker test turns on.
        Do("new Game", "add Game OBDAVIO_GameplayHandler", "set Game OBDAVIO_GameplayHandler.enabled false");
    }

    [Fact]
    public void CameraShaker_JumpsWithinHalfTheMagnitudeForItsCyclesThenRestsAtItsPlace()
    {
        PlaceGameplay();
        // Magnitude 2 gives half 1. After the first 0.02 s frame the local position must lie
        // within ±1 on each axis, which is far from the 5,5,5 start, so the shaker has moved the
        // camera off its place.
        Do("new Camera", "set Camera Transform.position 5,5,5", "add Camera CameraShaker",
           "set Camera CameraShaker._duration 3", "set Camera CameraShaker._magnitude 2", "run 0.02");
        Assert.True(Within(Obj("Camera").transform.localPosition, 1f));

        // The test expects a duration of 3 (the test name calls these cycles) to be used up within
        // the next second, leaving the camera exactly at its starting world position.
        Do("run 1");
        AssertNear(new Vector3(5f, 5f, 5f), Obj("Camera").transform.position);
    }

    [Fact]
    public void CameraShaker_IsShakingNeverStopsAndAGameOverStartsNoShake()
    {
        PlaceGameplay();
        // With isShaking true the shake goes on after run 1 has passed the duration of 1. The loop
        // samples twelve 0.02 s frames and needs at least one of them to land within ±1 of the
        // origin.
        Do("new Endless", "set Endless Transform.position 5,5,5", "add Endless CameraShaker",
           "set Endless CameraShaker.isShaking true", "set Endless CameraShaker._duration 1", "set Endless CameraShaker._magnitude 2", "run 1");
        bool jumped = false;
        for (int i = 0; i < 12; i++) { Do("run 0.02"); jumped |= Within(Obj("Endless").transform.position, 1f); }
        Assert.True(jumped);

        // A shaker added after isGameover is set must never move: in all twelve frames it stays at
        // 5,5,5 to three decimals.
        Do("set Game OBDAVIO_GameplayHandler.isGameover true", "new Over", "set Over Transform.position 5,5,5",
           "add Over CameraShaker", "set Over CameraShaker._duration 3", "set Over CameraShaker._magnitude 2");
        for (int i = 0; i < 12; i++) { Do("run 0.02"); AssertNear(new Vector3(5f, 5f, 5f), Obj("Over").transform.position); }
    }

    [Fact]
    public void Shake_JittersSideAndUpByPowerTimesSpeedAndReturnsWhenOff()
    {
        PlaceCar("0,0,0", 100f);
        // The car moves at speed 100 and the shake is turned on with power 50 after 0.1 s, so the
        // Shake component has found the car by then.
        Do("new Cam", "set Cam Transform.position 1,2,3", "add Cam Shake", "run 0.1", "call Cam Shake.ShakeCameraOn 50");

        for (int i = 0; i < 10; i++)
        {
            Do("run 0.02");
            var p = Obj("Cam").transform.position;
            Assert.Equal(3f, p.z);
            // Each frame the offset from (1,2) in x and y must be non-zero and at most 50 × 10 ×
            // 0.02 = 10, plus a small float margin. Depth stays exactly 3.
            Assert.InRange(new Vector3(p.x - 1f, p.y - 2f, 0f).magnitude, 1e-6f, 50f * 10f * 0.02f + 1e-4f);
        }

        // After ShakeCameraOff and 0.1 s the camera must be back exactly at 1,2,3, checked with no
        // tolerance.
        Do("call Cam Shake.ShakeCameraOff", "run 0.1");
        Assert.Equal(new Vector3(1f, 2f, 3f), Obj("Cam").transform.position);
    }

    [Fact]
    public void CarShadow_FollowsThePlayerAfterASecondLowerForAHighCar()
    {
        PlaceServer();
        PlaceCar("3,0.5,40");
        // After 0.5 s the shadow is still at the origin, so it does not follow during the first
        // half second.
        Do("new Shadow", "add Shadow CarShadow", "run 0.5");
        Assert.Equal(Vector3.zero, Obj("Shadow").transform.position);

        Do("run 0.6");
        // By 1.1 s it follows the car: x and z are copied from the car, and a car at height 0.5
        // gives a shadow height of -0.7.
        AssertNear(new Vector3(3f, -0.7f, 40f), Obj("Shadow").transform.position);

        Do("set Car Transform.position 5,2,60", "run 0.02");
        // Raising the car from 0.5 to 2 drops the shadow from -0.7 to -4 within a single frame.
        AssertNear(new Vector3(5f, -4f, 60f), Obj("Shadow").transform.position);
    }

    [Fact]
    public void CarShadow_OnlineOnlyTheBotShadowStaysAndFollowsTheBot()
    {
        PlaceServer(multiplayer: true);
        // In a multiplayer race the plain Shadow is destroyed. Only BotShadow stays, placed under
        // the object named Bot_Car(Clone) at the same x and z with y -0.7.
        Do("new Bot_Car(Clone)", "set Bot_Car(Clone) Transform.position 1,0,10",
           "new BotShadow", "add BotShadow CarShadow", "new Shadow", "add Shadow CarShadow", "run 1.1");

        Assert.Null(Obj("Shadow"));
        AssertNear(new Vector3(1f, -0.7f, 10f), Obj("BotShadow").transform.position);
    }

    [Fact]
    public void Clicking_SlidesTheStartPanelUp105OrUp160WhenCheckingACode()
    {
        // The panel starts at local y -200. One pointer-up slides it 105 up to -95 within 0.5 s
        // and leaves VerifyCode false.
        Do("new Panel", "set Panel Transform.localPosition 0,-200,0", "new Manager", "add Manager StartSceneManager",
           "set Manager StartSceneManager.panel Panel", "new Login", "add Login Clicking", "run 0.1",
           "call Login Clicking.OnPointerUp null", "run 0.5");
        AssertNear(new Vector3(0f, -95f, 0f), Obj("Panel").transform.localPosition);
        Assert.False(StartSceneManager.instance.VerifyCode);

        // With verifyCode set, the next pointer-up ends at -40, which is 160 above the -200 start.
        // Had it added 160 to -95 it would reach 65, so the height is measured from -200 and not
        // added to the previous slide.
        Do("set Login Clicking.verifyCode true", "call Login Clicking.OnPointerUp null", "run 0.5");
        AssertNear(new Vector3(0f, -40f, 0f), Obj("Panel").transform.localPosition);
        Assert.True(StartSceneManager.instance.VerifyCode);
    }

    void PlacePages(bool wrap)
    {
        // Builds a 400×400 clipped scroll view holding a grid of three 400-wide pages, plus three
        // dot widgets whose TweenAlpha runs from 0.2. With wrap, UIWrapContent lets paging go
        // round from the first page to the last. UICenterOnChild is added last, after the pages
        // and dots exist, so the PageDots set command can resolve all three dots.
        Do("new View", "add View UIScrollView", "set View UIPanel.clipSize 400,400",
           "new View/Grid", "add View/Grid UIGrid", "set View/Grid UIGrid.cellWidth 400", "new Dots");
        if (wrap) Do("add View/Grid UIWrapContent");
        for (int i = 0; i < 3; i++)
            Do("new View/Grid/Page" + i, "new Dots/D" + i, "add Dots/D" + i + " UIWidget",
               "add Dots/D" + i + " TweenAlpha", "set Dots/D" + i + " TweenAlpha.from 0.2");
        Do("add View/Grid UICenterOnChild", "set View/Grid UICenterOnChild.PageDots Dots/D0,Dots/D1,Dots/D2", "run 0.1");
    }

    // A touch dragged dx pixels moves the content with it, then the view recentres when the drag ends.
    void Drag(float dx)
    {
        Do("call View UIScrollView.MoveRelative " + dx + ",0,0");
        // The drag-end handler is given a current touch whose totalDelta matches dx. The finally
        // block resets the static touch to null even if the handler throws, so no later test sees
        // a stale touch.
        UICamera.currentTouch = new UICamera.MouseOrTouch { totalDelta = new Vector2(dx, 0f) };
        try { Obj("View").GetComponent<UIScrollView>().onDragFinished(); }
        finally { UICamera.currentTouch = null; }
        // Two seconds let the recentring settle before any position is read.
        Do("run 2");
    }

    /// <summary>
    /// The index counts every grid child, so an inactive page keeps its number, as the step-over
    /// test shows with page 0 switched off.
    /// </summary>
    static int Page() { return Obj("View/Grid").GetComponent<UICenterOnChild>().CurrentSelectedIndex; }

    /// <summary>
    /// Reads the three dot alphas in child order. The current page's dot is expected at 1 and the
    /// others at the tween's 0.2.
    /// </summary>
    static float[] DotAlphas() { return Enumerable.Range(0, 3).Select(i => Obj("Dots/D" + i).GetComponent<UIWidget>().alpha).ToArray(); }

    [Fact]
    public void UICenterOnChild_DragPastAnEighthOfTheScreenTurnsToTheNextPageAndLightsItsDot()
    {
        PlacePages(false);

        // A left drag of 180 turns forward one page. Page 1 is then centred at x 0, and only its
        // dot is lit.
        Drag(-180f);

        Assert.Equal(1, Page());
        Assert.Equal(0f, Obj("View/Grid/Page1").transform.position.x, 2);
        Assert.Equal(new[] { 0.2f, 1f, 0.2f }, DotAlphas());
    }

    [Fact]
    public void UICenterOnChild_ShortDragSpringsBackAndADragRightTurnsBackButNotPastTheFirstPage()
    {
        PlacePages(false);

        // A 100-pixel drag is too short to turn a page, so the view springs back to page 0.
        Drag(-100f);
        Assert.Equal(0, Page());
        Assert.Equal(0f, Obj("View/Grid/Page0").transform.position.x, 2);

        Drag(-180f);
        // Forward and then back returns to page 0. The further right drag below stays on page 0,
        // because without UIWrapContent there is no page before the first.
        Drag(180f);
        Assert.Equal(0, Page());
        Assert.Equal(0f, Obj("View/Grid/Page0").transform.position.x, 2);

        Drag(180f);
        Assert.Equal(0, Page());
        Assert.Equal(0f, Obj("View/Grid/Page0").transform.position.x, 2);
    }

    [Fact]
    public void UICenterOnChild_WrappedPagesGoFromTheFirstRoundToTheLast()
    {
        PlacePages(true);

        // With wrapping, a right drag from page 0 goes round to page 2, the last of the three.
        Drag(180f);

        Assert.Equal(2, Page());
        Assert.Equal(0f, Obj("View/Grid/Page2").transform.position.x, 2);
        Assert.Equal(new[] { 0.2f, 0.2f, 1f }, DotAlphas());
    }

    [Fact]
    public void UICenterOnChild_PagesStepOverAnInactiveChild()
    {
        PlacePages(false);
        // Page 0 is switched off, the grid is repositioned and the view recentred. A left drag
        // then goes to page 2, and two right drags stop at page 1, never landing on the hidden
        // page.
        Do("active View/Grid/Page0 off", "call View/Grid UIGrid.Reposition", "call View/Grid UICenterOnChild.Recenter", "run 2");

        Drag(-180f);
        Assert.Equal(2, Page());
        Assert.Equal(0f, Obj("View/Grid/Page2").transform.position.x, 2);

        Drag(180f);
        Drag(180f);
        Assert.Equal(1, Page());
        Assert.Equal(0f, Obj("View/Grid/Page1").transform.position.x, 2);
    }

    [Fact]
    public void SetRelativeAlpha_EasesToOnePointNineMinusTheDistance()
    {
        // Item is 1.1 from Center. After a second of easing its alpha is 1.9 − 1.1 = 0.8.
        Do("new Center", "new Item", "set Item Transform.position 1.1,0,0", "add Item UIWidget",
           "add Item SetRelativeAlpha", "set Item SetRelativeAlpha.origin Center", "run 1");

        Assert.Equal(0.8f, Obj("Item").GetComponent<UIWidget>().alpha, 3);
    }

    [Fact]
    public void SetRelativeAlpha_FadesItsTargetOutFarAwayAndShowsItFullyClose()
    {
        // At distance 2 the target label's alpha is 0, since 1.9 − 2 falls below zero.
        Do("new Center", "new Label", "add Label UIWidget", "new Item", "set Item Transform.position 2,0,0",
           "add Item SetRelativeAlpha", "set Item SetRelativeAlpha.origin Center", "set Item SetRelativeAlpha.target Label", "run 1");
        Assert.Equal(0f, Obj("Label").GetComponent<UIWidget>().alpha, 3);

        // At distance 0.5, 1.9 − 0.5 = 1.4 is above 1, yet the label must read exactly 1 after a
        // single frame.
        Do("set Item Transform.position 0,0.5,0", "run 0.02");
        Assert.Equal(1f, Obj("Label").GetComponent<UIWidget>().alpha);
    }

    [Fact]
    public void NumberToSprite_ShowsTheDigitsFromTheOnesUp()
    {
        Do("new Score");
        for (int i = 0; i < 5; i++) Do("new Score/D" + i, "add Score/D" + i + " UISprite");
        // The number 4031 is spread over five sprites. Sprite 0 takes the ones digit 1, then come
        // 3, 0 and 4, and the unused fifth place shows 0 rather than being left blank.
        Do("add Score numberToSprite", "set Score numberToSprite.sprites Score/D0,Score/D1,Score/D2,Score/D3,Score/D4",
           "set Score numberToSprite.number 4031", "run 0.02");

        Assert.Equal(new[] { "1", "3", "0", "4", "0" }, Enumerable.Range(0, 5).Select(i => Obj("Score/D" + i).GetComponent<UISprite>().spriteName));
    }

    [Fact]
    public void DynamicTable_SetTableShowsTheHeading()
    {
        // lable is the field's name as it stands. SetTable writes its argument into that label.
        Do("new Table", "new Table/Title", "add Table/Title UILabel", "add Table DynamicTable",
           "set Table DynamicTable.lable Table/Title", "run 0.02", "call Table DynamicTable.SetTable \"Top Players\"");

        Assert.Equal("Top Players", Obj("Table/Title").GetComponent<UILabel>().text);
    }

    [Fact]
    public void DynamicTableRow_FillsTitleValueAndAvatarAndTheShortFormOnlyTheTitle()
    {
        // The sprite is registered under a resources path so that SetRow can load it by name.
        // Assert.Same then checks that this very instance is shown.
        var avatar = Resources.Register("avatars/ali", Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f)));
        Do("new Row", "new Row/Title", "add Row/Title UILabel", "new Row/Value", "add Row/Value UILabel",
           "new Row/Avatar", "add Row/Avatar UI2DSprite", "add Row DynamicTableRow", "set Row DynamicTableRow.title Row/Title",
           "set Row DynamicTableRow.value Row/Value", "set Row DynamicTableRow.avatar Row/Avatar", "run 0.02",
           "call Row DynamicTableRow.SetRow Ali 1200 avatars/ali");
        Assert.Equal("Ali", Obj("Row/Title").GetComponent<UILabel>().text);
        Assert.Equal("1200", Obj("Row/Value").GetComponent<UILabel>().text);
        Assert.Same(avatar, Obj("Row/Avatar").GetComponent<UI2DSprite>().sprite2D);

        // Calling SetRow with only a title changes just the title. The value and avatar from the
        // earlier call remain.
        Do("call Row DynamicTableRow.SetRow Sara");
        Assert.Equal("Sara", Obj("Row/Title").GetComponent<UILabel>().text);
        Assert.Equal("1200", Obj("Row/Value").GetComponent<UILabel>().text);
        Assert.Same(avatar, Obj("Row/Avatar").GetComponent<UI2DSprite>().sprite2D);
    }

    [Fact]
    public void SelectInputField_FocusesTheFieldAndShowsTheTypedNameInPersianOrder()
    {
        Do("new Label", "add Label Text", "new Field", "add Field InputField", "add Field selectInputField",
           "set Field selectInputField.txt Label", "run 0.02");
        // The input field is focused on start.
        Assert.True(Obj("Field").GetComponent<InputField>().isFocused);

        // After typing and calling convertTOFa, both the label and the static
        // selectInputField.name hold the typed characters in reverse order.
        Do("type Field علی", "call Field selectInputField.convertTOFa");

        Assert.Equal("یلع", Obj("Label").GetComponent<Text>().text);
        Assert.Equal("یلع", selectInputField.name);
    }

    [Fact]
    public void ShowChangeName_SwapsTheProfileCardForTheNameEditorWithTheNicknameAndBack()
    {
        // The nickname is stored on UserDataInit. changeName hides the profile panel referenced by
        // OnlinePanelManager, shows the editor and writes the nickname into its label in the same
        // reversed form as above. HideChangeName swaps the two panels back.
        Do("new Online", "new Online/Profile", "add Online OnlinePanelManager", "set Online OnlinePanelManager.profilePanel Online/Profile",
           "new Data", "add Data UserDataInit", "set Data UserDataInit.playerNickName علی",
           "new NameEditor", "active NameEditor off", "new NameEditor/Label", "add NameEditor/Label Text",
           "new Change", "add Change showChangeName", "set Change showChangeName._name NameEditor",
           "set Change showChangeName.txt NameEditor/Label", "run 0.02", "call Change showChangeName.changeName");
        Assert.False(Obj("Online/Profile").activeSelf);
        Assert.True(Obj("NameEditor").activeSelf);
        Assert.Equal("یلع", Obj("NameEditor/Label").GetComponent<Text>().text);

        Do("call Change showChangeName.HideChangeName");
        Assert.True(Obj("Online/Profile").activeSelf);
        Assert.False(Obj("NameEditor").activeSelf);
    }

    [Fact]
    public void CallbackNotification_PutsTheRedColourTermIntoTheLocalizedText()
    {
        // Translations are added for the welcome term and the red colour term, and the
        // {PLAYER_COLOR} placeholder must come out as the red term's text.
        LocalizationManager.AddTranslation("Intro/Welcome", "Drive the {PLAYER_COLOR} car");
        LocalizationManager.AddTranslation("Color/Red", "red");
        Do("new Intro", "add Intro Text", "add Intro Localize", "set Intro Localize.Term Intro/Welcome",
           "add Intro CallbackNotification", "run 0.02");

        Assert.Equal("Drive the red car", Obj("Intro").GetComponent<Text>().text);
    }

    [Fact]
    public void ReporterGUI_DrawsTheReporterWhoseShowLogButtonListsTheLog()
    {
        Do("new Log", "add Log Reporter", "add Log ReporterGUI", "run 0.02");
        Debug.Log("race started");
        Do("run 0.02");
        // While the reporter is hidden, the logged line is not among the drawn labels.
        Assert.DoesNotContain("race started", GUI.Labels);

        // Pressing the GUI button labelled Show Log sets show, and within 0.04 s the logged line
        // is drawn.
        Do("gui \"Show Log\"", "run 0.04");

        Assert.True(Obj("Log").GetComponent<Reporter>().show);
        Assert.Contains("race started", GUI.Labels);
    }

    [Fact]
    public void ShowStatusWhenConnecting_ShowsDotsAndTheStateUntilInARoom()
    {
        // The loopback is reset at both the start and the end, so no connection state carries over
        // between tests.
        PhotonNetwork.ResetLoopback();
        var skin = Resources.Register("skins/connecting", ScriptableObject.CreateInstance<GUISkin>());
        Do("new Status", "add Status ShowStatusWhenConnecting", "set Status ShowStatusWhenConnecting.Skin skins/connecting", "run 0.5");
        Assert.Same(skin, GUI.skin);
        // After 0.5 s the custom skin is in use and one dot is drawn with the PeerCreated state.
        // After connecting and 0.35 s more, there are two dots and the state is JoinedLobby.
        Assert.Equal(new[] { "Connecting .", "Status: PeerCreated" }, GUI.Labels);

        PhotonNetwork.ConnectUsingSettings("v1.0");
        Do("run 0.35");
        Assert.Equal(new[] { "Connecting . .", "Status: JoinedLobby" }, GUI.Labels);

        PhotonNetwork.CreateRoom("race", null, null);
        // Once a room is created the component disables itself and draws nothing.
        Do("run 0.1");
        Assert.False(Obj("Status").GetComponent<ShowStatusWhenConnecting>().enabled);
        Assert.Empty(GUI.Labels);
        PhotonNetwork.ResetLoopback();
    }

    [Fact]
    public void SupportLogger_MakesOneLastingPunSupportLoggerWithItsTrafficSetting()
    {
        // Scene 21 is registered as empty, so load 21 replaces the scene.
        SceneRegistry.Register(21, "Empty", () => { });
        Do("new LoggerA", "add LoggerA SupportLogger", "set LoggerA SupportLogger.LogTrafficStats false",
           "new LoggerB", "add LoggerB SupportLogger", "set LoggerB SupportLogger.LogTrafficStats false", "run 0.02");

        // Two SupportLogger components yield a single root named PunSupportLogger, carrying their
        // LogTrafficStats setting of false.
        var logger = Assert.Single(Engine.Roots(), r => r.name == "PunSupportLogger");
        Assert.False(logger.GetComponent<SupportLogging>().LogTrafficStats);

        // After the empty scene loads, the object that added the logger is gone, while
        // PunSupportLogger remains the same instance.
        Do("load 21", "run 0.02");
        Assert.Null(Obj("LoggerA"));
        Assert.Same(logger, Obj("PunSupportLogger"));
    }

    [Fact]
    public void Explosion_SmokeThenWhiteFadeThenLayoutWithHudAndCarHiddenThenRestart()
    {
        PlaceCar("0,0,0");
        Do("new Fade", "add Fade Animator", "new Layout", "active Layout off", "new Panel", "new Smoke", "active Smoke off",
           "new Hud1", "new Hud2", "new Restart", "add Restart Button", "active Restart off",
           "new Boom", "add Boom Explosion", "set Boom Explosion.fadeAnim Fade", "set Boom Explosion.uiElements Hud1,Hud2",
           "set Boom Explosion.gameoverLayout Layout", "set Boom Explosion.gameoverPanel Panel", "set Boom Explosion.smoke Smoke",
           "set Boom Explosion.restartGame Restart", "run 1");
        var fade = Obj("Fade").GetComponent<Animator>();
        // Times are cumulative. At 1 s the gameover panel is off, the smoke is on and there is no
        // white fade yet.
        Assert.False(Obj("Panel").activeSelf);
        Assert.True(Obj("Smoke").activeSelf);
        Assert.False(fade.GetBool("FadeWhite"));

        Do("run 1");
        // At 2 s FadeWhite is set while the layout is still hidden.
        Assert.True(fade.GetBool("FadeWhite"));
        Assert.False(Obj("Layout").activeSelf);

        Do("run 1.1");
        // At 3.1 s the layout shows, while both HUD items, the car and the restart button are
        // hidden.
        Assert.True(Obj("Layout").activeSelf);
        Assert.False(Obj("Hud1").activeSelf);
        Assert.False(Obj("Hud2").activeSelf);
        Assert.False(Obj("Car").activeSelf);
        Assert.False(Obj("Restart").activeSelf);

        Do("run 1.5");
        // At 4.6 s the restart button appears.
        Assert.True(Obj("Restart").activeSelf);
    }

    [Fact]
    public void DisableChunck_TheShieldHidesTheChunkInABotRace()
    {
        PlaceServer(botMode: true);
        Do("new Chunk", "new Chunk/Trigger", "add Chunk/Trigger disableChunck", "new ShieldCollider", "run 0.02",
           "trigger Chunk/Trigger ShieldCollider");

        // Only in a bot race and only for the object named ShieldCollider does the trigger switch
        // off its parent Chunk.
        Assert.False(Obj("Chunk").activeSelf);
    }

    [Fact]
    public void DisableChunck_OtherCollidersAndOtherRacesLeaveTheChunk()
    {
        PlaceServer(botMode: true);
        Do("new Chunk", "new Chunk/Trigger", "add Chunk/Trigger disableChunck", "new Car", "new ShieldCollider", "run 0.02",
           "trigger Chunk/Trigger Car");
        // A collider named Car leaves the chunk on.
        Assert.True(Obj("Chunk").activeSelf);

        // With botMode turned off, even ShieldCollider leaves the chunk on.
        Do("set Server ServerHandler.botMode false", "trigger Chunk/Trigger ShieldCollider");
        Assert.True(Obj("Chunk").activeSelf);
    }

    [Fact]
    public void RoadSideTrigger_SideBarriersStayOnlyInABotRace()
    {
        PlaceServer();
        Do("new Road", "new Road/Left", "new Road/Right", "add Road RoadSideTrigger",
           "set Road RoadSideTrigger.leftCollision Road/Left", "set Road RoadSideTrigger.rightCollision Road/Right", "run 0.02");
        // Outside a bot race both side barriers are switched off on start.
        Assert.False(Obj("Road/Left").activeSelf);
        Assert.False(Obj("Road/Right").activeSelf);

        Do("set Server ServerHandler.botMode true", "new BotRoad", "new BotRoad/Left", "new BotRoad/Right", "add BotRoad RoadSideTrigger",
           "set BotRoad RoadSideTrigger.leftCollision BotRoad/Left", "set BotRoad RoadSideTrigger.rightCollision BotRoad/Right", "run 0.02");
        Assert.True(Obj("BotRoad/Left").activeSelf);
        Assert.True(Obj("BotRoad/Right").activeSelf);
    }

    [Fact]
    public void CancelBtton_ClosesTheDialogAndClearsTheDialogFlag()
    {
        Do("new Menu", "add Menu MainMenuController", "set Menu MainMenuController.dialogShowed true",
           "new Dialog", "new Dialog/Cancel", "add Dialog/Cancel cancelBtton", "run 0.02", "call Dialog/Cancel cancelBtton.cancelButton");

        // The cancel button clears the static dialogShowed flag and hides its parent Dialog.
        Assert.False(MainMenuController.dialogShowed);
        Assert.False(Obj("Dialog").activeSelf);
    }
}
