// The scenes of the build, made in code: the objects and inspector values each scene's scripts look up or use.
using System.Reflection;
using TordeLix;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The backend the SDK talks to; RequestHelper is pointed at it after its Awake.</summary>
    public static string ServerUrl;

    public static void RegisterAll()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => PointSdkAtServer();
        I2.Loc.LocalizationManager.AddTranslation("Color/Red", "red");
        SceneRegistry.Register(0, "Start", BuildStart);
        SceneRegistry.Register(4, "TestSdk", BuildTestSdk);
        RegisterMenuScenes();
        RegisterHighwayScene();
    }

    static partial void RegisterMenuScenes();
    static partial void RegisterHighwayScene();

    /// <summary>A child of parent (a root when null), inactive when asked.</summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    /// <summary>Missing art: a blank 2x2 sprite.</summary>
    internal static Sprite BlankSprite(string name)
    {
        var sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>Missing sound: a silent clip of that many seconds.</summary>
    internal static AudioClip BlankClip(string name, int seconds = 2)
    {
        return AudioClip.Create(name, 44100 * seconds, 1, 44100, false);
    }

    static void PointSdkAtServer()
    {
        var helper = Object.FindObjectOfType<RequestHelper>();
        if (helper == null || ServerUrl == null) return;
        helper.FireyULR = ServerUrl;
        helper.PanelUrl = ServerUrl;
        helper.CoreBaseUrl = ServerUrl + "api/standalone/";
    }

    /// <summary>The version check, and the SDK's singletons, kept across scene loads as the game's first scene has them.</summary>
    static void BuildStart()
    {
        new GameObject("CheckVersion").AddComponent<CheckVersion>();
        BuildSdk();
    }

    static void BuildSdk()
    {
        if (Object.FindObjectOfType<VelroraKit>() != null) return;
        var sdk = new GameObject("VelroraSDK");
        sdk.AddComponent<VelroraKit>().GameID = 1;
        sdk.AddComponent<RequestHelper>();
        sdk.AddComponent<ParameterHelper>();
        Object.DontDestroyOnLoad(sdk);
    }

    /// <summary>The SDK test screen: every InputField, Toggle and panel it names, as children of TestSdk.</summary>
    static void BuildTestSdk()
    {
        BuildSdk();
        var root = new GameObject("TestSdk");
        var screen = root.AddComponent<TestSdk>();
        foreach (var field in typeof(TestSdk).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (field.FieldType != typeof(InputField) && field.FieldType != typeof(Toggle) && field.FieldType != typeof(GameObject)) continue;
            var child = new GameObject(field.Name);
            child.transform.SetParent(root.transform);
            if (field.FieldType == typeof(GameObject))
            {
                child.SetActive(false);
                field.SetValue(screen, child);
            }
            else field.SetValue(screen, child.AddComponent(field.FieldType));
        }
    }
}
