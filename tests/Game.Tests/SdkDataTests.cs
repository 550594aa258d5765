/*
 * Checks the data features of Kit on a registered and verified session: cloud saves, leaderboards,
 * packages, goods and sources, friends, push and invite codes, in-app purchase logs, and the
 * parameter store behind ParameterHelper and Profile. Account makes the new user the session, so
 * each later Account or LoginAs call changes whose data the following requests read and write.
 * Backend seeding calls such as AddLeaderboard, AddPackage, AddGood and SetParameterDefault run
 * before the accounts exist. Helper adapts the parameter API's bool callback to a plain return
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TordeLix;
using UnityEngine;
using VelroraServerStandIn;
using Xunit;

public class SdkDataTests : SdkTest
{
    /// <summary>
    /// Starts the call, then advances the loop by 0.2 so that the callback can fire. If no status
    /// arrived, the test fails with "no answer" instead of reading a default.
    /// </summary>
    bool Helper(Action<Action<bool>> call)
    {
        bool? status = null;
        call(s => status = s);
        Do("run 0.2");
        Assert.True(status.HasValue, "no answer");
        return status.Value;
    }

    /// <summary>Registers and verifies an account, which becomes the session.</summary>
    UserModel Account(string email, string nickname)
    {
        // The Register answer is not checked here; only the verification that uses the printed
        // code must succeed.
        Call<UserModel>(cb => Kit.Register(email, "pw", nickname, cb));
        var verified = Call<UserModel>(cb => Kit.Verify(Printed("verification code for " + email), email, cb));
        Assert.True(verified.Status);
        return verified.Data;
    }

    /// <summary>
    /// Every account in these tests is created with the password "pw", so any of them can be logged
    /// back in this way.
    /// </summary>
    void LoginAs(string email)
    {
        Assert.True(Call<UserModel>(cb => Kit.Login(email, "pw", cb)).Status);
    }

    // J15

    [Fact]
    public void CloudSave_KeepsAnEncryptedLocalCopyPostsItAndReadsItBackForAnyUser()
    {
        var owner = Account("owner@example.com", "Owner");
        var notSaved = Call<string>(cb => Kit.PostLocalCloudModel(cb));
        // Posting before anything was saved locally fails with code -1.
        Assert.Equal((false, -1), (notSaved.Status, notSaved.Code));

        Assert.True(Call<string>(cb => Kit.SaveAndPostLocalDataWithRemote(new PlayerData { GameVersion = "1.07" }, cb)).Status);
        // The prefs copy must not show the saved version as plain text, yet getLocalCloudModel
        // decodes it back to "1.07".
        Assert.DoesNotContain("1.07", PlayerPrefs.GetString(VelroraKit.PREFS_CLOUD_DATA));
        Assert.Equal("1.07", Kit.getLocalCloudModel<PlayerData>().GameVersion);
        var fetched = Call<PlayerData>(cb => Kit.FetchCloudModel(cb));
        Assert.True(fetched.Status);
        Assert.Equal("1.07", fetched.Data.GameVersion);

        // A second account has no cloud data of its own (a success with null Data), but it can
        // still read the owner's save by id.
        Account("other@example.com", "Other");
        var othersOwn = Call<PlayerData>(cb => Kit.FetchCloudModel(cb));
        Assert.True(othersOwn.Status);
        Assert.Null(othersOwn.Data);
        var byId = Call<PlayerData>(cb => Kit.GetUserDataById(owner.Id, cb));
        Assert.Equal("1.07", byId.Data.GameVersion);
    }

    // J16

    [Fact]
    public void Leaderboards_ListTheGamesBoardsPostScoresAndRankThePlayers()
    {
        // Only the first board is listed for this game, and its id matches the one returned by
        // AddLeaderboard.
        int board = backend.AddLeaderboard("Highway", "score", 1, "best run");
        backend.AddLeaderboard("Another game", "score", 2);
        var first = Account("first@example.com", "First");

        var boards = Call<List<LeaderBoardModel>>(cb => Kit.GetLeaderBoards(cb));
        Assert.Equal(new[] { "Highway" }, boards.Data.Select(b => b.Title));
        Assert.Equal(board, boards.Data[0].Id);

        // The first score posted on the board ranks 1 with 500 points.
        var posted = Call<PostScroreModel>(cb => Kit.PostScore(new Score("score", "500"), cb));
        Assert.Equal((1, 500), (posted.Data.MyRank, posted.Data.MyPoint));
        Account("second@example.com", "Second");
        Assert.True(Call<PostScroreModel>(cb => Kit.PostScore(new Score("score", "800"), cb)).Status);
        // A score for a key with no board is refused with 404.
        var unknown = Call<PostScroreModel>(cb => Kit.PostScore(new Score("laps", "1"), cb));
        Assert.Equal((false, 404), (unknown.Status, unknown.Code));

        // After Second posts 800, First ranks 2 with 500. The board lists players by points in
        // descending order: Second 800, then First 500.
        LoginAs("first@example.com");
        var points = Call<LeaderBoardItemUserModel>(cb => Kit.GetLeaderBoardPoints(board, cb, 0, 10));
        Assert.Equal((2, 500), (points.Data.MyRank, points.Data.MyPoint));
        Assert.Equal(new[] { "Second", "First" }, points.Data.LeaderBoard.Select(r => r.Nickname));
        Assert.Equal(new[] { 800, 500 }, points.Data.LeaderBoard.Select(r => r.Point));
    }

    // J17

    [Fact]
    public void Packages_SubscribeWithThePrintedCodeShowsInTheProfileAndCancelClearsHavePackage()
    {
        backend.AddPackage("Gold", 5000, "gold.sku", "8585", "join", "leave");
        Account("sub@example.com", "Sub");

        var list = Call<List<Package>>(cb => Kit.GetPackageList(cb));
        var gold = list.Data.Single();
        Assert.Equal("Gold", gold.Title);
        Assert.True(gold.CanBuy);
        Assert.Equal("send join to 8585", Call<string>(cb => Kit.SubsctibePackage(gold, cb)).Data);
        // A wrong subscription code gives 400; the one printed by the server marks the user as
        // having the package.
        var wrong = Call<UserModel>(cb => Kit.VerifySubscribe(gold.Id, "00000", "09121234567", cb));
        Assert.Equal((false, 400), (wrong.Status, wrong.Code));
        var verified = Call<UserModel>(cb => Kit.VerifySubscribe(gold.Id, Printed("subscription code"), "09121234567", cb));
        Assert.True(verified.Data.HavePackage);

        // The profile is fetched again before HavePackage is checked. After that, the package is
        // no longer offered for purchase.
        Call<UserModel>(cb => Kit.FetchProfileData(cb));
        Assert.True(Kit.HavePackage());
        Assert.False(Call<List<Package>>(cb => Kit.GetPackageList(cb)).Data.Single().CanBuy);
        // Cancelling clears HavePackage and keeps the session signed in.
        Assert.True(Call<string>(cb => Kit.CancelPackage(gold, cb)).Status);
        Assert.False(Kit.HavePackage());
        Assert.True(Kit.isAuthenticated());
    }

    [Fact]
    public void GoodsAndSources_PurchasePaysFromTheSourceAndRefusesWhenShort()
    {
        // The good costs 100 and, with the last argument 20 taken off, its final cash is 80.
        // Buying it grants 3 Fuel.
        backend.AddGood("fuel", "Fuel pack", 100, "Coin", GoodKind.Src2Src, "Fuel", 3, 20);
        Account("buyer@example.com", "Buyer");

        var good = Call<List<Good>>(cb => Kit.GetAllGood(cb)).Data.Single();
        Assert.Equal(("fuel", 100L, 80), (good.Key, good.Cash, good.FinalCash));

        // Coin is set to 100, then raised by 50 to 150. The purchase takes 80, which leaves 70 and
        // 3 Fuel.
        Assert.Equal("100", Call<string>(cb => Kit.SourceReplace("Coin", 100, "start", cb)).Data);
        Assert.Equal("150", Call<string>(cb => Kit.SourceIncrement("Coin", 50, "bonus", cb)).Data);
        var bought = Call<GoodPurchaseResult>(cb => Kit.PurchaseGood("fuel", cb));
        Assert.Equal((70L, 80L), (bought.Data.Cash, bought.Data.NeededCash));
        Assert.Equal(3L, Call<long>(cb => Kit.GetSourceValue("Fuel", cb)).Data);

        // A second purchase needs 80 but only 70 is left, so it is refused with 402.
        var short_ = Call<GoodPurchaseResult>(cb => Kit.PurchaseGood("fuel", cb));
        Assert.Equal((false, 402), (short_.Status, short_.Code));
        // Taking 71 from 70 would go below zero, so it is refused with 400 and Coin stays at 70.
        var below = Call<string>(cb => Kit.SourceIncrement("Coin", -71, "spend", cb));
        Assert.Equal((false, 400), (below.Status, below.Code));
        Assert.Equal(70L, Call<long>(cb => Kit.GetSourceValue("Coin", cb)).Data);
    }

    [Fact]
    public void Friends_RequestAnswerBlockAndUnfriendThroughTheStateLists()
    {
        var ali = Account("ali@example.com", "Ali");
        var sara = Account("sara@example.com", "Sara");

        // Sara is the session here, having been created last. Her search finds Ali, and her
        // request then shows in her sent list but not in her received list.
        var found = Call<List<FriendModel>>(cb => Kit.SearchUser("ali", 0, cb));
        Assert.Equal(new[] { ali.Id }, found.Data.Select(f => f.Id));
        Assert.True(Call<string>(cb => Kit.SendFriendRequest("ali@example.com", cb)).Status);
        Assert.Equal(new[] { ali.Id }, Call<List<FriendModel>>(cb => Kit.GetSentRequest(0, cb)).Data.Select(f => f.Id));
        Assert.Empty(Call<List<FriendModel>>(cb => Kit.GetRecievedRequest(0, cb)).Data);

        LoginAs("ali@example.com");
        // On Ali's side the pending request has YouRequested false and FreindState 3. Accepting it
        // turns the state to 1 in the friend list.
        var received = Call<List<FriendModel>>(cb => Kit.GetRecievedRequest(0, cb)).Data.Single();
        Assert.Equal((sara.Id, false, 3), (received.Id, received.YouRequested, received.FreindState));
        Assert.True(Call<string>(cb => Kit.AnswerFriendRequest(sara.Id, true, cb)).Status);
        Assert.Equal(1, Call<List<FriendModel>>(cb => Kit.GetFriendList(0, cb)).Data.Single().FreindState);

        // Unfriending empties the friend list, and blocking puts Sara on Ali's block list.
        Assert.True(Call<string>(cb => Kit.Unfriend(sara.Id, cb)).Status);
        Assert.Empty(Call<List<FriendModel>>(cb => Kit.GetFriendList(0, cb)).Data);
        Assert.True(Call<string>(cb => Kit.BlockUser(sara.Id, cb)).Status);
        Assert.Equal(new[] { sara.Id }, Call<List<FriendModel>>(cb => Kit.GetBlockUsers(0, cb)).Data.Select(f => f.Id));

        LoginAs("sara@example.com");
        // Once blocked, Sara's new request to Ali is refused with 403, and her search no longer
        // finds him.
        var blocked = Call<string>(cb => Kit.SendFriendRequest("ali@example.com", cb));
        Assert.Equal((false, 403), (blocked.Status, blocked.Code));
        Assert.Empty(Call<List<FriendModel>>(cb => Kit.SearchUser("ali", 0, cb)).Data);
    }

    [Fact]
    public void PushCampaignAndInAppLog_ReachTheServer()
    {
        var ali = Account("ali@example.com", "Ali");
        Account("sara@example.com", "Sara");

        // Sara, the current session, pushes to Ali. The server log line must name the returned
        // notification id and Ali, and end with the title and body.
        var push = new FCMModel<NotificationModel> { notification = new NotificationModel { Title = "Race", Body = "Join me" } };
        var sent = Call<NotificationModel>(cb => Kit.SendNotification(ali.Id, push, cb));
        Assert.Equal(("Race", "Join me"), (sent.Data.Title, sent.Data.Body));
        Assert.Contains(serverLog, l => l.StartsWith("push notification " + sent.Data.NotificationId + " to user " + ali.Id) && l.EndsWith("Race - Join me"));

        // Sara sets Ali's id as her invite code, which gives Ali an invited-user count of "1".
        Assert.True(Call<string>(cb => Kit.SetMyInviteCode(ali.Id.ToString(), cb)).Status);
        LoginAs("ali@example.com");
        Assert.Equal("1", Call<string>(cb => Kit.Getinvitedusercount(cb)).Data);

        Assert.True(Call<string>(cb => Kit.SendInAppLog("u1", "coins100", 5000, 1, "order-7", "tok", cb)).Status);
        Assert.Contains("in-app purchase log from user " + ali.Id + ": item coins100, price 5000, order order-7", serverLog);
        // Repeating the log with the same order id is refused with 409.
        var again = Call<string>(cb => Kit.SendInAppLog("u1", "coins100", 5000, 1, "order-7", "tok", cb));
        Assert.Equal((false, 409), (again.Status, again.Code));
    }

    // J18

    [Fact]
    public void Parameters_GetTakesTheDefaultOn201KeepsTheLocalValueOn204AndUpdateStoresIt()
    {
        // OnlineScore gets a server default of 50, while SpeedRecord keeps its local value of 7
        // after the fetch.
        backend.SetParameterDefault("OnlineScore", 50);
        var owner = Account("owner@example.com", "Owner");
        var score = new Parameter<int>(ParameterNameEnum.OnlineScore);
        var speed = new Parameter<int>(ParameterNameEnum.SpeedRecord) { LocalValue = 7 };

        Assert.True(Helper(cb => ParameterHelper.Instance.GetParameters(cb, -1, true, true, score, speed)));
        Assert.Equal((50, 7), (score.LocalValue, speed.LocalValue));

        Assert.True(Helper(cb => ParameterHelper.Instance.UpdateParameters(cb, true, true, score.SetUpdateValue(80))));
        Assert.Equal(80, score.LocalValue);
        Assert.True(Helper(cb => ParameterHelper.Instance.UpdateParameters(cb, true, true, score.SetUpdateValue(5, ParameterOperationEnum.Increase))));
        Assert.Equal(85, score.LocalValue);

        // The third argument, 99, makes this entry fail, so the whole batch reports false and
        // speed keeps its local 7 instead of taking 9.
        var badEvent = new Parameter<int>(ParameterNameEnum.SpeedRecord).SetUpdateValue(9, ParameterOperationEnum.Replace, 99);
        Assert.False(Helper(cb => ParameterHelper.Instance.UpdateParameters(cb, true, true, speed.SetUpdateValue(9), badEvent)));
        Assert.Equal(7, speed.LocalValue);

        // Another user reads the owner's parameters by id. Score comes back as 85, while
        // PlayerLevel, which was never stored, keeps its local -1.
        Account("other@example.com", "Other");
        var hisScore = new Parameter<int>(ParameterNameEnum.OnlineScore);
        var hisLevel = new Parameter<int>(ParameterNameEnum.PlayerLevel) { LocalValue = -1 };
        Assert.True(Helper(cb => ParameterHelper.Instance.GetParametersById(owner.Id, cb, null, hisScore, hisLevel)));
        Assert.Equal((85, -1), (hisScore.LocalValue, hisLevel.LocalValue));
    }

    [Fact]
    public void ListParameters_PlainItemsByIdAndAssocListsAsOneValue()
    {
        backend.SetParameterDefault("Coin", 10);
        Account("owner@example.com", "Owner");

        // Each requested list id gets the default of 10: items 1 and 2 both read as 10.
        var coins = new ListParameter<int>(ParameterNameEnum.Coin);
        coins.SetGetListId(1, 2);
        Assert.True(Helper(cb => ParameterHelper.Instance.GetParameters(cb, -1, true, true, coins)));
        Assert.Equal(new[] { (1, 10), (2, 10) }, coins.LocalValue.Select(i => (i.Id, i.Value)));

        // ListValue builds an item from an id and a value. Only item 2 is replaced with 30, and
        // item 1 keeps 10.
        Assert.True(Helper(cb => ParameterHelper.Instance.UpdateParameters(cb, true, true, coins.SetListUpdateValue(ParameterOperationEnum.Replace, -1, 2.ListValue(30)))));
        Assert.Equal(new[] { (1, 10), (2, 30) }, coins.LocalValue.Select(i => (i.Id, i.Value)));
        var fresh = new ListParameter<int>(ParameterNameEnum.Coin);
        fresh.SetGetListId(2, 1);
        // A fresh read returns the items in the order the ids were requested: 2, then 1.
        Assert.True(Helper(cb => ParameterHelper.Instance.GetParameters(cb, -1, true, true, fresh)));
        Assert.Equal(new[] { (2, 30), (1, 10) }, fresh.LocalValue.Select(i => (i.Id, i.Value)));

        // The local values 4 and 5 take the ids 0 and 1.
        var avatars = new ListParameter<int>(ParameterNameEnum.PlayerAvatar, false, true);
        avatars.SetLocalValue(new List<int> { 4, 5 });
        // After this update the local list is unchanged.
        Assert.True(Helper(cb => ParameterHelper.Instance.UpdateParameters(cb, false, true, avatars.SetListUpdateValue(ParameterOperationEnum.Replace, -1, 1.ListValue(9), 7.ListValue(2)))));
        Assert.Equal(new[] { (0, 4), (1, 5) }, avatars.LocalValue.Select(i => (i.Id, i.Value)));
        var readBack = new ListParameter<int>(ParameterNameEnum.PlayerAvatar, false, true);
        Assert.True(Helper(cb => ParameterHelper.Instance.GetParameters(cb, -1, true, true, readBack)));
        // Reading back shows the sent items 1→9 and 7→2 merged into the stored value with 0→4, all
        // as one list.
        Assert.Equal(new[] { (0, 4), (1, 9), (7, 2) }, readBack.LocalValue.Select(i => (i.Id, i.Value)));
    }

    [Fact]
    public void Profile_UpdateAndSaveOfflineKeepsTheParametersInPrefsAndSendsThem()
    {
        Account("owner@example.com", "Owner");
        var logs = new List<string>();
        Action<LogType, string> onLog = (type, text) => logs.Add(text);
        // The handler collects log text so the send result can be asserted. It is removed in
        // finally so that later code does not keep feeding this list.
        Debug.Logged += onLog;
        try
        {
            Profile.Instance.Offline.OnlineScore.LocalValue = 1200;
            Profile.Instance.Offline.MostDistOnline.LocalValue = 3.5f;
            Profile.Instance.UpdateAndSaveOffline();
            Do("run 0.2");
        }
        finally { Debug.Logged -= onLog; }
        Assert.Contains("Offline parameters sent: True", logs);

        // After the Profile object is destroyed and a frame passes, Profile.Instance comes back
        // with the saved values. The remote read below confirms that the server also has 1200.
        UnityEngine.Object.Destroy(Profile.Instance.gameObject);
        Do("run 0.02");
        Assert.Equal(1200, Profile.Instance.Offline.OnlineScore.LocalValue);
        Assert.Equal(3.5f, Profile.Instance.Offline.MostDistOnline.LocalValue);
        var remote = new Parameter<int>(ParameterNameEnum.OnlineScore);
        Assert.True(Helper(cb => ParameterHelper.Instance.GetParameters(cb, -1, true, true, remote)));
        Assert.Equal(1200, remote.LocalValue);
    }
}
