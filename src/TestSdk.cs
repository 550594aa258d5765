/*
 * A Unity test screen that sends requests to a backend client singleton from UI inputs and writes
 * the replies to the Unity log. Sidebar buttons call the Side_ methods, which go through
 * MakeItActive so the newly chosen panel is shown and the previously chosen one is hidden. Sub_
 * methods read InputField text, parse numeric fields with int.Parse, and pass a request and a
 * callback to Singleton<VelroraKit>.Instance. The callback then logs the status, the error message
 * and parts of the response. Some callbacks also write into shared state: the package list
 * callback stores Pkg for the subscribe, verify and cancel calls, the cloud data callback fills
 * NewData for editing and re-posting, and the friend list callback fills the friend, block and
 * answer input fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TordeLix;

#region << Commons >>



#endregion

/// <summary>
/// Developer test screen. Each Sub_ method sends one request through the VelroraKit singleton, and
/// the matching callback writes the result to the log. Side_ methods switch which panel is visible.
/// </summary>
public class TestSdk : MonoBehaviour
{
    #region << Unity System Function >>

    /// <summary>
    /// Set to this instance in Awake. If more than one TestSdk exists, the one whose Awake runs
    /// last is the one kept here.
    /// </summary>
    public static TestSdk Manager;

    /// <summary>
    /// Inspector switch. When it is on, Awake deletes all PlayerPrefs before it makes any call to
    /// the client singleton.
    /// </summary>
    public bool DeletePrefs;

    public Toggle IsOldData;

    /// <summary>
    /// Register panel inputs. EmailOrPhone is also read by Sub_Verify, Sub_ReSendVerifyRegister and
    /// Sub_VerifySubsctibe, so one typed address serves registration, verification and subscription
    /// verification.
    /// </summary>
    public InputField UserName;
    public InputField Pass;
    public InputField EmailOrPhone;
    /// <summary>
    /// Read only by Sub_Login, which passes LoginEmail first and then LoginPass.
    /// </summary>
    public InputField LoginPass;
    public InputField LoginEmail;
    /// <summary>
    /// Parsed with int.Parse in Sub_GetLeaderboardPoints. Empty or non-numeric text throws
    /// FormatException before any request is sent.
    /// </summary>
    public InputField LeaderboardId;
    public InputField ParamKey;
    public InputField Value;
    public InputField GuestNickName;
    /// <summary>
    /// Shared by Sub_GuestUpgrade, Sub_GuestVerify and Sub_ReSendVerifyGuestUpgrade. The upgrade,
    /// its resend and its verification therefore all use the same address.
    /// </summary>
    public InputField GuestUpgradeEmailOrPhone;
    public InputField GuestUpgradeVerifyCode;
    public InputField GuestUpgradeNickName;
    public InputField GuestUpgradePass;
    public InputField VerifyCode;
    public InputField ForgotEmailOrPhone;
    public InputField OldPassword;
    public InputField NewPassword;
    public InputField NewNickName;
    /// <summary>
    /// Verification code that Sub_VerifySubsctibe sends together with Pkg.Id and EmailOrPhone.
    /// </summary>
    public InputField SubscribleVerifyCode;
    public InputField FindFriendQuery;
    public InputField FriendReqUserName;
    /// <summary>
    /// Filled by GetFriendListCallback with the last listed user's Id, and parsed as an int by
    /// Sub_AnswerFriendRequest.
    /// </summary>
    public InputField AnswerFriendReqUserId;
    public Toggle AnswerFriendReqState;
    /// <summary>
    /// Read by both Sub_BlockUser and Sub_UnfriendUser, and refilled by GetFriendListCallback after
    /// each list reply.
    /// </summary>
    public InputField BlockUserId;
    public InputField SourceKey;
    public InputField SourceValue;
    public InputField SourceLog;
    public InputField PushReciverUserId;
    public InputField GoodKey;
    /// <summary>
    /// In-app purchase log inputs for Sub_SendInAppLog. PurPriceCur and PurCurrency go through
    /// int.Parse, and the others are passed as text.
    /// </summary>
    public InputField PurUserId;
    public InputField PurItemId;
    public InputField PurPriceCur;
    public InputField PurCurrency;
    public InputField PurOrderId;
    public InputField PurToken;
    public InputField FriendUserId;
    public InputField GetDataId;
    public InputField JoinEventId;
    public InputField EventMatchTakePartId;
    public InputField GetEventId;
    /// <summary>
    /// Holds cloud data as JSON. GetOnlineCloudDataCallback writes the fetched PlayerData here, and
    /// Sub_UpdateOnlineCloudData parses it back, so a tester can fetch, edit the text and post it
    /// again.
    /// </summary>
    public InputField NewData;

    /// <summary>
    /// Panels shown by the Side_ methods. Each one is passed to MakeItActive, which hides whichever
    /// panel was shown before.
    /// </summary>
    public GameObject RegisterLoginPanel;
    public GameObject GuestLoginPanel;
    public GameObject ProfilePanel;
    public GameObject LeaderboardPanel;
    public GameObject PostScorePanel;
    public GameObject SubsctibePanel;
    public GameObject UpdateProfilePanel;
    public GameObject FriendListPanel;
    public GameObject SourcePanel;
    public GameObject PushNotificationPanel;
    public GameObject GoodPanel;
    public GameObject PhotonPanel;
    public GameObject InvitePanel;
    public GameObject Event;

    /// <summary>
    /// Stays null until the first Side_ call, so that first call only shows a panel and hides
    /// nothing.
    /// </summary>
    private GameObject ActiveMenu;

    private int m_LastPhotonACKTime;
    private double m_LastPhotonACKTimeReceived;

    /// <summary>
    /// Set only by GetPackageListCallBack to the first package returned. Sub_GetPackageList must
    /// have completed before Sub_SubsctibePackage, Sub_VerifySubsctibe or Sub_CancelSubsctible have
    /// a package to send.
    /// </summary>
    private Package Pkg;

    /// <summary>
    /// Marked Serializable so JsonUtility.ToJson in GetOnlineCloudDataOldCallback writes its public
    /// fields, including the FormationData list, the TeamsData list and the AchievemetnsData array.
    /// </summary>
    [Serializable]
    public class PlayerDataOld
    {
        public List<int> FormationData;

        /// <summary>
        /// Each entry is a PlayerTeamDataOld, the per-team record with minimums, levels and win and
        /// match counts.
        /// </summary>
        public List<PlayerTeamDataOld> TeamsData;

        public int SelectedTeam;

        public int SelectedFormation;

        public int AvatarId;
        public string LevelName;
        public int Level;
        public int[] AchievemetnsData;
        public int CoachId;
        public int CoachMatchesUsed;
        public float SkillPointCounter;
        public int popularityParameter;
        public int TotalCoin;
        public int TotalSkillsWon, TotalWin, TotalMatch;
        public int TorWin;
        public int WinCycle;
        public int TotalGoal;
        public int LastMatchState;
        public int LastTimeChecked;

        public bool isTutorialDone;
        public bool isTextTutorialDone;

        public int fanTeamIndex = 0;

        public bool HaveSubscription;

        public int NextTimePrompRegister;
        public int NextTimePromptSubscribe;

    }

    /// <summary>
    /// Element type of PlayerDataOld.TeamsData. Its eleven fields match, key for key, the team
    /// entries inside the oldData JSON sample.
    /// </summary>
    [Serializable]
    public class PlayerTeamDataOld
    {
        public int id;
        public int aimMin;
        public int aimLevel;
        public int timeMin;
        public int timeLevel;
        public int forceMin;
        public int forceLevel;
        public int dominanceLevel;
        public int popularityParameter;
        public int totalWin;
        public int totalMatch;
    }

    #endregion

    #region << EVENTS >>

    /// <summary>
    /// Runs before Start. It registers the static Manager, optionally clears prefs, and then logs
    /// the session state and the version check, in that order.
    /// </summary>
    private void Awake()
    {
        Manager = this;

        // Runs before the authentication check, so the client is first queried after the prefs are
        // cleared.
        if (DeletePrefs)
        {
            PlayerPrefs.DeleteAll();

            Debug.logger.Log("Pref deleted");
        }

        string UserIdLog = string.Empty;
        string NickNameLog = string.Empty;
        string UserNameLog = string.Empty;

        // The three profile strings stay empty unless the client reports a session.
        // Unauthenticated, the log line ends right after "IsAuthenticated: False". Authenticated,
        // it reads, for example, "IsAuthenticated: True UserId:42 | NickName:... | UserName:...".
        if (Singleton<VelroraKit>.Instance.isAuthenticated())
        {
            UserIdLog = " UserId:" + Singleton<VelroraKit>.Instance.getLocalProfileData().Id.ToString();
            NickNameLog = " | NickName:" + Singleton<VelroraKit>.Instance.getLocalProfileData().Nickname;
            UserNameLog = " | UserName:" + Singleton<VelroraKit>.Instance.getLocalProfileData().Username;
        }

        Debug.logger.Log("IsAuthenticated: " + Singleton<VelroraKit>.Instance.isAuthenticated() + UserIdLog + NickNameLog + UserNameLog);

        // Logs the bool from UserVersionIsValid. With ExpiredVersions as initialized, this prints
        // False.
        Debug.logger.Log(UserVersionIsValid());
    }

    private void Start()
    {
    }

    /// <summary>
    /// Fixed JSON sample of a player record. Its TeamsData holds two entries, with ids 0 and 37,
    /// and both carry the same key set as PlayerTeamDataOld.
    /// </summary>
    private string oldData = "{\"LevelName\":\"l\",\"Level\":1,\"AvatarId\":0,\"Coin\":1000,\"SkillPoint\":5,\"TotalCoin\":0,\"TotalLevel\":0,\"popularityParameter\":0,\"TotalWin\":0,\"TotalMatch\":0,\"TorWin\":0,\"CoachId\":-1,\"WinCycle\":0,\"TotalGoal\":0,\"LastTimeChecked\":0,\"IsTutorialDone\":false,\"LastMatchStatus\":0,\"fanTeamIndex\":-1,\"FormationData\":[\"0\",\"1\"],\"TeamsData\":[{\"id\":0,\"aimMin\":1,\"timeMin\":1,\"forceMin\":1,\"aimLevel\":-1,\"timeLevel\":-1,\"forceLevel\":-1,\"dominanceLevel\":1,\"popularityParameter\":0,\"totalWin\":0,\"totalMatch\":0},{\"id\":37,\"aimMin\":1,\"timeMin\":1,\"forceMin\":1,\"aimLevel\":-1,\"timeLevel\":-1,\"forceLevel\":-1,\"dominanceLevel\":1,\"popularityParameter\":0,\"totalWin\":0,\"totalMatch\":0}],\"SelectedTeam\":\"0\",\"SelectedFormation\":\"0\"}";

    /// <summary>
    /// Version strings checked by UserVersionIsValid. "1.05", the GameVersion set by
    /// BuildTestCloudData, is also in this list.
    /// </summary>
    private List<string> ExpiredVersions = new List<string> { "1.04", "1.05", "1.06" };

    /// <summary>
    /// Returns true only when IsSecure is true and "1.04" is absent from ExpiredVersions. Because
    /// IsSecure is a constant true, the first branch never runs. With the list as initialized,
    /// Contains("1.04") is true, so the method returns false. Removing "1.04" from the list would
    /// make it return true.
    /// </summary>
    public bool UserVersionIsValid()
    {
        const bool IsSecure = true;

        if (!IsSecure)
        {
            return false;
        }

        if (IsSecure && !ExpiredVersions.Contains("1.04"))
        {
            return true;
        }

        return false;
    }

    #endregion

    #region << Panel Functions >>
    /// <summary>
    /// Hides the previously shown panel and then shows and records the new one. For example, after
    /// choosing the Leaderboard panel and then the PostScore panel, LeaderboardPanel is inactive
    /// and PostScorePanel is active. Choosing the same panel twice deactivates it and then
    /// reactivates it, so it stays visible.
    /// </summary>
    private void MakeItActive(GameObject sidebarItem)
    {
        if (ActiveMenu != null)
        {
            ActiveMenu.SetActive(false);
        }
        ActiveMenu = sidebarItem;
        ActiveMenu.SetActive(true);
    }
    #region << Getter >>
    /// <summary>
    /// Returns a new PlayerData with only GameVersion set, to "1.05". Every other field keeps
    /// whatever default PlayerData gives it.
    /// </summary>
    private PlayerData BuildTestCloudData()
    {
        PlayerData data = new PlayerData();
        data.GameVersion = "1.05";

        return data;
    }
    #endregion
    #region << SideBar >>
    public void Side_GuestRegisterLogin()
    {
        MakeItActive(GuestLoginPanel);
    }

    public void Side_RegisterLogin()
    {
        MakeItActive(RegisterLoginPanel);
    }

    public void Side_CloudData()
    {
        MakeItActive(ProfilePanel);
    }

    public void Side_Leaderboard()
    {
        MakeItActive(LeaderboardPanel);
    }

    /// <summary>
    /// Loads the scene named "Start" in Unity's default single mode, which unloads this scene and
    /// this test object with it.
    /// </summary>
    public void Side_StartMenuScene()
    {
        SceneManager.LoadScene("Start");
    }

    public void Side_PostScore()
    {
        MakeItActive(PostScorePanel);
    }

    public void Side_Subsctibe()
    {
        MakeItActive(SubsctibePanel);
    }

    public void Side_ChangePassword()
    {
        MakeItActive(UpdateProfilePanel);
    }

    public void Side_FrienList()
    {
        MakeItActive(FriendListPanel);
    }

    public void Side_Source()
    {
        MakeItActive(SourcePanel);
    }

    public void Side_PushNotification()
    {
        MakeItActive(PushNotificationPanel);
    }

    public void Side_Good()
    {
        MakeItActive(GoodPanel);
    }

    public void Side_Photon()
    {
        MakeItActive(PhotonPanel);
    }

    public void Side_Invite()
    {
        MakeItActive(InvitePanel);
    }

    public void Side_Event()
    {
        MakeItActive(Event);
    }
    #endregion
    #endregion

    #region << SUBs >>
    #region << RegisterLogin >>
    /// <summary>
    /// Shares LoginCallback with the other requests that answer with a UserModel.
    /// </summary>
    public void Sub_GuestLogin()
    {
        Singleton<VelroraKit>.Instance.AnonymousLogin(GuestNickName.text, LoginCallback);
    }


    /// <summary>
    /// First step of the guest upgrade. The reply is a string that GuestUpgradeCallback logs. The
    /// code sent to the address is then entered in GuestUpgradeVerifyCode and submitted with
    /// Sub_GuestVerify.
    /// </summary>
    public void Sub_GuestUpgrade()
    {
        Singleton<VelroraKit>.Instance.UpgradeGuest(GuestUpgradeEmailOrPhone.text, GuestUpgradePass.text, GuestUpgradeNickName.text, GuestUpgradeCallback);
    }

    public void Sub_GuestVerify()
    {
        // Pairs the typed code with the same address field that Sub_GuestUpgrade used. The
        // UserModel reply goes to LoginCallback.
        Singleton<VelroraKit>.Instance.VerifyGuest(GuestUpgradeVerifyCode.text, GuestUpgradeEmailOrPhone.text, LoginCallback);
    }

    public void Sub_ReSendVerifyGuestUpgrade()
    {
        Singleton<VelroraKit>.Instance.ResendVerifyCodeForUpgrade(GuestUpgradeEmailOrPhone.text, ReSendVerifyGuestUpgradeCallback);
    }

    public void Sub_ReSendVerifyRegister()
    {
        Singleton<VelroraKit>.Instance.ResendVerifyCodeRegister(EmailOrPhone.text, ReSendVerifyRegisterCallback);
    }

    /// <summary>
    /// Starts registration. Its completion goes through Sub_Verify, which sends VerifyCode for the
    /// same EmailOrPhone and receives a UserModel in LoginCallback.
    /// </summary>
    public void Sub_Register()
    {
        Singleton<VelroraKit>.Instance.Register(EmailOrPhone.text, Pass.text, UserName.text, RegisterCallback);
    }

    public void Sub_Verify()
    {
        Singleton<VelroraKit>.Instance.Verify(VerifyCode.text, EmailOrPhone.text, LoginCallback);
    }

    public void Sub_Login()
    {
        Singleton<VelroraKit>.Instance.Login(LoginEmail.text, LoginPass.text, LoginCallback);
    }

    public void Sub_ForgotPass()
    {
        // Sends only the address. The string reply goes to ForgotPassCallback, which other
        // requests also use.
        Singleton<VelroraKit>.Instance.ResetPassword(ForgotEmailOrPhone.text, ForgotPassCallback);
    }
    #endregion
    #region << CloudData >>
    /// <summary>
    /// Deserializes the NewData text with Newtonsoft into PlayerData before sending. Malformed JSON
    /// throws at this line, so no request is made.
    /// </summary>
    public void Sub_UpdateOnlineCloudData()
    {
        var convertValue = JsonConvert.DeserializeObject<PlayerData>(NewData.text);
        Singleton<VelroraKit>.Instance.SaveAndPostLocalDataWithRemote(convertValue, UpdateOnlineCloudData);
    }

    public void Sub_UpdateOnlineBadCloudData()
    {
        // Fixed JSON literal with abbreviated keys, parsed into PlayerData. It is logged after
        // re-serializing, so the log shows what PlayerData holds after parsing, and it is then
        // posted through the same save call and callback as Sub_UpdateOnlineCloudData.
        var convertValue = JsonConvert.DeserializeObject<PlayerData>("{\"FD\":[],\"TD\":[],\"ST\":0,\"SF\":0,\"AI\":0,\"LN\":null,\"Lvl\":0,\"AD\":[],\"CI\":0,\"CMU\":0,\"SPC\":0.0,\"PP\":0,\"TC\":0,\"TSW\":0,\"TW\":0,\"TM\":0,\"TWi\":0,\"WC\":0,\"TG\":0,\"LMS\":0,\"LTC\":1502294545,\"ITD\":true,\"ITTD\":false,\"FTI\":36,\"HS\":false,\"NTPR\":0,\"NTPS\":0,\"GV\":\"1.05\",\"IUTD\":false}");
        Debug.logger.Log("New bad data: " + JsonConvert.SerializeObject(convertValue));
        Singleton<VelroraKit>.Instance.SaveAndPostLocalDataWithRemote(convertValue, UpdateOnlineCloudData);
    }

    public void Sub_GetOnlineCloudData()
    {
        // The reply lands in GetOnlineCloudDataCallback, which copies it into NewData for editing.
        Singleton<VelroraKit>.Instance.FetchCloudModel(GetOnlineCloudDataCallback);
    }

    public void Sub_GetLeaderboard()
    {
        Singleton<VelroraKit>.Instance.GetLeaderBoards(GetLeaderboardCallback);
    }
    public void Sub_GetLeaderboardPoints()
    {
        // Parses LeaderboardId, typically an Id listed by GetLeaderboardCallback, and passes the
        // fixed values 0 and 10 as the last two arguments.
        Singleton<VelroraKit>.Instance.GetLeaderBoardPoints(int.Parse(LeaderboardId.text), GetLeaderboardPointsCallback, 0, 10);
    }
    public void Sub_GetLocalProfileData()
    {
        // Checks isAuthenticated first and reads the local profile only when there is a session.
        // Otherwise it logs a message instead.
        if (Singleton<VelroraKit>.Instance.isAuthenticated())
        {
            var profile = Singleton<VelroraKit>.Instance.getLocalProfileData();
            Debug.logger.Log(profile.Id);
        }
        else
        {
            Debug.logger.Log("Not authenticated");
        }
    }
    public void Sub_GetLocalCloudData()
    {
        // Reads the locally held cloud model without a network call. A null result logs the "Not
        // cloudData exist" message instead of JSON.
        var data = Singleton<VelroraKit>.Instance.getLocalCloudModel<PlayerData>();
        if (data != null)
        {
            Debug.logger.Log(JsonConvert.SerializeObject(data));
        }
        else
        {
            Debug.logger.Log("Not cloudData exist");
        }
    }
    #endregion
    #region << Subscribtes >>
    /// <summary>
    /// Must be called and answered before the subscribe, verify or cancel buttons have a Pkg to
    /// work with.
    /// </summary>
    public void Sub_GetPackageList()
    {
        Singleton<VelroraKit>.Instance.GetPackageList(GetPackageListCallBack);
    }

    public void Sub_SubsctibePackage()
    {
        // Until GetPackageListCallBack has stored a package, this logs and returns without sending
        // anything.
        if (Pkg == null)
        {
            Debug.logger.Log("No package");
            return;
        }
        Singleton<VelroraKit>.Instance.SubsctibePackage(Pkg, SubsctibePackageCallback);
    }

    public void Sub_VerifySubsctibe()
    {
        if (Pkg == null)
        {
            Debug.logger.Log("No package");
            return;
        }
        // Sends Pkg.Id, the typed subscription code and the register panel's EmailOrPhone.
        Singleton<VelroraKit>.Instance.VerifySubscribe(Pkg.Id, SubscribleVerifyCode.text, EmailOrPhone.text, VerifySubsctibeCallback);
    }

    public void Sub_CheckOffileSubsctibe()
    {
        // Queried synchronously from the client, with no callback. The log shows "Have package: "
        // followed by the returned bool.
        Debug.logger.Log("Have package: " + Singleton<VelroraKit>.Instance.HavePackage());
    }
    #endregion
    #region << Update Profile >>
    public void Sub_UpdateProfile()
    {
        Singleton<VelroraKit>.Instance.UpdateProfile(NewNickName.text, OldPassword.text, NewPassword.text, UpdateProfileCallback);
    }

    public void Sub_CancelSubsctible()
    {
        // Sends whatever Pkg the package list callback last stored.
        Singleton<VelroraKit>.Instance.CancelPackage(Pkg, CancelSubsctibleCallback);
    }

    public void Sub_LogOut()
    {
        Singleton<VelroraKit>.Instance.LogOut();
    }
    #endregion
    #region << Friends >>
    public void Sub_GetFriendList()
    {
        // The friend list, the sent and received requests, the block list and the search all pass
        // 0 as a numeric argument and share GetFriendListCallback. After any of them, the input
        // fields hold the last user returned.
        Singleton<VelroraKit>.Instance.GetFriendList(0, GetFriendListCallback);
    }

    public void Sub_GetMyFriendRequest()
    {
        Singleton<VelroraKit>.Instance.GetSentRequest(0, GetFriendListCallback);
    }

    public void Sub_GetFriendRequest()
    {
        Singleton<VelroraKit>.Instance.GetRecievedRequest(0, GetFriendListCallback);
    }

    public void Sub_GetBlockList()
    {
        Singleton<VelroraKit>.Instance.GetBlockUsers(0, GetFriendListCallback);
    }

    public void Sub_FindFriend()
    {
        Singleton<VelroraKit>.Instance.SearchUser(FindFriendQuery.text, 0, GetFriendListCallback);
    }

    public void Sub_SendFriendRequest()
    {
        Singleton<VelroraKit>.Instance.SendFriendRequest(FriendReqUserName.text, FriendReqCallback);
    }

    public void Sub_AnswerFriendRequest()
    {
        // The AnswerFriendReqState toggle supplies the bool argument, and the user id comes from
        // AnswerFriendReqUserId parsed as an int.
        Singleton<VelroraKit>.Instance.AnswerFriendRequest(int.Parse(AnswerFriendReqUserId.text), AnswerFriendReqState.isOn, FriendReqCallback);
    }

    public void Sub_BlockUser()
    {
        Singleton<VelroraKit>.Instance.BlockUser(int.Parse(BlockUserId.text), FriendReqCallback);
    }

    /// <summary>
    /// Reads BlockUserId, the same field as Sub_BlockUser, so the user targeted by Block is also
    /// the one targeted by Unfriend.
    /// </summary>
    public void Sub_UnfriendUser()
    {
        Singleton<VelroraKit>.Instance.Unfriend(int.Parse(BlockUserId.text), FriendReqCallback);
    }
    #endregion
    #region << Push Notif >>
    /// <summary>
    /// Builds a notification with a fixed title and body and sends it to the user id parsed from
    /// PushReciverUserId.
    /// </summary>
    public void Sub_SendPush()
    {
        var body = new NotificationModel();
        body.Body = "Doe";
        body.Title = "Alex";

        var reciverId = int.Parse(PushReciverUserId.text);

        // The same NotificationModel object fills both the data and the notification slots of the
        // FCM payload.
        var fcmModel = new FCMModel<NotificationModel> { data = body, notification = body };

        Singleton<VelroraKit>.Instance.SendNotification(reciverId, fcmModel, SendNotificationCallback);
    }
    #endregion
    #region << Source >>
    public void Sub_GetSourceValue()
    {
        Singleton<VelroraKit>.Instance.GetSourceValue(SourceKey.text, GetSourceValueCallback);
    }

    /// <summary>
    /// Sub_SourceIncrement and Sub_SourceReplace send the same three inputs and share
    /// SetSourceCallback. They differ only in the client method called. SourceValue must parse as
    /// an int.
    /// </summary>
    public void Sub_SourceIncrement()
    {
        Singleton<VelroraKit>.Instance.SourceIncrement(SourceKey.text, int.Parse(SourceValue.text), SourceLog.text, SetSourceCallback);
    }

    public void Sub_SourceReplace()
    {
        Singleton<VelroraKit>.Instance.SourceReplace(SourceKey.text, int.Parse(SourceValue.text), SourceLog.text, SetSourceCallback);
    }
    #endregion
    #region << Goods >>
    public void Sub_GetAllGood()
    {
        Singleton<VelroraKit>.Instance.GetAllGood(GetAllGoodCallback);
    }

    public void Sub_PurchaseGood()
    {
        Singleton<VelroraKit>.Instance.PurchaseGood(GoodKey.text, PurchaseGoodCallback);
    }

    public void Sub_SendInAppLog()
    {
        // Five values pass as text and two are parsed as ints. If either parse fails, the
        // exception is thrown before the log request is built.
        Singleton<VelroraKit>.Instance.SendInAppLog(PurUserId.text, PurItemId.text, int.Parse(PurPriceCur.text), int.Parse(PurCurrency.text), PurOrderId.text, PurToken.text, SendInAppLog);
    }

    public void Sub_RecoverAnnonymous()
    {
        Singleton<VelroraKit>.Instance.RecoverAnonymous(RecoverAnnonymousCallback);
    }
    #endregion
    #region << GetById >>
    public void Sub_GetDataById()
    {
        // Uses GetOnlineCloudDataCallback, so another user's data replaces whatever JSON is in
        // NewData.
        Singleton<VelroraKit>.Instance.GetUserDataById(int.Parse(GetDataId.text), GetOnlineCloudDataCallback);
    }

    public void Sub_SetInviteCode()
    {
    }

    public void Sub_Getinvitedusercount()
    {
        // The reply is a string, so it reuses ForgotPassCallback for logging.
        Singleton<VelroraKit>.Instance.Getinvitedusercount(ForgotPassCallback);
    }
    #endregion
    #region << Event >>
    public void MTNSubscribe()
    {
        // Calls InAppHelper directly with a fixed product id and null as the second argument. No
        // callback of this class logs the outcome.
        InAppHelper.launchSubscriptionPurchase("com.fiery.game.sub", null);
    }

    public void Sub_GetAllEvents()
    {
        // Passes the fixed values 0 and 10 to GetAllEvent. The reply goes to GetAllEventCallback.
        Singleton<VelroraKit>.Instance.GetAllEvent(0, 10, GetAllEventCallback);
    }
    public void Sub_GetEvent()
    {
        // Parses GetEventId and passes false as the third argument. GetEventCallback logs the club
        // and match counts.
        Singleton<VelroraKit>.Instance.GetEvent(int.Parse(GetEventId.text), GetEventCallback, false);
    }
    public void Sub_JoinToEvent()
    {
        // Joining an event answers with a GoodPurchaseResult, which PurchaseEventCallback reads
        // for Cash.
        Singleton<VelroraKit>.Instance.JoinToEvent(int.Parse(JoinEventId.text), PurchaseEventCallback);
    }

    public void Sub_MatchTakePart()
    {
        // Reuses ForgotPassCallback, which logs a string response.
        Singleton<VelroraKit>.Instance.MatchTakePart(int.Parse(EventMatchTakePartId.text), ForgotPassCallback);
    }

    #endregion


    #endregion

    #region << CALLBACKs >>

    #region << Register Login >>
    /// <summary>
    /// Logs the status, the new user's Id and Nickname, and the error message, in that order.
    /// </summary>
    private void RegisterCallback(bool status, UserModel response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(response.Id);
        Debug.logger.Log(response.Nickname);
        Debug.logger.Log(error_message);
    }

    /// <summary>
    /// Shared by Sub_GuestLogin, Sub_GuestVerify, Sub_Verify and Sub_Login, since all four answer
    /// with a UserModel.
    /// </summary>
    private void LoginCallback(bool status, UserModel response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response.Nickname);
        Debug.logger.Log(response.Username);
        Debug.logger.Log(response.Id);
    }

    private void ReSendVerifyRegisterCallback(bool status, string response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(response);
        Debug.logger.Log(error_message);
    }

    /// <summary>
    /// Shared by Sub_ForgotPass, Sub_Getinvitedusercount and Sub_MatchTakePart. Each logs the
    /// status, the string reply and the error.
    /// </summary>
    private void ForgotPassCallback(bool status, string response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(response);
        Debug.logger.Log(error_message);
    }
    /// <summary>
    /// Logs only the Cash field of the GoodPurchaseResult, between the status and the error.
    /// </summary>
    private void PurchaseEventCallback(bool status, GoodPurchaseResult response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(response.Cash);
        Debug.logger.Log(error_message);
    }

    private void GuestUpgradeCallback(bool status, string response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(response);
        Debug.logger.Log(error_message);
    }

    private void ReSendVerifyGuestUpgradeCallback(bool status, string response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(response);
        Debug.logger.Log(error_message);
    }
    #endregion

    #region << Cloud Data >>
    /// <summary>
    /// Callback for both Sub_UpdateOnlineCloudData and Sub_UpdateOnlineBadCloudData. It logs the
    /// string reply of the save call.
    /// </summary>
    private void UpdateOnlineCloudData(bool status, string response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(response);
        Debug.logger.Log(error_message);
    }

    /// <summary>
    /// Writes the reply into NewData before logging it, so the editable text always matches the
    /// last fetch, whether from FetchCloudModel or from GetUserDataById.
    /// </summary>
    private void GetOnlineCloudDataCallback(bool status, PlayerData response, string error_message, int code)
    {
        Debug.logger.Log(status);
        NewData.text = JsonConvert.SerializeObject(response);
        Debug.logger.Log(JsonConvert.SerializeObject(response));
        Debug.logger.Log(error_message);
    }
    /// <summary>
    /// Serializes with Unity's JsonUtility rather than Newtonsoft, which writes the Serializable
    /// PlayerDataOld fields by their declared names.
    /// </summary>
    private void GetOnlineCloudDataOldCallback(bool status, PlayerDataOld response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(JsonUtility.ToJson(response));
        Debug.logger.Log(error_message);
    }
    #endregion
    #region << LeaderBoard >>
    /// <summary>
    /// Each line logs Id, Title and Description. The Id is what Sub_GetLeaderboardPoints expects in
    /// LeaderboardId.
    /// </summary>
    private void GetLeaderboardCallback(bool status, List<LeaderBoardModel> response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        foreach (var item in response)
        {
            Debug.logger.Log(item.Id + " | " + item.Title + " | " + item.Description);
        }
    }

    private void GetLeaderboardPointsCallback(bool status, LeaderBoardItemUserModel response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response.MyRank + " | " + response.MyPoint);
    }

    /// <summary>
    /// Answer to TestPostScore. It logs the MyPoint value returned after posting.
    /// </summary>
    private void PostScoreCallback(bool status, PostScroreModel response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response.MyPoint);
    }
    #endregion
    #region << Subscribtes >>
    /// <summary>
    /// Logs CanBuy for the first package and stores it in Pkg. The list needs at least one entry,
    /// since index 0 is read twice.
    /// </summary>
    private void GetPackageListCallBack(bool status, List<Package> response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log("CanBuy: " + response[0].CanBuy);
        Pkg = response[0];
    }

    private void SubsctibePackageCallback(bool status, string response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response);
    }

    /// <summary>
    /// Passes the whole UserModel to the logger, so the output is that object's ToString rather
    /// than a specific field.
    /// </summary>
    private void VerifySubsctibeCallback(bool status, UserModel response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response);
    }
    #endregion

    #region << Update Profile >>
    private void UpdateProfileCallback(bool status, UserModel response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response.Username);
    }

    private void CancelSubsctibleCallback(bool status, string response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response);
    }
    #endregion
    #region << Friends >>
    /// <summary>
    /// Shared by every list and search request under Friends. After logging each entry, it fills
    /// the follow-up input fields from the last entry.
    /// </summary>
    private void GetFriendListCallback(bool status, List<FriendModel> response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        foreach (var item in response)
        {
            // The placeholders are numbered out of argument order: {4} is Id and {3} is Username,
            // so each line reads Id, UserName, NickName, FriendState, YouReqed.
            Debug.logger.Log(string.Format("Id:{4} - UserName:{3} - NickName:{0} - FriendState:{1} - YouReqed:{2}", item.Nickname, item.FreindState, item.YouRequested, item.Username, item.Id));
        }

        // response.Count - 1 is the last index. An empty list leaves the fields as they are.
        if (response.Count == 0)
            return;
        // Filling these four fields lets a tester send a request, block or unfriend, or answer a
        // request for the last listed user without typing an id.
        FriendReqUserName.text = response[response.Count - 1].Username;
        FriendUserId.text = response[response.Count - 1].Id.ToString();
        BlockUserId.text = response[response.Count - 1].Id.ToString();
        AnswerFriendReqUserId.text = response[response.Count - 1].Id.ToString();
    }

    private void FriendReqCallback(bool status, string response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response);
    }
    #endregion
    #region << Source >>
    /// <summary>
    /// The source value arrives as a long. Sub_SourceIncrement and Sub_SourceReplace send int
    /// values.
    /// </summary>
    private void GetSourceValueCallback(bool status, long response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log("Key value:" + response);
    }

    private void SetSourceCallback(bool status, string response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response);
    }
    #endregion
    #region << Notifications >>
    private void SendNotificationCallback(bool status, NotificationModel response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response.Title);
    }
    #endregion
    #region << Goods >>
    /// <summary>
    /// One log line per Good, with its Key followed by the title, thumbnail and pricing fields
    /// Cash, Discount, FinalCash and CashUnit.
    /// </summary>
    private void GetAllGoodCallback(bool status, List<Good> response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        foreach (var item in response)
        {
            Debug.logger.Log(string.Format("Key:{0} | Title:{1} | ThumbImage:{2} | Cash:{3} | Discount:{4} |  FinalCash:{5} |  CashUnit:{6}", item.Key, item.Title, item.ThumbImage, item.Cash, item.Discount, item.FinalCash, item.CashUnit));
        }
    }

    private void PurchaseGoodCallback(bool status, GoodPurchaseResult response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response);
    }

    /// <summary>
    /// Callback passed by Sub_SendInAppLog. It logs the status, the error and the string reply.
    /// </summary>
    private void SendInAppLog(bool status, string response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(error_message);
        Debug.logger.Log(response);
    }
    private void RecoverAnnonymousCallback(bool status, string response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(response);
        Debug.logger.Log(error_message);
    }
    #endregion
    #region << Event >>
    /// <summary>
    /// Only the first event's CreatedAt is logged, when there is one.
    /// </summary>
    private void GetAllEventCallback(bool status, List<EventResponseBase> response, string error_message, int code)
    {
        Debug.logger.Log(status);
        if (response != null && response.Count > 0)
            Debug.logger.Log(response[0].CreatedAt);
        Debug.logger.Log(error_message);
    }

    /// <summary>
    /// Logs the number of entries in the event's Clubs and Matchs collections, for example "3 clubs
    /// | 5 matchs".
    /// </summary>
    private void GetEventCallback(bool status, EventResponseClass response, string error_message, int code)
    {
        Debug.logger.Log(status);
        Debug.logger.Log(response.Clubs.Count + " clubs | " + response.Matchs.Count + " matchs");
        Debug.logger.Log(error_message);
    }
    #endregion


    #endregion
    /// <summary>
    /// Posts a Score with the key "scor" and a random value. Random.Range with int arguments
    /// excludes its maximum, so the value is a string from "1000" to "9998".
    /// </summary>
    public void TestPostScore()
    {
        Singleton<VelroraKit>.Instance.PostScore(new Score("scor", UnityEngine.Random.Range(1000, 9999).ToString()), PostScoreCallback);
    }
}
