// Stand-in for the Velrora backend server: accounts, sessions, verification codes, OTP and operator detection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelroraServerStandIn
{
    public partial class VelroraBackend
    {
        private class User
        {
            public int Id;
            public string Nickname;
            public string Email;
            public string Phone;
            public string Password;
            public bool Verified;
            public string VerifyCode;
            public bool IsGuest;
            public string GuestKey;
            // A guest upgrade waiting for its code.
            public string UpEmail, UpPhone, UpPassword, UpNickname, UpCode;
            public string FcmId;
            public string CloudData;
            public int InvitedBy;
            public readonly Dictionary<string, long> Sources = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

            public string Username
            {
                get { return IsGuest ? "guest_" + Id : (Email ?? Phone); }
            }
        }

        private readonly List<User> users = new List<User>();
        private readonly Dictionary<string, int> sessions = new Dictionary<string, int>();
        private readonly Dictionary<string, int> guestByDevice = new Dictionary<string, int>();
        private readonly Dictionary<string, string> otpCodes = new Dictionary<string, string>();

        private void AccountRoutes()
        {
            On("POST", Family.Core, "user/guestlogin", GuestLogin);
            On("POST", Family.Core, "user/recoverguest", RecoverGuest);
            On("POST", Family.Core, "user/register", Register);
            On("POST", Family.Core, "user/resendregisterCode", ResendRegisterCode);
            On("POST", Family.Core, "user/Verify", Verify);
            On("POST", Family.Core, "user/Login", Login);
            On("POST", Family.Core, "user/googleoauth2", GoogleLogin);
            On("GET", Family.Core, "user/me", c => Ok(Profile(Me(c))));
            On("POST", Family.Core, "user/updateprofile", UpdateProfile);
            On("POST", Family.Core, "user/resetpassword", ResetPassword);
            On("POST", Family.Core, "user/upgradeguest", UpgradeGuest);
            On("POST", Family.Core, "user/resendguestCode", ResendGuestCode);
            On("POST", Family.Core, "user/verifyguest", VerifyGuest);
            On("POST", Family.Core, "user/makeready", MakeReady);
            On("POST", Family.Core, "centralize/otprequest", OtpRequest);
            On("POST", Family.Core, "otp/requestcode", OtpRequest);
            On("POST", Family.Core, "otp/confrimcode", OtpConfirm);
            On("GET", Family.Core, "infrastructure/detectoperator/{phone}", DetectOperator);
        }

        #region Sessions and helpers

        /// <summary>The caller, from the SecretKey header (core) or the Token header (prediction), or 401.</summary>
        private User Me(Call c)
        {
            string header = c.Family == Family.Prediction ? "Token" : "SecretKey";
            string token = c.Header(header);
            if (string.IsNullOrWhiteSpace(token))
                throw Fail(401, "not authenticated: the " + header + " header is missing");
            int id;
            if (!sessions.TryGetValue(token.Trim(), out id))
                throw Fail(401, "not authenticated: unknown " + header);
            return users[id - 1];
        }

        private string CallerToken(Call c)
        {
            return (c.Header(c.Family == Family.Prediction ? "Token" : "SecretKey") ?? "").Trim();
        }

        private string Issue(User u)
        {
            string token = NewToken();
            sessions[token] = u.Id;
            return token;
        }

        private User FindUser(int id)
        {
            return id >= 1 && id <= users.Count ? users[id - 1] : null;
        }

        private User NeedUser(int id)
        {
            var u = FindUser(id);
            if (u == null)
                throw Fail(404, "unknown user " + id);
            return u;
        }

        private User NewUser()
        {
            var u = new User { Id = users.Count + 1 };
            users.Add(u);
            return u;
        }

        /// <summary>The account holding this email (any case) or phone, verified or not.</summary>
        private User FindByIdent(string ident)
        {
            return users.FirstOrDefault(u =>
                (u.Email != null && string.Equals(u.Email, ident, StringComparison.OrdinalIgnoreCase)) ||
                (u.Phone != null && u.Phone == ident));
        }

        /// <summary>Email when the request has one, otherwise Phone; 400 when neither.</summary>
        private static string Ident(Call c)
        {
            string id = c.Str("Email");
            if (string.IsNullOrWhiteSpace(id))
                id = c.Str("Phone");
            if (string.IsNullOrWhiteSpace(id))
                throw Fail(400, "Email or Phone is required");
            return id.Trim();
        }

        /// <summary>The UserModel the client reads; SecretKey only when a token was just issued.</summary>
        private object Profile(User u, string token = null)
        {
            return new
            {
                Id = u.Id,
                Nickname = u.Nickname,
                Username = u.Username,
                SecretKey = token,
                HavePackage = subscriptions.Any(s => s.UserId == u.Id)
            };
        }

        private void SendCode(string ident, string code, string what)
        {
            Log(what + " for " + ident + ": " + code);
        }

        #endregion

        #region Guest

        private Reply GuestLogin(Call c)
        {
            string device = c.Need("GuestDeviceId");
            string key = device + "|" + (c.Str("GameKey") ?? "");
            int id;
            User u;
            if (guestByDevice.TryGetValue(key, out id))
                u = users[id - 1];
            else
            {
                u = NewUser();
                u.IsGuest = true;
                u.Verified = true;
                u.GuestKey = key;
                string nick = c.Str("Nickname");
                u.Nickname = string.IsNullOrWhiteSpace(nick) ? "Guest" + u.Id : nick.Trim();
                guestByDevice[key] = u.Id;
            }
            return Ok(Profile(u, Issue(u)), "guest logged in");
        }

        /// <summary>Answers a fresh token of the guest account kept for this device.</summary>
        private Reply RecoverGuest(Call c)
        {
            string key = c.Need("GuestDeviceId") + "|" + (c.Str("GameKey") ?? "");
            int id;
            if (!guestByDevice.TryGetValue(key, out id))
                throw Fail(404, "no guest account for this device");
            return Ok(Issue(users[id - 1]), "guest recovered");
        }

        private Reply UpgradeGuest(Call c)
        {
            var u = Me(c);
            if (!u.IsGuest)
                throw Fail(409, "this account is not a guest");
            string email = c.Str("Email"), phone = c.Str("Phone");
            email = string.IsNullOrWhiteSpace(email) ? null : email.Trim();
            phone = string.IsNullOrWhiteSpace(phone) ? null : phone.Trim();
            if (email == null && phone == null)
                throw Fail(400, "Email or Phone is required");
            string password = c.Need("Password");
            foreach (string ident in new[] { email, phone }.Where(x => x != null))
            {
                var other = FindByIdent(ident);
                if (other != null && other.Verified)
                    throw Fail(409, ident + " is already registered");
            }
            u.UpEmail = email;
            u.UpPhone = phone;
            u.UpPassword = password;
            string nick = c.Str("Nickname");
            u.UpNickname = string.IsNullOrWhiteSpace(nick) ? null : nick.Trim();
            u.UpCode = NewCode();
            foreach (string ident in new[] { email, phone }.Where(x => x != null))
                SendCode(ident, u.UpCode, "verification code");
            return Ok("verification code sent", "verification code sent");
        }

        private User FindPendingUpgrade(string ident)
        {
            return users.FirstOrDefault(u => u.IsGuest && u.UpCode != null &&
                ((u.UpEmail != null && string.Equals(u.UpEmail, ident, StringComparison.OrdinalIgnoreCase)) ||
                 (u.UpPhone != null && u.UpPhone == ident)));
        }

        private Reply ResendGuestCode(Call c)
        {
            string ident = Ident(c);
            var u = FindPendingUpgrade(ident);
            if (u == null)
                throw Fail(404, "no guest upgrade is waiting for " + ident);
            u.UpCode = NewCode();
            SendCode(ident, u.UpCode, "verification code");
            return Ok("verification code sent", "verification code sent");
        }

        private Reply VerifyGuest(Call c)
        {
            string ident = Ident(c);
            string code = c.Need("ActivitionCode");
            var u = FindPendingUpgrade(ident);
            if (u == null)
                throw Fail(404, "no guest upgrade is waiting for " + ident);
            if (code != u.UpCode)
                throw Fail(400, "wrong verification code");
            foreach (string other in new[] { u.UpEmail, u.UpPhone }.Where(x => x != null))
            {
                var holder = FindByIdent(other);
                if (holder != null && holder != u && holder.Verified)
                    throw Fail(409, other + " is already registered");
            }
            // An unverified registration of the same address or phone loses it to the upgrade.
            foreach (var stale in users.Where(x => x != u && !x.Verified))
            {
                if (stale.Email != null && string.Equals(stale.Email, u.UpEmail, StringComparison.OrdinalIgnoreCase)) stale.Email = null;
                if (stale.Phone != null && stale.Phone == u.UpPhone) stale.Phone = null;
            }
            u.IsGuest = false;
            u.Email = u.UpEmail;
            u.Phone = u.UpPhone;
            u.Password = u.UpPassword;
            if (u.UpNickname != null)
                u.Nickname = u.UpNickname;
            guestByDevice.Remove(u.GuestKey);
            u.GuestKey = null;
            u.UpEmail = u.UpPhone = u.UpPassword = u.UpNickname = u.UpCode = null;
            return Ok(Profile(u, Issue(u)), "guest upgraded");
        }

        #endregion

        #region Register, verify, login

        private Reply Register(Call c)
        {
            string ident = Ident(c);
            string password = c.Need("Password");
            var u = FindByIdent(ident);
            if (u != null && u.Verified)
                throw Fail(409, ident + " is already registered");
            if (u == null)
            {
                u = NewUser();
                if (ident.Contains("@")) u.Email = ident; else u.Phone = ident;
            }
            u.Password = password;
            string nick = c.Str("Nickname");
            u.Nickname = string.IsNullOrWhiteSpace(nick) ? "Player" + u.Id : nick.Trim();
            u.VerifyCode = NewCode();
            SendCode(ident, u.VerifyCode, "verification code");
            return Ok(Profile(u), "registered, verification code sent");
        }

        private Reply ResendRegisterCode(Call c)
        {
            string ident = Ident(c);
            var u = FindByIdent(ident);
            if (u == null)
                throw Fail(404, "no registration for " + ident);
            if (u.Verified)
                throw Fail(409, ident + " is already verified");
            u.VerifyCode = NewCode();
            SendCode(ident, u.VerifyCode, "verification code");
            return Ok("verification code sent", "verification code sent");
        }

        private Reply Verify(Call c)
        {
            string ident = Ident(c);
            string code = c.Need("ActivitionCode");
            var u = FindByIdent(ident);
            if (u == null)
                throw Fail(404, "no registration for " + ident);
            if (u.Verified)
                throw Fail(409, ident + " is already verified");
            if (code != u.VerifyCode)
                throw Fail(400, "wrong verification code");
            u.Verified = true;
            u.VerifyCode = null;
            return Ok(Profile(u, Issue(u)), "verified");
        }

        private Reply Login(Call c)
        {
            string ident = Ident(c);
            string password = c.Str("Password") ?? "";
            var u = FindByIdent(ident);
            if (u == null)
                throw Fail(404, "no account for " + ident);
            if (!u.Verified)
                throw Fail(403, "the account is not verified yet");
            if (u.Password == null || u.Password != password)
                throw Fail(401, "wrong password");
            return Ok(Profile(u, Issue(u)), "logged in");
        }

        /// <summary>There is no Google service to check the OAuth token with, so it is never accepted.</summary>
        private Reply GoogleLogin(Call c)
        {
            c.Need("OAuthToken");
            throw Fail(401, "the Google OAuth token could not be verified");
        }

        #endregion

        #region Profile and password

        private Reply UpdateProfile(Call c)
        {
            var u = Me(c);
            if (c.Has("OldPassword"))
            {
                if (u.Password == null)
                    throw Fail(400, "this account has no password");
                if (c.Str("OldPassword") != u.Password)
                    throw Fail(400, "wrong old password");
                u.Password = c.Need("Password");
            }
            string nick = c.Str("Nickname");
            if (!string.IsNullOrWhiteSpace(nick))
                u.Nickname = nick.Trim();
            return Ok(Profile(u), "profile updated");
        }

        /// <summary>Sets a new random password and prints it (the stand-in for the mail or SMS).</summary>
        private Reply ResetPassword(Call c)
        {
            string ident = Ident(c);
            var u = FindByIdent(ident);
            if (u == null || !u.Verified)
                throw Fail(404, "no account for " + ident);
            u.Password = NewToken().Substring(0, 8);
            Log("new password for " + ident + ": " + u.Password);
            return Ok("a new password has been sent", "a new password has been sent");
        }

        /// <summary>Gives an account that has none (made by OTP) its password; otherwise checks it.</summary>
        private Reply MakeReady(Call c)
        {
            string phone = c.Need("Phone");
            string password = c.Need("Password");
            var u = FindByIdent(phone);
            if (u == null)
                throw Fail(404, "no account for " + phone);
            if (!u.Verified)
                throw Fail(403, "the account is not verified yet");
            if (u.Password == null)
                u.Password = password;
            else if (u.Password != password)
                throw Fail(401, "wrong password");
            return Ok(Profile(u, Issue(u)), "ready");
        }

        #endregion

        #region OTP and operator

        private Reply OtpRequest(Call c)
        {
            string phone = c.Need("Phone");
            string code = NewCode();
            otpCodes[phone] = code;
            SendCode(phone, code, "otp code");
            return Ok("code sent", "code sent");
        }

        /// <summary>Logs in the account of that phone, making one (without password) when there is none.</summary>
        private Reply OtpConfirm(Call c)
        {
            string phone = c.Need("Phone");
            string code = c.Need("Code");
            string expected;
            if (!otpCodes.TryGetValue(phone, out expected))
                throw Fail(404, "no code was requested for " + phone);
            if (code != expected)
                throw Fail(400, "wrong code");
            otpCodes.Remove(phone);
            var u = FindByIdent(phone);
            if (u == null)
            {
                u = NewUser();
                u.Phone = phone;
                u.Nickname = "Player" + u.Id;
            }
            u.Verified = true;
            u.VerifyCode = null;
            return Ok(Profile(u, Issue(u)), "logged in");
        }

        /// <summary>Iranian mobile prefixes: mci 0910-0919 and 0990-0994, mtn 0901-0905, 0930, 0933, 0935-0939, 0941, rightel 0920-0922.</summary>
        private Reply DetectOperator(Call c)
        {
            string digits = new string(c.Path("phone").Where(char.IsDigit).ToArray());
            if (digits.StartsWith("0098")) digits = "0" + digits.Substring(4);
            else if (digits.StartsWith("98")) digits = "0" + digits.Substring(2);
            else if (digits.StartsWith("9")) digits = "0" + digits;
            if (digits.Length != 11 || !digits.StartsWith("09"))
                throw Fail(400, "not a mobile number");
            int p = int.Parse(digits.Substring(1, 3));
            string op = (p >= 910 && p <= 919) || (p >= 990 && p <= 994) ? "mci"
                : (p >= 901 && p <= 905) || p == 930 || p == 933 || (p >= 935 && p <= 939) || p == 941 ? "mtn"
                : p >= 920 && p <= 922 ? "rightel" : null;
            if (op == null)
                throw Fail(404, "no operator known for " + digits);
            return Ok(new { Phone = digits, Operator = op });
        }

        #endregion
    }
}
