// Scenes 1 "Menu" (the NGUI menu pages, charges and settings) and 3 "Tutorial" (the Pre_Next pages).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>
    /// Pairs scene number 1 with the name Menu and BuildMenu, and scene 3 with Tutorial and
    /// BuildTutorial, in the scene registry.
    /// </summary>
    static partial void RegisterMenuScenes()
    {
        SceneRegistry.Register(1, "Menu", BuildMenu);
        SceneRegistry.Register(3, "Tutorial", BuildTutorial);
    }

    /// <summary>A child of parent (a root when null) with the given components, inactive when asked.</summary>
    static GameObject MenuPart(string name, Transform parent, bool active, params Type[] components)
    {
        // Components are added in the order given, after the object is made with the requested
        // active state.
        var go = Obj(name, parent, active);
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    static T MenuPage<T>(string name, Transform parent, bool active) where T : Component
    {
        // The page object carries only T, so GetComponent returns the component just added.
        return MenuPart(name, parent, active, typeof(T)).GetComponent<T>();
    }

    static void BuildMenu()
    {
        // The two blank sprites are shared by the charge timer and the main menu, so both get the
        // same on and off images.
        Sprite on = BlankSprite("charge_on"), off = BlankSprite("charge_off");
        // ChargeTimer before the menu: its Start credits the charges that MainMenuScript.Start reads.
        var timerObject = MenuPart("ChargeTimer", null, false);
        var timer = timerObject.AddComponent<GameChargeTimer>();
        // GetField returns null when no non-public instance field named chargeTimer exists, and
        // the chained SetValue would then throw.
        typeof(GameChargeTimer).GetField("chargeTimer", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(timer, MenuPart("Timer", timerObject.transform, true, typeof(Text)).GetComponent<Text>());
        timer.leftGames = MenuPart("LeftGames", timerObject.transform, true, typeof(Text)).GetComponent<Text>();
        // Six charge icons, Charge1 to Charge6, each with an Image and a ParticleSystem.
        var icons = Enumerable.Range(1, 6).Select(i => MenuPart("Charge" + i, timerObject.transform, true, typeof(Image), typeof(ParticleSystem))).ToArray();
        timer.chargeSprites = icons.Select(g => g.GetComponent<Image>()).ToArray();
        // The on and off effects are given the same array of particle systems.
        timer.chargeEffectOn = timer.ChargeEffectOff = icons.Select(g => g.GetComponent<ParticleSystem>()).ToArray();
        timer.timerOn = on;
        timer.timerOff = off;
        timer.roundTime = 600000f;
        // The object was created inactive and is switched on only after every field is assigned,
        // so its components wake with all of them already set.
        timerObject.SetActive(true);
        // Every menu page below is parented under this MenuManager, which carries the
        // MainMenuController and sits under a root named UI Root.
        var manager = MenuPart("MenuManager", MenuPart("UI Root", null, true).transform, true, typeof(MainMenuController)).transform;

        // Apart from the main menu, this is the only page under the manager that starts active;
        // its TweenAlpha delay is 0.5.
        MenuPart("FirstLoginPanel", manager, true, typeof(TweenAlpha), typeof(FirstLoginPanel)).GetComponent<TweenAlpha>().delay = 0.5f;
        MenuPage<RegisterPanel>("RegisterPanel", manager, false);
        MenuPage<ActivitionPanel>("ActivitionPanel", manager, false);

        var main = MenuPart("MainMenuPrefab", manager, true, typeof(TweenAlpha), typeof(MainMenuScript)).GetComponent<MainMenuScript>();
        main.GetComponent<TweenAlpha>().duration = 0.5f;
        var buttons = MenuPart("Buttons", main.transform, true).transform;
        // The start button has a 2D collider and starts shown, while CantStart starts hidden.
        main.startButton = MenuPart("Start", buttons, true, typeof(BoxCollider2D));
        main.cantStartButton = MenuPart("CantStart", buttons, false);
        main.videoChargeObject = MenuPart("Charge", main.transform, true);
        var charges = MenuPart("Charges", main.transform, true).transform;
        // Six charge fragments, viedoChargeFragment1 to viedoChargeFragment6, each starting with
        // the off sprite.
        for (int i = 1; i <= 6; i++)
            MenuPart("viedoChargeFragment" + i, charges, true, typeof(UI2DSprite)).GetComponent<UI2DSprite>().sprite2D = off;
        MenuPart("remain", charges, true, typeof(UILabel));
        main.outOfChargePanel = MenuPart("OutOfChargePanel", main.transform, false);
        // The scene loader sits under the main menu and starts active.
        main.loader = MenuPage<bl_SceneLoader>("SceneLoader", main.transform, true);
        main.timerOn = on;
        main.timerOff = off;

        // The options page starts hidden and holds the quality picker with its Low, Medium and
        // High images.
        var options = MenuPage<Options_Menu>("Options_Menu", manager, false).transform;
        var quality = MenuPage<InGameQuality>("Quality", options, true);
        quality.low = MenuPart("Low", quality.transform, true, typeof(Image));
        quality.medium = MenuPart("Medium", quality.transform, true, typeof(Image));
        quality.high = MenuPart("High", quality.transform, true, typeof(Image));
        // Makes one dropdown per RCC_Useless kind, named after it, such as ControllerDropdown. The
        // controller dropdown lists three fixed names and the behavior dropdown lists the names of
        // RCC_Settings.BehaviorType; each gets an RCC_Useless set to its kind.
        foreach (var kind in new[] { RCC_Useless.Useless.Controller, RCC_Useless.Useless.Behavior })
        {
            var dropdown = MenuPage<Dropdown>(kind + "Dropdown", options, true);
            var names = kind == RCC_Useless.Useless.Controller ? new[] { "Touch", "Accelerometer", "Steering Wheel" } : Enum.GetNames(typeof(RCC_Settings.BehaviorType));
            dropdown.options = names.Select(n => new Dropdown.OptionData(n)).ToList();
            dropdown.gameObject.AddComponent<RCC_Useless>().useless = kind;
        }

        // One object carries both Controls_Panel and ControlMenu, and the three info objects below
        // are assigned to both, so the two scripts hold the same objects.
        var controlsObject = MenuPart("Controls_Panel", manager, false, typeof(Controls_Panel), typeof(ControlMenu));
        var controls = controlsObject.GetComponent<Controls_Panel>();
        var menu = controlsObject.GetComponent<ControlMenu>();
        menu.manualControl = MenuPart("Manual", controlsObject.transform, true, typeof(UISprite));
        menu.autoControl = MenuPart("Auto", controlsObject.transform, true, typeof(UISprite));
        menu.gyroControl = MenuPart("Gyro", controlsObject.transform, true, typeof(UISprite));
        controls.manualInfo = menu.manualInfo = MenuPart("ManualInfo", controlsObject.transform, false);
        controls.autoInfo = menu.autoInfo = MenuPart("AutoInfo", controlsObject.transform, false);
        controls.gyroInfo = menu.gyroInfo = MenuPart("GyroInfo", controlsObject.transform, false);

        MenuPage<Music_Panel>("Music_Panel", manager, false);
        MenuPage<LeaderboardPanel>("LeaderboardPanel", manager, false);
        MenuPage<Leaderboard_Panel>("Leaderboard_Panel", manager, false);

        // The audio and loading objects, with blank clips and frames.
        Add<AudioManager>("AudioManager", null).sounds = new[] { "Click", "Start", "Alarm" }
            .Select(n => new Sound { Name = n, Clip = BlankClip(n), Volum = 1f, Pitch = 1f }).ToArray();
        // SoundManager gets a music source, a live-report source and two effect sources as
        // children, plus two blank tracks.
        var sound = Add<SoundManager>("SoundManager", null);
        sound.MusicSource = Add<AudioSource>("Music", sound.transform);
        sound.LiveReportSource = Add<AudioSource>("LiveReport", sound.transform);
        sound.SfxSources = new[] { Add<AudioSource>("Sfx1", sound.transform), Add<AudioSource>("Sfx2", sound.transform) };
        sound.audioClips = new[] { BlankClip("Track1", 20), BlankClip("Track2", 20) };
        // Every public AudioClip field of SoundManager is filled by reflection with a blank clip
        // named after the field, so none of those fields is left null.
        foreach (var clip in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            clip.SetValue(sound, BlankClip(clip.Name));
        var loading = Add<LoadingMenu>("LoadingMenu", null);
        loading.image = loading.gameObject.AddComponent<Image>();
        // Four blank loading frames, Loading1 to Loading4, go with the Image added to the same
        // object.
        loading.sprites = Enumerable.Range(1, 4).Select(i => BlankSprite("Loading" + i)).ToArray();
        AddAds(MenuPart("Ads", null, true).transform);
    }

    static void BuildTutorial()
    {
        // The camera is placed at a fixed position and later handed to Pre_Next.
        var camera = MenuPart("Main Camera", null, true, typeof(Camera));
        camera.transform.localPosition = new Vector3(0.1f, 0f, -13.5f);
        var canvas = MenuPart("Canvas", null, true).transform;
        var tutorial = MenuPage<Pre_Next>("Buttons", canvas, true);
        tutorial.camera = camera;
        // Next starts shown and Previous starts hidden; the ClickType components of both point
        // back at the Buttons object.
        tutorial.next = MenuPart("Next", tutorial.transform, true, typeof(ClickType));
        tutorial.pre = MenuPart("Previous", tutorial.transform, false, typeof(ClickType));
        tutorial.next.GetComponent<ClickType>().buttons = tutorial.pre.GetComponent<ClickType>().buttons = tutorial.gameObject;
        var pages = new GameObject[4];
        // Makes four pages, Page1 to Page4, of which only Page1 (i == 0) starts active.
        for (int i = 0; i < 4; i++)
        {
            pages[i] = MenuPart("Page" + (i + 1), canvas, i == 0);
            var caption = MenuPage<ChangeText>("Caption", pages[i].transform, true);
            caption.text = "Tutorial page " + (i + 1);
            // Each caption has a Text child with a Shadow child of its own, and both carry Text,
            // Animator and FadeInOut.
            MenuPart("Shadow", MenuPart("Text", caption.transform, true, typeof(Text), typeof(Animator), typeof(FadeInOut)).transform, true, typeof(Text), typeof(Animator), typeof(FadeInOut));
        }
        tutorial.page1 = pages[0];
        tutorial.page2 = pages[1];
        tutorial.page3 = pages[2];
        tutorial.page4 = pages[3];
        // The close panel starts hidden. Its Animator gets a Popup state with no clip and a
        // PopupBack state with a 0.5 clip and an EndClosePanel behaviour.
        tutorial.closePanel = MenuPart("ClosePanel", canvas, false, typeof(Animator));
        tutorial.closePanelAnimation = tutorial.closePanel.GetComponent<Animator>();
        tutorial.closePanelAnimation.AddState("Popup", null);
        tutorial.closePanelAnimation.AddState("PopupBack", new AnimationClip("PopupBack", 0.5f), ScriptableObject.CreateInstance<EndClosePanel>());
    }
}
