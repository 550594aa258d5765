using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TordeLix;
using UnityEngine;
using UnityEngine.UI;
using VelroraServerStandIn;
using Xunit;

public class TestSdkScreenTests : SdkTest
{
    /// <summary>
    /// This list is never cleared during a test, so Logged has to measure from its current count
    /// rather than from zero.
    /// </summary>
    readonly List<string> console = new List<string>();

    public TestSdkScreenTests()
    {
        // The base constructor has already loaded scene 0 before this subscription, so logs from
        // that first load are not collected.
        Debug.Logged += OnLogged;
    }

    void OnLogged(LogType type, string text) { console.Add(text); }

    public override void Dispose()
    {
        // Unsubscribing keeps the static event from holding this instance and adding to its list
        // after the test ends.
        Debug.Logged -= OnLogged;
        backend.Stop();
        base.Dispose();
    }

    /// <summary>The lines logged while the commands ran.</summary>
    List<string> Logged(params string[] lines)
    {
        // With 3 lines already present and 2 logged by the commands, Skip(3) returns just those 2.
        int from = console.Count;
        Do(lines);
        return console.Skip(from).ToList();
    }

    /// <summary>
    /// The tests use this to check what the scene wrote into its InputFields.
    /// </summary>
    static string Field(string name) { return Obj("TestSdk/" + name).GetComponent<InputField>().text; }

    // J21

    [Fact]
    public void LoadTestSdk_LogsTheSessionAndTheSideButtonsShowOnePanelAtATime()
    {
        Do("load 0");
        bool answered = false;
        // The anonymous login happens in scene 0 before TestSdk loads, so the awake log of TestSdk
        // already sees user 1 as authenticated.
        Singleton<VelroraKit>.Instance.AnonymousLogin("Racer", (status, user, message, code) => answered = status);
        Do("run 0.2");
        Assert.True(answered);

        var awake = Logged("load TestSdk");
        // Loading TestSdk logs exactly these two lines and nothing else.
        Assert.Equal(new[] { "IsAuthenticated: True UserId:1 | NickName:Racer | UserName:guest_1", "False" }, awake);
        Assert.Contains("UserVersionIsValid returned False", Do("call TestSdk TestSdk.UserVersionIsValid"));

        Do("call TestSdk TestSdk.Side_Leaderboard");
        Assert.True(Obj("TestSdk/LeaderboardPanel").activeSelf);
        Do("call TestSdk TestSdk.Side_Source");
        Assert.False(Obj("TestSdk/LeaderboardPanel").activeSelf);
        Assert.True(Obj("TestSdk/SourcePanel").activeSelf);
        Do("call TestSdk TestSdk.Side_Source");
        Assert.True(Obj("TestSdk/SourcePanel").activeSelf);
        // This counts the public GameObject fields of TestSdk whose same-named child is active.
        // Exactly one shows that each side button leaves a single panel open. Pressing Source a
        // second time keeps that panel open instead of toggling it.
        Assert.Equal(1, typeof(TestSdk).GetFields().Where(f => f.FieldType == typeof(GameObject)).Count(f => Obj("TestSdk/" + f.Name).activeSelf));
    }

