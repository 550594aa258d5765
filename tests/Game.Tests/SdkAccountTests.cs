/*
 * Drives the account flows of Kit against a local backend: guest login and recovery, email
 * registration with code verification, upgrading a guest by phone, and how logins behave while the
 * server is down. Each step goes through the inherited Call helper, whose answer exposes Status,
 * Code and Data. The tests then check the side effects in PlayerPrefs, in the RequestHelper
 * headers and in the server log. Verification codes are taken from lines the server writes to that
 * log, so each test must register or resend first, then read the code, then verify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TordeLix;
using UnityEngine;
using VelroraServerStandIn;
using Xunit;

public class SdkAccountTests : SdkTest
{
    /// <summary>
    /// Counts the log lines that announce a code for this email or phone. The shared log is locked
    /// so the count does not race with whatever appends to it.
    /// </summary>
    int CodesPrinted(string ident)
    {
        lock (serverLog)
            return serverLog.Count(l => l.StartsWith("verification code for " + ident + ": "));
    }

    [Fact]
    public void GuestLogin_KeepsTheTokenEncryptedSendsItAsHeaderAndRecoversAfterLogOut()
    {
        var login = Call<UserModel>(cb => Kit.AnonymousLogin("Racer", cb));

        Assert.True(login.Status);
        Assert.Equal("Racer", login.Data.Nickname);
        // The prefs entry holds the token only in encrypted form: it must decrypt to a non-empty
        // token that does not appear in the stored text.
        string stored = PlayerPrefs.GetString(VelroraKit.PREFS_SECRET_KEY);
        string token = AES.Decrypt(stored);
        Assert.NotEmpty(token);
        Assert.DoesNotContain(token, stored);
        // The same decrypted token is installed as the SecretKey request header, and the cached
        // profile must not carry it.
        Assert.Equal(token, RequestHelper.Instance.Headers["SecretKey"]);
        Assert.Equal(login.Data.Id, PlayerPrefs.GetInt(VelroraKit.PREFS_USER_ID));
        Assert.DoesNotContain(token, PlayerPrefs.GetString(VelroraKit.PREFS_PROFILE_DATA));

        var me = Call<UserModel>(cb => Kit.FetchProfileData(cb));
        Assert.True(me.Status);
        Assert.Equal(login.Data.Id, me.Data.Id);
        Assert.Equal("Racer", Kit.getLocalProfileData().Nickname);

        // The recovered string is kept so that the guest session can be restored after the logout
        // below.
        var recovered = Call<string>(cb => Kit.RecoverAnonymous(cb));
        Kit.LogOut();
        Assert.False(Kit.isAuthenticated());
        Assert.False(RequestHelper.Instance.Headers.ContainsKey("SecretKey"));
        var refused = Call<UserModel>(cb => Kit.FetchProfileData(cb));
        // Logging out removes the SecretKey header, so an authenticated request is then refused
        // with 401.
        Assert.Equal((false, 401), (refused.Status, refused.Code));

        // The token is padded with spaces. The header check after it shows that RecoverGuest trims
        // the token before using it.
        var again = Call<UserModel>(cb => Kit.RecoverGuest(" " + recovered.Data + " ", cb));
        Assert.True(again.Status);
        Assert.Equal(login.Data.Id, again.Data.Id);
        Assert.Equal(recovered.Data, RequestHelper.Instance.Headers["SecretKey"]);
    }

    [Fact]
    public void Register_VerifiesWithThePrintedCodeThenLoginUpdateProfileAndResetPassword()
    {
        const string email = "ali@example.com";
        var registered = Call<UserModel>(cb => Kit.Register(email, "pass1", "Ali", cb));
        Assert.True(registered.Status);
        Assert.Equal("Ali", registered.Data.Nickname);
        // Registering alone does not authenticate; only a successful Verify does.
        Assert.False(Kit.isAuthenticated());
        Assert.True(Call<string>(cb => Kit.ResendVerifyCodeRegister(email, cb)).Status);
        // Two codes are expected: one printed on registration and one on the resend.
        Assert.Equal(2, CodesPrinted(email));
        string code = Printed("verification code for " + email);
        // A wrong code is refused with 400 and leaves the session unauthenticated.
        var wrong = Call<UserModel>(cb => Kit.Verify("00000", email, cb));
        Assert.Equal((false, 400), (wrong.Status, wrong.Code));
        Assert.False(Kit.isAuthenticated());

        var verified = Call<UserModel>(cb => Kit.Verify(code, email, cb));
        Assert.True(verified.Status);
        Assert.Equal(email, verified.Data.Username);
        Assert.True(Kit.isAuthenticated());

        var updated = Call<UserModel>(cb => Kit.UpdateProfile("Ali2", "pass1", "pass2", cb));
        Assert.True(updated.Status);
        Assert.Equal("Ali2", Kit.getLocalProfileData().Nickname);
        Assert.True(Kit.isAuthenticated());

        Kit.LogOut();
        var oldPassword = Call<UserModel>(cb => Kit.Login(email, "pass1", cb));
        Assert.Equal((false, 401), (oldPassword.Status, oldPassword.Code));
        Assert.False(Kit.isAuthenticated());
        Assert.True(Call<UserModel>(cb => Kit.Login(email, "pass2", cb)).Status);
        Assert.True(Kit.isAuthenticated());

        // Resetting makes the server print a new password, and logging in with it still returns
        // the updated nickname.
        Assert.True(Call<string>(cb => Kit.ResetPassword(email, cb)).Status);
        var withNew = Call<UserModel>(cb => Kit.Login(email, Printed("new password for " + email), cb));
        Assert.True(withNew.Status);
        Assert.Equal("Ali2", withNew.Data.Nickname);
    }

    [Fact]
    public void UpgradeGuest_ByPhoneCutsTheNicknameAndVerifiesWithTheResentCode()
    {
        const string phone = "09121234567";
        var guest = Call<UserModel>(cb => Kit.AnonymousLogin("Guesty", cb));

        Assert.True(Call<string>(cb => Kit.UpgradeGuest(phone, "secret", "ABCDEFGHIJKLMNO", cb)).Status);
        Assert.True(Call<string>(cb => Kit.ResendVerifyCodeForUpgrade(phone, cb)).Status);
        Assert.Equal(2, CodesPrinted(phone));
        string code = Printed("verification code for " + phone);
        var wrong = Call<UserModel>(cb => Kit.VerifyGuest("00000", phone, cb));
        Assert.Equal((false, 400), (wrong.Status, wrong.Code));

        var upgraded = Call<UserModel>(cb => Kit.VerifyGuest(code, phone, cb));
        Assert.True(upgraded.Status);
        // The upgrade keeps the guest's user id and sets the phone number as the username.
        Assert.Equal(guest.Data.Id, upgraded.Data.Id);
        Assert.Equal(phone, upgraded.Data.Username);
        Assert.Equal("ABCDEFGHIJKL", upgraded.Data.Nickname);

        Kit.LogOut();
        var login = Call<UserModel>(cb => Kit.Login(phone, "secret", cb));
        Assert.True(login.Status);
        Assert.Equal(guest.Data.Id, login.Data.Id);
    }

    [Fact]
    public void Requests_WithForceRetryWaitForTheServerWithoutItFailAtOnce()
    {
        // The port is read before stopping so that a new backend can be started on the same
        // address later.
        int port = new Uri(backend.BaseUrl).Port;
        backend.Stop();

        // With these trailing flags the login fails at once, with code 0 and no retry.
        var once = Call<UserModel>(cb => Kit.Login("ali@example.com", "pw", cb, true, false));
        Assert.Equal((false, 0), (once.Status, once.Code));

        var retried = new Answer<UserModel>();
        // With the default flags the request keeps waiting. After one run step no answer has come
        // yet.
        Kit.Login("ali@example.com", "pw", retried.Take);
        Do("run 1");
        Assert.False(retried.Came);
        var restarted = VelroraBackend.Start(port);
        try
        {
            // Once the backend is back, the next run step delivers the answer, here a 404 from the
            // restarted server.
            Do("run 2");
            Assert.True(retried.Came);
            Assert.Equal((false, 404), (retried.Status, retried.Code));
        }
        finally { restarted.Stop(); }
    }
}