    [Fact]
    public void SubMethods_RegisterVerifyThenFindAndRequestAFriendThroughTheFields()
    {
        Do("load TestSdk");

        var registered = Logged("type TestSdk/EmailOrPhone sara@example.com", "type TestSdk/Pass pw1", "type TestSdk/UserName Sara",
            "call TestSdk TestSdk.Sub_Register", "run 0.2");
        Assert.Equal(new[] { "True", "1", "Sara", "registered, verification code sent" }, registered.Skip(registered.Count - 4));
        var verified = Logged("type TestSdk/VerifyCode " + Printed("verification code for sara@example.com"), "call TestSdk TestSdk.Sub_Verify", "run 0.2");
        Assert.Equal(new[] { "True", "verified", "Sara", "sara@example.com", "1" }, verified.Skip(verified.Count - 5));

        // Sara is logged out and a guest logs in, so the search for "sara" finds her as another
        // user.
        Do("call TestSdk TestSdk.Sub_LogOut", "type TestSdk/GuestNickName Racer", "call TestSdk TestSdk.Sub_GuestLogin", "run 0.2");
        var found = Logged("type TestSdk/FindFriendQuery sara", "call TestSdk TestSdk.Sub_FindFriend", "run 0.2");
        Assert.Contains("Id:1 - UserName:sara@example.com - NickName:Sara - FriendState:0 - YouReqed:False", found);
        // A found user's name and id are copied into the request, block and answer fields, so the
        // following calls act on her without any typing.
        Assert.Equal(("sara@example.com", "1", "1"), (Field("FriendReqUserName"), Field("BlockUserId"), Field("AnswerFriendReqUserId")));

        var requested = Logged("call TestSdk TestSdk.Sub_SendFriendRequest", "run 0.2");
        Assert.Equal(new[] { "True", "friend request sent", "friend request sent" }, requested.Skip(requested.Count - 3));
        var sent = Logged("call TestSdk TestSdk.Sub_GetMyFriendRequest", "run 0.2");
        Assert.Contains("Id:1 - UserName:sara@example.com - NickName:Sara - FriendState:3 - YouReqed:True", sent);
    }

    [Fact]
    public void SubMethods_SourceAndCloudDataGoThroughTheirFields()
    {
        Do("load TestSdk", "type TestSdk/GuestNickName Racer", "call TestSdk TestSdk.Sub_GuestLogin", "run 0.2");

        var changed = Logged("type TestSdk/SourceKey Coin", "type TestSdk/SourceValue 40", "type TestSdk/SourceLog gift",
            "call TestSdk TestSdk.Sub_SourceIncrement", "run 0.2", "call TestSdk TestSdk.Sub_SourceIncrement", "run 0.2");
        // Two increments of 40 on Coin give 80.
        Assert.Equal(new[] { "True", "source changed", "80" }, changed.Skip(changed.Count - 3));
        Assert.Contains("Key value:80", Logged("call TestSdk TestSdk.Sub_GetSourceValue", "run 0.2"));

        Obj("TestSdk/NewData").GetComponent<InputField>().text = "{\"GV\":\"2.0\"}";
        var saved = Logged("call TestSdk TestSdk.Sub_UpdateOnlineCloudData", "run 0.2");
        Assert.Equal(new[] { "True", "saved", "cloud data saved" }, saved.Skip(saved.Count - 3));
        Assert.Equal(new[] { "{\"GV\":\"2.0\"}" }, Logged("call TestSdk TestSdk.Sub_GetLocalCloudData"));
        // NewData is first overwritten with x, which shows that the online fetch writes the saved
        // JSON back into the field.
        Do("type TestSdk/NewData x", "call TestSdk TestSdk.Sub_GetOnlineCloudData", "run 0.2");
        Assert.Equal("{\"GV\":\"2.0\"}", Field("NewData"));
    }

    [Fact]
    public void SubMethods_WithoutSessionOrPackageOnlyLogWhy()
    {
        var logs = Logged("load TestSdk", "call TestSdk TestSdk.Sub_GetLocalProfileData", "call TestSdk TestSdk.Sub_GetLocalCloudData",
            "call TestSdk TestSdk.Sub_SubsctibePackage", "call TestSdk TestSdk.Sub_VerifySubsctibe");
        // With no session and no package, each call only logs its reason. Loading the scene adds
        // the first two lines.
        Assert.Equal(new[] { "IsAuthenticated: False", "False", "Not authenticated", "Not cloudData exist", "No package", "No package" }, logs);
    }

    // J23

    [Fact]
    public void MTNSubscribe_AnswersUnpaid()
    {
        var logs = Logged("load TestSdk", "call TestSdk TestSdk.MTNSubscribe", "run 0.1");
        // Only the last line is checked, after 0.1 s has run.
        Assert.Equal("InAppHelper: subscription com.fiery.game.sub not paid: no billing service", logs.Last());
    }
}
