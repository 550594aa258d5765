/*
 * Wraps a game backend for Unity: a singleton component whose request methods create calls with
 * RequestBuilder and return the RequestClass from Build, for accounts, leaderboards,
 * subscriptions, predictions, friends, resources, push notifications, goods, events and stored
 * parameters. Session state lives in PlayerPrefs as an encrypted token, the profile JSON, the user
 * id and an encrypted cloud-data blob. Most calls that return a user profile hand it to
 * UpdateProfileData, which saves the token, strips it from the profile, persists the rest and
 * resends a stored push token. Avatar helpers download an image, crop it to a circle, cache both
 * as PNG files, and fall back to a cached file or a placeholder. GameID must be set before Awake,
 * and a token must be stored before FetchProfileData will send anything.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.IO;

namespace TordeLix
{
    /// <summary>
    /// Most public methods create a RequestBuilder for VelroraServer.Core, VelroraServer.Prediction
    /// or a given URL, add path segments and parameters, and return the RequestClass from Build,
    /// passing autoFire and forceRetry through unchanged. Session and cached data are kept in
    /// PlayerPrefs under the keys below.
    /// </summary>
    public class VelroraKit : Singleton<VelroraKit>
    {
        #region Defines

        /// <summary>
        /// PlayerPrefs keys. The secret-key entry holds the AES.Encrypt output of the session
        /// token, the profile entry holds the profile JSON with SecretKey cleared, and the cloud
        /// entry holds the encrypted cloud JSON. PlayerPrefs.DeleteAll in LogOut removes all of
        /// them, along with every other stored key.
        /// </summary>
        public static readonly string PREFS_SECRET_KEY = "game_secret_key";
        public static readonly string PREFS_PROFILE_DATA = "user_profile_data";
        public static readonly string PREFS_CLOUD_DATA = "game_cloud_date";
        /// <summary>
        /// Holds the Id of the last non-null profile passed to UpdateProfileData.
        /// </summary>
        public static string PREFS_USER_ID = "velrora_current_user_id";

        #endregion
        #region Delegates

        public delegate void AvatarSpriteCallback(UnityEngine.Sprite avatar);
        /// <summary>
        /// Callback shape used by the request methods: a status, the response, a message and a
        /// numeric code. For example, FetchProfileData answers an unauthenticated call with false,
        /// a null response, "not authenticated" and 401, and PostLocalCloudModel uses -1 as the
        /// code when no cloud data has been saved.
        /// </summary>
        public delegate void VelroraCallback(bool status, string response, string message, int code);
        public delegate void VelroraGenericCallback<T>(bool status, T response, string message, int code);
        #endregion

        #region Variables

        /// <summary>
        /// Image assigned in the inspector. AnswerFetchAvatarWithLocalImageCopyOrPlaceHolder builds
        /// a sprite covering its full width and height when no cached avatar file exists.
        /// </summary>
        public UnityEngine.Texture2D ProfileAvatarPlaceholder;
        /// <summary>
        /// Runtime-only: excluded from Unity serialization. The avatar methods replace it each time
        /// they build a sprite, just before they invoke their callback.
        /// </summary>
        [System.NonSerialized]
        public UnityEngine.Sprite AvatarSprite;
        /// <summary>
        /// A value of -1 means unset, and Awake throws for it. The value is sent as GameKey by the
        /// register, login, verify, guest-recovery and leaderboard-list requests.
        /// </summary>
        public int GameID = -1;

        /// <summary>
        /// Maps random 10-character keys from getRandomStringKey to callbacks. Dictionary.Add
        /// throws ArgumentException if a generated key is already present.
        /// </summary>
        internal Dictionary<string, VelroraCallback> CallbacksDictionary = new Dictionary<string, VelroraCallback>();
        public bool DebugMode = true;
        #endregion
        /// <summary>
        /// Returns Application.persistentDataPath, the per-user writable folder that Unity keeps
        /// between runs.
        /// </summary>
        public string getCacheDir()
        {
            return Application.persistentDataPath;
        }

        /// <summary>
        /// Only the instance that Singleton&lt;VelroraKit&gt;.Instance refers to runs the check.
        /// For that instance, a GameID still at -1 throws UnityException during Awake, so the field
        /// has to be set in the scene beforehand.
        /// </summary>
        private void Awake()
        {
            if (Singleton<VelroraKit>.Instance != this)
                return;
            if (GameID == -1)
                throw new UnityException("Velrora GameID not set");
        }

        private void Start()
        {
        }

        public void OnDestroy()
        {
            base.OnDestroy();
        }

        #region Private Methods
        /// <summary>
        /// Stores the AES.Encrypt output under PREFS_SECRET_KEY first, then re-runs RequestHelper's
        /// Init and InitPredictionHeaders, so both run after the new value is in PlayerPrefs.
        /// LogOut makes the same two calls after clearing the prefs.
        /// </summary>
        private void UpdateUserToken(string token)
        {
            string encrypted_token = AES.Encrypt(token);
            PlayerPrefs.SetString(PREFS_SECRET_KEY, encrypted_token);
            Singleton<RequestHelper>.Instance.Init();
            Singleton<RequestHelper>.Instance.InitPredictionHeaders();
        }

        /// <summary>
        /// Reads the stored value back and passes it through AES.Decrypt. isAuthenticated treats a
        /// null or empty result as signed out.
        /// </summary>
        private string GetAuthToken()
        {
            var enc_token = PlayerPrefs.GetString(PREFS_SECRET_KEY);
            return AES.Decrypt(enc_token);
        }

        /// <summary>
        /// Shared handler for calls that return a UserModel. Order matters: the SecretKey is saved
        /// through UpdateUserToken before it is set to null, and clearing it before SerializeObject
        /// keeps the key out of the profile JSON. The passed object itself is changed, so the
        /// caller's UserModel has no SecretKey afterwards. A null Profile skips both steps but
        /// still reaches the push-token resend.
        /// </summary>
        private void UpdateProfileData(UserModel Profile)
        {
            if (Profile != null && !string.IsNullOrEmpty(Profile.SecretKey))
                UpdateUserToken(Profile.SecretKey);
            if (Profile != null)
            {
                Profile.SecretKey = null;
                PlayerPrefs.SetInt(PREFS_USER_ID, Profile.Id);
                PlayerPrefs.SetString(PREFS_PROFILE_DATA, JsonConvert.SerializeObject(Profile));
            }
            // When a push token is stored under "fcm_token", every profile update posts it again
            // through UpdateFcmToken. This happens after any new session token has been saved
            // above.
            if (PlayerPrefs.HasKey("fcm_token"))
            {
                UpdateFcmToken(PlayerPrefs.GetString("fcm_token"));
            }
        }

        /// <summary>
        /// DeleteAll clears every PlayerPrefs key, not just this class's. The token, profile, user
        /// id, cloud data and the stored "fcm_token" all go, so UpdateProfileData has no push token
        /// to resend until one is stored again. RequestHelper is then re-initialised the same way
        /// as in UpdateUserToken.
        /// </summary>
        public void LogOut()
        {
            PlayerPrefs.DeleteAll();
            Singleton<RequestHelper>.Instance.Init();
            Singleton<RequestHelper>.Instance.InitPredictionHeaders();
        }

        /// <summary>
        /// Registers a non-null callback in CallbacksDictionary under a new random key. A null
        /// callback adds nothing.
        /// </summary>
        private void internalPostScore(string typename, string value, VelroraCallback callback)
        {
            string cid = null;
            if (callback != null)
            {
                cid = getRandomStringKey();
                CallbacksDictionary.Add(cid, callback);
            }
        }

        /// <summary>
        /// Crops a square of side 2r centred on (cx, cy) and makes every pixel farther than r from
        /// the centre transparent. Each source pixel (x, y) lands at (x - left, y - bottom), where
        /// left and bottom are the truncated corner of the square. Example: a 200x100 source gives
        /// r = 50, cx = 100, cy = 50, so x runs 50..149 and y runs 0..99. Source (100, 50) goes to
        /// (50, 50), and corner (50, 0), 70.7 from the centre, becomes clear.
        /// </summary>
        private Texture2D CalculateCircleTexture(int h, int w, float r, float cx, float cy, Texture2D sourceTex)
        {
            // The caller passes h and w as 2r, the area the loops fill.
            var circle = new Texture2D(h, w);
            // The start is truncated to int while the end test stays in floats. With the caller's
            // values for a 101x101 image, r = cx = 50.5, so x runs 0..100, giving 101 columns to
            // match the texture width. The inner loop does the same for rows.
            for (int x = (int)(cx - r); x < cx + r; x++)
            {
                for (int y = (int)(cy - r); y < cy + r; y++)
                {
                    float dx = x - cx;
                    float dy = y - cy;
                    // Euclidean distance from the pixel to the centre. The test below includes the
                    // boundary, so a pixel exactly r away keeps its colour.
                    float distance = Mathf.Sqrt(dx * dx + dy * dy);
                    if (distance <= r)
                    {
                        circle.SetPixel(x - (int)(cx - r), y - (int)(cy - r), sourceTex.GetPixel(x, y));
                    }
                    else
                    {
                        circle.SetPixel(x - (int)(cx - r), y - (int)(cy - r), Color.clear);
                    }
                }
            }

            // Apply uploads the SetPixel changes to the GPU copy of the texture, which sprites
            // built from it draw from.
            circle.Apply();
            return circle;
        }

        /// <summary>
        /// Answers synchronously. If filepath names an existing file, that file is decoded into a
        /// texture; otherwise the placeholder is used. Either way AvatarSprite is replaced with a
        /// full-size, centre-pivoted sprite, and the callback receives it. A null filepath takes
        /// the placeholder branch.
        /// </summary>
        private void AnswerFetchAvatarWithLocalImageCopyOrPlaceHolder(string filepath, AvatarSpriteCallback callback)
        {
            if (filepath != null && File.Exists(filepath))
            {
                // using saved texture
                Debug.logger.Log("using file :" + filepath);
                byte[] bytes = File.ReadAllBytes(filepath);
                // The 1x1 size is temporary: LoadImage resizes the texture to the decoded image's
                // dimensions, which the Rect below then reads.
                var texture = new Texture2D(1, 1);
                texture.LoadImage(bytes);
                AvatarSprite = UnityEngine.Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                callback(AvatarSprite);
            }
            else
            {
                //using placeholder
                Debug.logger.Log("using plavceholder avatar");
                AvatarSprite = UnityEngine.Sprite.Create(ProfileAvatarPlaceholder, new Rect(0, 0, ProfileAvatarPlaceholder.width, ProfileAvatarPlaceholder.height), new Vector2(0.5f, 0.5f));
                callback(AvatarSprite);
            }
        }


        /// <summary>
        /// Coroutine that yields on the WWW download. On success it stores the full image at
        /// filepath and its circular crop at filepath + "circle.png", then hands the callback a
        /// sprite of one or the other depending on circled. On a download error it falls back to
        /// the file at filepath or to the placeholder.
        /// </summary>
        private IEnumerator ReloadAvatarImage(string url, string filepath, bool circled, AvatarSpriteCallback callback)
        {
            // start a download of the given URL
            WWW www = new WWW(url);

            // Wait for download to complete
            yield return www;
            // assign texture
            if (string.IsNullOrEmpty(www.error))
            {
                // An uncompressed format, since EncodeToPNG below does not take compressed textures.
                var texture = new Texture2D(www.texture.width, www.texture.height, TextureFormat.RGBA32, false);
                // The WWW object is disposed right after its pixels are copied, so only texture is
                // used from here on.
                www.LoadImageIntoTexture(texture);
                www.Dispose();
                www = null;
                // The square's side and diameter are the smaller dimension, centred on the image.
                // For example, a 300x200 download gives a 200x200 crop with r = 100 around (150,
                // 100).
                var circleTexture = CalculateCircleTexture(Mathf.Min(texture.width, texture.height), Mathf.Min(texture.width, texture.height), Mathf.Min(texture.width, texture.height) / 2f, texture.width / 2f, texture.height / 2f, texture);
                // The old cache files are deleted before writing, so a failed write leaves no file
                // instead of the previous image.
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
                if (File.Exists(filepath + "circle.png"))
                {
                    File.Delete(filepath + "circle.png");
                }
                // save texture
                try
                {
                    // Write errors are caught and only logged. The sprite is still built from the
                    // in-memory textures, so the caller gets the new avatar even when caching
                    // fails.
                    File.WriteAllBytes(filepath, texture.EncodeToPNG());
                    File.WriteAllBytes(filepath + "circle.png", circleTexture.EncodeToPNG());
                }
                catch (Exception e)
                {
                    Debug.logger.Log("TordeLix: Failed writing Avatar cache: " + e.Message);
                }

                // The Rect covers the whole chosen texture, and the pivot is its centre.
                AvatarSprite = UnityEngine.Sprite.Create(circled ? circleTexture : texture, new Rect(0, 0, circled ? circleTexture.width : texture.width, circled ? circleTexture.height : texture.height), new Vector2(0.5f, 0.5f));
                callback(AvatarSprite);
            }
            else
            {
                // The fallback reads filepath, the full image, whatever the value of circled.
                AnswerFetchAvatarWithLocalImageCopyOrPlaceHolder(filepath, callback);
            }
        }

        /// <summary>
        /// Builds a 10-character key by picking from a 36-character set. Random.Range with int
        /// bounds excludes the upper bound, so indices run 0..35. Keys are random rather than
        /// unique, so CallbacksDictionary.Add can meet a repeat.
        /// </summary>
        private string getRandomStringKey()
        {
            string chars = "qwertyuiopasdfghjklZxcvbnm1234567890";
            string res = string.Empty;
            for (int i = 0; i < 10; i++)
            {
                res += chars[UnityEngine.Random.Range(0, chars.Length)];
            }
            return res;
        }

        #endregion


        #region Public Methods



        #region Session

        /// <summary>
        /// Requires a stored token. Without one, the callback is invoked at once with (false, null,
        /// "not authenticated", 401) and null is returned, so callers must handle a null
        /// RequestClass and must pass a non-null callback. Otherwise it GETs user/me and passes the
        /// result to UpdateProfileData.
        /// </summary>
        public RequestClass<UserModel> FetchProfileData(VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            if (!isAuthenticated())
            {
                callback.Invoke(false, null, "not authenticated", 401);
                return null;
            }
            RequestBuilder builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("user").AddUrlPart("me").Method(Verb.GET);
            return builder.Build<UserModel>(autoFire, forceRetry, callback, (UserModel res) =>
             {
                 UpdateProfileData(res);
             });
        }

        /// <summary>
        /// Calls Login with autoFire and forceRetry both true. The RequestClass that Login returns
        /// is not passed on to the caller.
        /// </summary>
        public void RegisterForToken(string email, string password, VelroraGenericCallback<UserModel> callback)
        {
            Login(email, password, callback, true, true);
        }

        /// <summary>
        /// Sends Nickname only when it is non-empty, and sends Password only together with a
        /// non-empty oldPassword. The new password itself is not checked, so an empty one is sent
        /// as is. The returned profile goes through UpdateProfileData.
        /// </summary>
        public RequestClass<UserModel> UpdateProfile(string nickname, string oldPassword, string password, VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("user").AddUrlPart("updateprofile").Method(Verb.POST);
            if (!string.IsNullOrEmpty(nickname))
                builder.AddParam("Nickname", nickname);
            if (!string.IsNullOrEmpty(oldPassword))
                builder.AddParam("OldPassword", oldPassword).AddParam("Password", password);
            return builder.Build<UserModel>(autoFire, forceRetry, callback, (UserModel res) =>
            {
                UpdateProfileData(res);
            });
        }

        /// <summary>
        /// Fetches a rank by leaderboard id and competitor id. Build gets no handler, so no local
        /// state changes.
        /// </summary>
        public RequestClass<LeaderBoardUserRank> GetUserRank(int leaderBoardId, int userId, VelroraGenericCallback<LeaderBoardUserRank> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("LeaderBoard").AddUrlPart("getCompetiterrank")
            .Method(Verb.GET).AddParam("leaderBoardId", leaderBoardId)
            .AddParam("CompetitorUserId", userId);
            return builder.Build<LeaderBoardUserRank>(autoFire, forceRetry, callback, null);

        }

        public RequestClass<UserModel> Register(string email, string password, string nickName, VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            Debug.logger.Log(email + nickName);
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("user").AddUrlPart("register");
            if (email.Contains("@"))
                builder.AddParam("Email", email);
            else
                builder.AddParam("Phone", email);
            builder
                            .AddParam("GameKey", GameID)
                            .AddParam("Password", password)
                            .AddParam("Nickname", nickName);
            return builder.Build<UserModel>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Posts to centralize/otprequest. RequestOTPCode below uses a different path,
        /// otp/requestcode, for a similar phone-only request.
        /// </summary>
        public RequestClass<string> OtpRequest(string phone, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            Debug.logger.Log(phone);
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("centralize").AddUrlPart("otprequest").AddParam("Phone", phone);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Guest login keyed by SystemInfo.deviceUniqueIdentifier. RecoverAnonymous sends the same
        /// value, so the same device produces the same GuestDeviceId. The returned profile,
        /// including its SecretKey, goes through UpdateProfileData.
        /// </summary>
        public RequestClass<UserModel> AnonymousLogin(string nickName, VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder
                            .Method(Verb.POST)
                            .AddUrlPart("user")
                            .AddUrlPart("guestlogin")
                            .AddParam("GuestDeviceId", SystemInfo.deviceUniqueIdentifier)
                            .AddParam("Nickname", nickName)
                            .AddParam("GameKey", GameID);
            return builder.Build<UserModel>(autoFire, forceRetry, callback, (UserModel res) =>
            {
                UpdateProfileData(res);
            });
        }

        /// <summary>
        /// Uses the same "@" routing as Register. The returned profile's SecretKey becomes the
        /// stored session token through UpdateProfileData.
        /// </summary>
        public RequestClass<UserModel> Login(string email, string password, VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("user").AddUrlPart("Login");
            if (email.Contains("@"))
                builder.AddParam("Email", email);
            else
                builder.AddParam("Phone", email);
            builder
                .AddParam("GameKey", GameID)
                .AddParam("Password", password);
            return builder.Build<UserModel>(autoFire, forceRetry, callback, (UserModel res) =>
             {
                 UpdateProfileData(res);
             });
        }

        /// <summary>
        /// Sends the OAuth token with Email, Nickname and GameKey, plus "Browser" with the fixed
        /// value "browser". The profile handler stores the result the same way Login does.
        /// </summary>
        public RequestClass<UserModel> LoginWithGoogle(string email, string oAuthToken, string nickName, VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("user").AddUrlPart("googleoauth2");
            builder.AddParam("Browser", "browser");
            builder.AddParam("OAuthToken", oAuthToken);
            builder.AddParam("Nickname", nickName);
            builder.AddParam("Email", email);
            builder.AddParam("GameKey", GameID);
            return builder.Build<UserModel>(autoFire, forceRetry, callback, (UserModel res) =>
             {
                 UpdateProfileData(res);
             });
        }

        /// <summary>
        /// Posts the activation code with Email/Phone routing. Unlike VerifyGuest, it stores the
        /// returned profile and token.
        /// </summary>
        public RequestClass<UserModel> Verify(string ActivitionCode, string EmailOrPhone, VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("user").AddUrlPart("Verify");
            if (EmailOrPhone.Contains("@"))
                builder.AddParam("Email", EmailOrPhone);
            else
                builder.AddParam("Phone", EmailOrPhone);
            builder
                .AddParam("GameKey", GameID)
                .AddParam("ActivitionCode", ActivitionCode);
            return builder.Build<UserModel>(autoFire, forceRetry, callback, (UserModel res) =>
            {
                UpdateProfileData(res);
            });
        }

        /// <summary>
        /// Unlike the other account calls, this one sends no GameKey. The optional flags sit
        /// between autoFire and forceRetry, so positional callers must follow this order. An email
        /// identifier is paired with phone when phoneLogined is true, and a phone identifier with
        /// email when googlePlayLogined is true.
        /// </summary>
        public RequestClass<string> UpgradeGuest(string PhoneOrEmail, string password, string nickname, VelroraGenericCallback<string> callback, bool autoFire = true, bool googlePlayLogined = false, string email = null, bool phoneLogined = false, string phone = null, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            if (PhoneOrEmail.Contains("@"))
            {
                builder.AddParam("Email", PhoneOrEmail);
                if (phoneLogined)
                    builder.AddParam("Phone", phone);
            }
            else
            {
                builder.AddParam("Phone", PhoneOrEmail);
                if (googlePlayLogined)
                    builder.AddParam("Email", email);
            }
            // Nicknames longer than 12 characters are cut, so "ABCDEFGHIJKLMNOP" (16 characters)
            // is sent as "ABCDEFGHIJKL". A null or empty nickname is not sent at all.
            if (!string.IsNullOrEmpty(nickname))
            {
                if (nickname.Length > 12)
                    nickname = nickname.Substring(0, 12);
                builder.AddParam("Nickname", nickname);
            }
            builder.AddUrlPart("user")
                            .AddUrlPart("upgradeguest")
                            .AddParam("Password", password)
                            .Method(Verb.POST);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Posts the code for a guest upgrade. Build gets no profile handler, so the stored profile
        /// and token stay as they were.
        /// </summary>
        public RequestClass<UserModel> VerifyGuest(string ActivitionCode, string EmailOrPhone, VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("user").AddUrlPart("verifyguest");

            if (EmailOrPhone.Contains("@"))
                builder.AddParam("Email", EmailOrPhone);
            else
                builder.AddParam("Phone", EmailOrPhone);
            builder.AddParam("GameKey", GameID)
                            .AddParam("ActivitionCode", ActivitionCode)
                            .Method(Verb.POST);
            return builder.Build<UserModel>(autoFire, forceRetry, callback, null);
        }
        #endregion

        #region LeaderBoard

        /// <summary>
        /// Copies Point, ParameterKey, TraceId and Timestamp from score; a null score throws
        /// NullReferenceException when the first field is read. No GameKey is added.
        /// </summary>
        public RequestClass<PostScroreModel> PostScore(Score score, VelroraGenericCallback<PostScroreModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder
                 .Method(Verb.POST)
                .AddParam("Point", score.Point)
                .AddParam("ParameterKey", score.ParameterKey)
                .AddParam("TraceId", score.TraceId)
                .AddParam("Timestamp", score.Timestamp);
            builder.AddUrlPart("LeaderBoard").AddUrlPart("postpoint");
            return builder.Build<PostScroreModel>(autoFire, forceRetry, callback, null);
        }

        #endregion

        #region Subscribe
        /// <summary>
        /// Requests the package list with pagesize fixed at 1.
        /// </summary>
        public RequestClass<List<Package>> GetPackageList(VelroraGenericCallback<List<Package>> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder
            .Method(Verb.GET)
            .AddUrlPart("subscribepackage")
            .AddUrlPart("getall")
            .AddParam("pagesize", 1);
            return builder.Build<List<Package>>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// A null package throws at package.Id. The reply is a string and no local profile flag
        /// changes; the SKU overload of VerifySubscribe is what sets HavePackage.
        /// </summary>
        public RequestClass<string> SubsctibePackage(Package package, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("subscribepackage").AddUrlPart("join").AddParam("SubscribePackageId", package.Id);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Verifies by code, phone and package id. It shares the joinverify path with the SKU
        /// overload below but leaves the local HavePackage flag as it is.
        /// </summary>
        public RequestClass<UserModel> VerifySubscribe(int packageId, string code, string phone, VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST)
            .AddUrlPart("subscribepackage").AddUrlPart("joinverify")
            .AddParam("Phone", phone)
            .AddParam("SubscribePackageId", packageId)
            .AddParam("Code", code);
            return builder.Build<UserModel>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Verifies a store purchase. The source fields are added only with a non-empty
        /// sourceChannel, with the platform fixed to "android" and the version taken from
        /// Application.version. The handler passed to Build reloads the stored profile, sets
        /// HavePackage to true and saves it again through UpdateProfileData, which also resends any
        /// stored push token.
        /// </summary>
        public RequestClass<UserModel> VerifySubscribe(string sku, string skuToken, string sourceChannel, VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST)
            .AddUrlPart("subscribepackage").AddUrlPart("joinverify")
            .AddParam("SKU", sku)
            .AddParam("SKUToken", skuToken);
            if (!string.IsNullOrEmpty(sourceChannel))
            {
                Debug.logger.Log("VerifySubscribe 2");
                builder.AddParam("SourceChannel", sourceChannel)
            .AddParam("SourcePlatformVersion", Application.version)
            .AddParam("SourcePlatform", "android");
            }
            return builder.Build<UserModel>(autoFire, forceRetry, callback, (res) => {
                var _user = getLocalProfileData();
                _user.HavePackage = true;
                UpdateProfileData(_user);
            });
        }

        /// <summary>
        /// Resends the registration code, sending the identifier as Email or Phone by the "@" test.
        /// </summary>
        public RequestClass<string> ResendVerifyCodeRegister(string phoneOrEmail, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder
            .Method(Verb.POST)
            .AddUrlPart("user")
            .AddUrlPart("resendregisterCode");
            if (phoneOrEmail.Contains("@"))
                builder.AddParam("Email", phoneOrEmail);
            else
                builder.AddParam("Phone", phoneOrEmail);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// The value is sent as Phone whatever it contains; there is no "@" routing here.
        /// </summary>
        public RequestClass<string> RequestOTPCode(string phoneOrEmail, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("otp").AddUrlPart("requestcode");
            builder.AddParam("Phone", phoneOrEmail);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Posts to user/sync on VelroraServer.Prediction with Provider set to the empty string.
        /// </summary>
        public RequestClass<string> PredictionAuthenticate(VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Prediction);
            builder.Method(Verb.POST).AddUrlPart("user").AddUrlPart("sync");
            builder.AddParam("Provider", string.Empty);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Forwards the match id and both club ids and scores. Sets and ClubMemberId are typed
        /// object and handed to AddParam as given.
        /// </summary>
        public RequestClass<string> PredictedSubmit(int MatchId, int HomeClubId, int HomeClubScore, int AwayClubId, int AwayClubScore, object Sets, object ClubMemberId, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Prediction);
            builder.Method(Verb.POST).AddUrlPart("match").AddUrlPart("predict");
            builder.AddParam("MatchId", MatchId);
            builder.AddParam("HomeClubId", HomeClubId);
            builder.AddParam("HomeClubScore", HomeClubScore);
            builder.AddParam("AwayClubId", AwayClubId);
            builder.AddParam("AwayClubScore", AwayClubScore);
            builder.AddParam("Sets", Sets);
            builder.AddParam("ClubMemberId", ClubMemberId);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Pages through predictions for an event, 70 per page with pagesize sent as a string,
        /// ordered by id with order "dsc".
        /// </summary>
        public RequestClass<List<PredictionModels.PredictionMineModel>> GetMinePredictions(int page, int eventid, VelroraGenericCallback<List<PredictionModels.PredictionMineModel>> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Prediction);
            builder.Method(Verb.GET).AddUrlPart("prediction").AddUrlPart("get");
            builder.AddParam("eventid", eventid);
            builder.Page(page);
            builder.AddParam("pagesize", "70");
            builder.AddParam("orderby", "id");
            builder.AddParam("order", "dsc");
            return builder.Build<List<PredictionModels.PredictionMineModel>>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Uses the same paging as GetMinePredictions but lists matches, ordered by
        /// predictiondeadline ascending.
        /// </summary>
        public RequestClass<List<PredictionModels.PredictionMatchModel>> GetAllMatchPrediction(int page, int eventid, VelroraGenericCallback<List<PredictionModels.PredictionMatchModel>> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Prediction);
            builder.Method(Verb.GET).AddUrlPart("match").AddUrlPart("get");
            builder.AddParam("eventid", eventid);
            builder.Page(page);
            builder.AddParam("order", "asc");
            builder.AddParam("pagesize", "70");
            builder.AddParam("orderby", "predictiondeadline");
            return builder.Build<List<PredictionModels.PredictionMatchModel>>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Sends matchid as a query parameter on a GET.
        /// </summary>
        public RequestClass<List<PredictionModels.MostPredictionModel>> MostPredicted(int matchID, VelroraGenericCallback<List<PredictionModels.MostPredictionModel>> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Prediction);
            builder.Method(Verb.GET).AddUrlPart("prediction").AddUrlPart("mostpredicted");
            builder.AddParam("matchid", matchID);
            return builder.Build<List<PredictionModels.MostPredictionModel>>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Only eventid is added to the request.
        /// </summary>
        public RequestClass<PredictionModels.PredictionCountModel> PredictedCount(int page, int eventid, VelroraGenericCallback<PredictionModels.PredictionCountModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Prediction);
            builder.Method(Verb.GET).AddUrlPart("prediction").AddUrlPart("predictedcount");
            builder.AddParam("eventid", eventid);
            return builder.Build<PredictionModels.PredictionCountModel>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Confirms an OTP. The three source fields are optional and added only when non-empty;
        /// they come after callback, so autoFire and forceRetry are last. A returned profile is
        /// stored through UpdateProfileData, which saves its SecretKey as the session token.
        /// </summary>
        public RequestClass<UserModel> ConfirmOTPCode(string phoneOrEmail, string otpCode, VelroraGenericCallback<UserModel> callback, string SourcePlatform = null, string SourceChannel = null, string SourceVersion = null, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("otp").AddUrlPart("confrimcode");
            builder.AddParam("Phone", phoneOrEmail).AddParam("Code", otpCode);
            if (!string.IsNullOrEmpty(SourcePlatform))
                builder.AddParam("SourcePlatform", SourcePlatform);
            if (!string.IsNullOrEmpty(SourceChannel))
                builder.AddParam("SourceChannel", SourceChannel);
            if (!string.IsNullOrEmpty(SourceVersion))
                builder.AddParam("SourceVersion", SourceVersion);
            return builder.Build<UserModel>(autoFire, forceRetry, callback, (UserModel res) => UpdateProfileData(res));
        }

        /// <summary>
        /// Resends the code used when upgrading a guest, with the same Email/Phone routing.
        /// </summary>
        public RequestClass<string> ResendVerifyCodeForUpgrade(string phoneOrEmail, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("user").AddUrlPart("resendguestCode");
            if (phoneOrEmail.Contains("@"))
                builder.AddParam("Email", phoneOrEmail);
            else
                builder.AddParam("Phone", phoneOrEmail);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Cancels by package id and SKU. The handler clears HavePackage on the stored profile and
        /// saves it again. A null package throws at package.Id.
        /// </summary>
        public RequestClass<string> CancelPackage(Package package, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder
            .Method(Verb.POST)
            .AddUrlPart("subscribepackage").AddUrlPart("cancel")
            .AddParam("SubscribePackageId", package.Id)
            .AddParam("SKU", package.SKU);
            return builder.Build<string>(autoFire, forceRetry, callback, (res) => {
                var _user = getLocalProfileData();
                _user.HavePackage = false;
                UpdateProfileData(_user);
            });
        }

        /// <summary>
        /// SKU-only variant with the same local HavePackage reset.
        /// </summary>
        public RequestClass<string> CancelPackage(string sku, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder
            .Method(Verb.POST)
            .AddUrlPart("subscribepackage").AddUrlPart("cancel")
            .AddParam("SKU", sku);
            return builder.Build<string>(autoFire, forceRetry, callback, (res) => {
                var _user = getLocalProfileData();
                _user.HavePackage = false;
                UpdateProfileData(_user);
            });
        }

        /// <summary>
        /// Reads the flag from the locally stored profile only and makes no request. It reflects
        /// the last value saved by a profile update or by the subscribe and cancel handlers.
        /// </summary>
        public bool HavePackage()
        {
            return (getLocalProfileData().HavePackage);
        }
        #endregion

        #region Extra

        /// <summary>
        /// Requests a password reset, with Email/Phone routing by the "@" test.
        /// </summary>
        public RequestClass<string> ResetPassword(string phoneOrEmail, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("user").AddUrlPart("resetpassword");
            if (phoneOrEmail.Contains("@"))
                builder.AddParam("Email", phoneOrEmail);
            else
                builder.AddParam("Phone", phoneOrEmail);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        #endregion
        #region Player Prefs Cloud Sync

        /// <summary>
        /// Fetches the server copy as PlayerData. Nothing is written to PREFS_CLOUD_DATA here.
        /// </summary>
        public RequestClass<PlayerData> FetchCloudModel(VelroraGenericCallback<PlayerData> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("storage").AddUrlPart("get").Method(Verb.GET);
            return builder.Build<PlayerData>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Needs an earlier SaveAsLocalCloudModel. Without the PREFS_CLOUD_DATA key, the callback
        /// is called at once with (false, null, "Save cloud before", -1) and null is returned.
        /// Otherwise the decrypted JSON is logged and sent as Data.
        /// </summary>
        public RequestClass<string> PostLocalCloudModel(VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            if (!PlayerPrefs.HasKey(PREFS_CLOUD_DATA))
            {
                callback(false, null, "Save cloud before", -1);
                return null;
            }
            var builder = new RequestBuilder(VelroraServer.Core);
            Debug.logger.Log(getLocalCloudData());
            builder.AddUrlPart("storage").AddUrlPart("set").AddParam("Data", getLocalCloudData());
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// GameKey comes from the string argument, not from GameID. The source fields follow the
        /// same rule as in the SKU overload of VerifySubscribe, and the returned profile is stored.
        /// </summary>
        public RequestClass<UserModel> MakeReady(string Phone, string Password, string GameKey, string sourceChannel, VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("user").AddUrlPart("makeready");
            builder.AddParam("Phone", Phone).AddParam("Password", Password).AddParam("GameKey", GameKey);
            if (!string.IsNullOrEmpty(sourceChannel))
                builder.AddParam("SourceChannel", sourceChannel)
            .AddParam("SourcePlatformVersion", Application.version)
            .AddParam("SourcePlatform", "android");
            return builder.Build<UserModel>(autoFire, forceRetry, callback, (UserModel res) =>
            {
                UpdateProfileData(res);
            });
        }

        /// <summary>
        /// Lists leaderboards for GameID, fetching page Index with Size entries; these default to 0
        /// and 10.
        /// </summary>
        public RequestClass<List<LeaderBoardModel>> GetLeaderBoards(VelroraGenericCallback<List<LeaderBoardModel>> callback, int Index = 0, int Size = 10, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("LeaderBoard").AddUrlPart("GetLeaderBoardsByGamekey").AddParam("gamekey", GameID);
            builder.Method(Verb.GET).Page(Index, Size);
            return builder.Build<List<LeaderBoardModel>>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Sends four leaderboard ids in one GET, plus paging. Index and Size have no defaults
        /// here.
        /// </summary>
        public RequestClass<MergedLeaderBoardItemModel> GetAllPointsOnMultipleDatabase(int jaamBartarLID, int leagueBartarLID, int soccerChampionLID, int LeagueBartarMTNLID, VelroraGenericCallback<MergedLeaderBoardItemModel> callback, int Index, int Size, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder
            .AddUrlPart("leaderBoard")
            .AddUrlPart("user")
            .AddUrlPart("getallpointsonmultipledatabase")
            .AddParam("jaamBartarLeaderBoardId", jaamBartarLID)
            .AddParam("leagueBartarLeaderBoardId", leagueBartarLID)
            .AddParam("soccerChampionLeaderBoardId", soccerChampionLID)
            .AddParam("LeagueBartarMTNLeaderBoardId", LeagueBartarMTNLID);
            builder.Method(Verb.GET).Page(Index, Size);
            return builder.Build<MergedLeaderBoardItemModel>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Fetches user points for one leaderboard, paged by Index and Size.
        /// </summary>
        public RequestClass<LeaderBoardItemUserModel> GetLeaderBoardPoints(int leaderBoardId, VelroraGenericCallback<LeaderBoardItemUserModel> callback, int Index, int Size, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder
            .AddUrlPart("leaderBoard")
            .AddUrlPart("user")
            .AddUrlPart("getallpoints")
            .AddParam("leaderBoardId", leaderBoardId);
            builder.Method(Verb.GET).Page(Index, Size);
            return builder.Build<LeaderBoardItemUserModel>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Club variant of GetLeaderBoardPoints; it differs only in the club path segment and the
        /// result type.
        /// </summary>
        public RequestClass<LeaderBoardItemClubModel> GetLeaderBoardClubPoints(int leaderBoardId, VelroraGenericCallback<LeaderBoardItemClubModel> callback, int Index, int Size, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder
            .AddUrlPart("leaderBoard")
            .AddUrlPart("club")
            .AddUrlPart("getallpoints")
            .AddParam("leaderBoardId", leaderBoardId);
            builder.Method(Verb.GET).Page(Index, Size);
            return builder.Build<LeaderBoardItemClubModel>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Fetches another user's stored data by CompetitorUserId.
        /// </summary>
        public RequestClass<PlayerData> GetUserDataById(int userID, VelroraGenericCallback<PlayerData> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder
            .AddUrlPart("storage")
            .AddUrlPart("getcompetitor")
            .Method(Verb.GET)
            .AddParam("CompetitorUserId", userID);
            return builder.Build<PlayerData>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Order matters: saving first creates PREFS_CLOUD_DATA, so the guard in
        /// PostLocalCloudModel passes and it sends what was just stored. An object that Json.NET
        /// cannot serialize throws before any request is built.
        /// </summary>
        public RequestClass<string> SaveAndPostLocalDataWithRemote(object serializable, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            SaveAsLocalCloudModel(serializable);
            return PostLocalCloudModel(callback, autoFire, forceRetry);
        }

        /// <summary>
        /// Returns default(T) when nothing is stored, which is null for reference types and 0 for
        /// int. Otherwise Json.NET maps the decrypted JSON onto T.
        /// </summary>
        public T getLocalCloudModel<T>()
        {
            var json = getLocalCloudData();
            if (json != null)
                return JsonConvert.DeserializeObject<T>(json);

            return default(T);
        }

        /// <summary>
        /// Overwrites any previous cloud entry and sends nothing to the server. The method returns
        /// true in every case.
        /// </summary>
        public bool SaveAsLocalCloudModel(object serializable)
        {
            // Encrypted with the one-argument AES.Encrypt; getLocalCloudData decrypts with the same key.
            PlayerPrefs.SetString(PREFS_CLOUD_DATA, AES.Encrypt(JsonConvert.SerializeObject(serializable)));
            return true;
        }

        /// <summary>
        /// PlayerPrefs.GetString returns an empty string for a missing key; this is turned into
        /// null so that getLocalCloudModel can detect absence.
        /// </summary>
        private string getLocalCloudData()
        {
            var enryptedData = PlayerPrefs.GetString(PREFS_CLOUD_DATA);
            if (string.IsNullOrEmpty(enryptedData))
                return null;
            return AES.Decrypt(enryptedData);
        }

        /// <summary>
        /// Delegates to UserModel.GetCurrentUser. The HavePackage handlers change what this returns
        /// and then save it again.
        /// </summary>
        public UserModel getLocalProfileData()
        {
            return UserModel.GetCurrentUser();
        }

        /// <summary>
        /// True when the decrypted stored token is neither null nor empty. FetchProfileData uses
        /// this as its precondition.
        /// </summary>
        public bool isAuthenticated()
        {
            return !string.IsNullOrEmpty(GetAuthToken());
        }

        public bool isCloudDataDirty()
        {
            return false;
        }

        /// <summary>
        /// Registers a non-null callback in CallbacksDictionary under a random key. A null callback
        /// adds nothing.
        /// </summary>
        public void TrySyncingLocalScoresWithRemoteService(long expire_seconds, VelroraCallback callback)
        {
            string cid = null;
            if (callback != null)
            {
                cid = getRandomStringKey();
                CallbacksDictionary.Add(cid, callback);
            }

        }

        /// <summary>
        /// Forwards to the overload above with expire_seconds set to 0.
        /// </summary>
        public void TrySyncingLocalScoresWithRemoteService(VelroraCallback callback)
        {
            TrySyncingLocalScoresWithRemoteService(0, callback);
        }

        #endregion

        #region OTPCreation
        /// <summary>
        /// The phone number becomes a path segment after infrastructure/detectoperator rather than
        /// a query parameter.
        /// </summary>
        public RequestClass<DetectOperatorModel> Detectoperator(string phone, VelroraGenericCallback<DetectOperatorModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.GET)
            .AddUrlPart("infrastructure")
            .AddUrlPart("detectoperator")
            .AddUrlPart(phone);
            return builder.Build<DetectOperatorModel>(autoFire, forceRetry, callback, null);
        }
        #endregion

        #region UserFriends
        /// <summary>
        /// Lists friends with state 1, the same value AnswerFriendRequest posts when a request is
        /// accepted.
        /// </summary>
        public RequestClass<List<FriendModel>> GetFriendList(int page, VelroraGenericCallback<List<FriendModel>> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("friend").AddUrlPart("getall").Method(Verb.GET);
            builder.AddParam("state", 1);
            builder.Page(page);
            return builder.Build<List<FriendModel>>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Pending requests use state 3. YouRequested true selects requests this user sent;
        /// GetRecievedRequest below sends false instead.
        /// </summary>
        public RequestClass<List<FriendModel>> GetSentRequest(int page, VelroraGenericCallback<List<FriendModel>> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("friend").AddUrlPart("getall").Method(Verb.GET);
            builder
            .AddParam("state", 3)
            .AddParam("YouRequested", true);
            builder.Page(page);
            return builder.Build<List<FriendModel>>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Same as GetSentRequest except that YouRequested is false.
        /// </summary>
        public RequestClass<List<FriendModel>> GetRecievedRequest(int page, VelroraGenericCallback<List<FriendModel>> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("friend").AddUrlPart("getall").Method(Verb.GET);
            builder
            .AddParam("state", 3)
            .AddParam("YouRequested", false);
            builder.Page(page);
            return builder.Build<List<FriendModel>>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// State 4 is the same value that BlockUser posts.
        /// </summary>
        public RequestClass<List<FriendModel>> GetBlockUsers(int page, VelroraGenericCallback<List<FriendModel>> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("friend").AddUrlPart("getall").Method(Verb.GET);
            builder.AddParam("state", 4);
            builder.Page(page);
            return builder.Build<List<FriendModel>>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Searches by text only, with no state filter.
        /// </summary>
        public RequestClass<List<FriendModel>> SearchUser(string query, int page, VelroraGenericCallback<List<FriendModel>> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("friend").AddUrlPart("getall").Method(Verb.GET);
            builder.AddParam("search", query);
            builder.Page(page);
            return builder.Build<List<FriendModel>>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// accept maps to State 1 and reject to State 2; Unfriend posts the same 2.
        /// </summary>
        public RequestClass<string> AnswerFriendRequest(int userId, bool accept, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("friend").AddUrlPart("ChangeState").Method(Verb.POST);
            builder.AddParam("SubUserId", userId).AddParam("State", accept ? 1 : 2);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Posts State 4, the value that GetBlockUsers lists.
        /// </summary>
        public RequestClass<string> BlockUser(int userId, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("friend").AddUrlPart("ChangeState").Method(Verb.POST);
            builder.AddParam("SubUserId", userId).AddParam("State", 4);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        public RequestClass<string> Unfriend(int userId, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("friend").AddUrlPart("ChangeState").Method(Verb.POST);
            builder.AddParam("SubUserId", userId).AddParam("State", 2);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }
        #endregion

        #region Sources
        /// <summary>
        /// The key is a path segment, and the server value is parsed as long.
        /// </summary>
        public RequestClass<long> GetSourceValue(string key, VelroraGenericCallback<long> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.GET);
            builder.AddUrlPart("source").AddUrlPart("getmyvalue").AddUrlPart(key);
            return builder.Build<long>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// value goes as ValueIncrement. SourceReplace posts to the same path with ValueReplacement
        /// instead.
        /// </summary>
        public RequestClass<string> SourceIncrement(string key, long value, string log, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST);
            builder.AddUrlPart("source").AddUrlPart("setmyvalue").AddUrlPart(key);
            builder.AddParam("ValueIncrement", value).AddParam("ChangeLog", log);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }

        public RequestClass<string> SourceReplace(string key, long value, string log, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST);
            builder.AddUrlPart("source").AddUrlPart("setmyvalue").AddUrlPart(key);
            builder.AddParam("ValueReplacement", value).AddParam("ChangeLog", log);
            return builder.Build<string>(autoFire, forceRetry, callback, null);
        }
        #endregion

        #region FCM
        /// <summary>
        /// T is only the payload type of FCMModel. The whole model is added as FcmModel for the
        /// receiving user id.
        /// </summary>
        public RequestClass<NotificationModel> SendNotification<T>(int userId, FCMModel<T> fcm, VelroraGenericCallback<NotificationModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST);
            builder.AddUrlPart("pushnotification").AddUrlPart("Send");
            builder.AddParam("ReciverUserId", userId);
            builder.AddParam("FcmModel", fcm);
            return builder.Build<NotificationModel>(autoFire, forceRetry, callback, null);
        }

        /// <summary>
        /// Takes no callback; the result is reachable only through the returned RequestClass.
        /// UpdateProfileData calls this with the token stored under "fcm_token".
        /// </summary>
        public RequestClass<string> UpdateFcmToken(string token, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST);
            builder.AddUrlPart("pushnotification").AddUrlPart("UpdateUserFcmId");
            builder.AddParam("FcmId", token);
            return builder.Build<string>(autoFire, forceRetry, callback: null);
        }

        /// <summary>
        /// The deliver and seen reports post to the same ChangeState path and differ only in State,
        /// 1 or 2.
        /// </summary>
        public RequestClass<string> SendDeliverReport(int notificationId, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST);
            builder.AddUrlPart("pushnotification").AddUrlPart("ChangeState");
            builder.AddParam("NotificationId", notificationId).AddParam("State", 1);
            return builder.Build<string>(autoFire, forceRetry, callback: null);
        }

        public RequestClass<string> SendSeenReport(int notificationId, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST);
            builder.AddUrlPart("pushnotification").AddUrlPart("ChangeState");
            builder.AddParam("NotificationId", notificationId).AddParam("State", 2);
            return builder.Build<string>(autoFire, forceRetry, callback: null);
        }
        #endregion

        #region CafeBazaar

        public RequestClass<List<Good>> GetAllGood(VelroraGenericCallback<List<Good>> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.GET);
            builder.AddUrlPart("good").AddUrlPart("get");
            return builder.Build<List<Good>>(autoFire, forceRetry, callback: callback);
        }

        /// <summary>
        /// SKUToken defaults to "" and is added only when non-empty. It sits between autoFire and
        /// forceRetry, so positional callers must follow that order.
        /// </summary>
        public RequestClass<GoodPurchaseResult> PurchaseGood(string GoodKey, VelroraGenericCallback<GoodPurchaseResult> callback, bool autoFire = true, string SKUToken = "", bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST);
            builder.AddUrlPart("good").AddUrlPart("purchase");
            builder.AddParam("GoodKey", GoodKey);
            if (!string.IsNullOrEmpty(SKUToken))
                builder.AddParam("SKUToken", SKUToken);
            return builder.Build<GoodPurchaseResult>(autoFire, forceRetry, callback: callback);
        }

        /// <summary>
        /// The optional parts are added only when set: MyClubId unless it is -1, SKUToken unless it
        /// is empty, and StorageParameters unless the array is null or empty.
        /// </summary>
        public RequestClass<GoodBuyResult> BuyGood(string GoodKey, VelroraGenericCallback<GoodBuyResult> callback, IParameter[] parameters = null, string SKUToken = "", int MyClubId = -1, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST);
            builder.AddUrlPart("good").AddUrlPart("buy");
            builder.AddParam("GoodKey", GoodKey);
            if (MyClubId != -1)
                builder.AddParam("MyClubId", MyClubId);
            if (!string.IsNullOrEmpty(SKUToken))
                builder.AddParam("SKUToken", SKUToken);
            if (parameters != null && parameters.Length != 0)
                builder.AddParam("StorageParameters", parameters);
            return builder.Build<GoodBuyResult>(autoFire, forceRetry, callback: callback);
        }
        #endregion

        #region CafeBazaarLog
        /// <summary>
        /// Forwards six purchase fields. The user and item fields are sent as D_userID and
        /// D_itemID, which differ in case from the argument names.
        /// </summary>
        public RequestClass<string> SendInAppLog(string D_userId, string D_itemId, int D_price, int D_currency, string D_orderId, string D_purchaseToken, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST);
            builder.AddUrlPart("cafebazar").AddUrlPart("createlog");
            builder.AddParam("D_userID", D_userId).AddParam("D_itemID", D_itemId).AddParam("D_price", D_price).AddParam("D_currency", D_currency).AddParam("D_orderId", D_orderId).AddParam("D_purchaseToken", D_purchaseToken);
            return builder.Build<string>(autoFire, forceRetry, callback: callback);
        }
        #endregion

        /// <summary>
        /// Uses the full url as the base rather than a VelroraServer, so it can fetch from any
        /// host.
        /// </summary>
        public RequestClass<T> GetFile<T>(string url, VelroraGenericCallback<T> callback, bool autoFire = true, bool forceRetry = true)
        {
            RequestBuilder builder = new RequestBuilder(url);
            builder.Method(Verb.GET);
            return builder.Build<T>(autoFire, forceRetry, callback);
        }

        /// <summary>
        /// Identifies the other user by Username, while the ChangeState calls use a numeric id.
        /// </summary>
        public RequestClass<string> SendFriendRequest(string userName, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            RequestBuilder builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("friend").AddUrlPart("request").Method(Verb.POST);
            builder.AddParam("Username", userName);
            return builder.Build<string>(autoFire, forceRetry, callback: callback);
        }

        /// <summary>
        /// The token is trimmed and stored first because FetchProfileData checks isAuthenticated.
        /// That call always gets true for autoFire and forceRetry, and its RequestClass is not
        /// returned.
        /// </summary>
        public void RecoverGuest(string token, VelroraGenericCallback<UserModel> callback, bool autoFire = true, bool forceRetry = true)
        {
            UpdateUserToken(token.Trim());
            FetchProfileData(callback, true, true);
        }

        /// <summary>
        /// this method recover previous account
        /// based on user deviceid
        /// </summary>
        public RequestClass<string> RecoverAnonymous(VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            // Sends the same device id and GameKey as AnonymousLogin. The reply is a string, and
            // nothing is stored locally.
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("user").AddUrlPart("recoverguest").AddParam("GuestDeviceId", SystemInfo.deviceUniqueIdentifier).AddParam("GameKey", GameID);
            return builder.Build<string>(autoFire, forceRetry, callback);
        }

        public RequestClass<string> SetMyInviteCode(string inviteCode, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("campaign").AddUrlPart("setmyinvitecode");
            builder.AddParam("inviteCode", inviteCode);
            return builder.Build<string>(autoFire, forceRetry, callback);
        }

        /// <summary>
        /// A POST with no parameters.
        /// </summary>
        public RequestClass<string> Getinvitedusercount(VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("campaign").AddUrlPart("getinvitedusercount");
            return builder.Build<string>(autoFire, forceRetry, callback);
        }

        /// <summary>
        /// A null or empty eventId is sent as the text "null". The parameters are joined by commas,
        /// so ("coins", "level") becomes "coins,level" and no names give "". Because parameters is
        /// a params array after the optional arguments, listing names requires passing eventId,
        /// autoFire and forceRetry first.
        /// </summary>
        public RequestClass<ParameterResponseClass[]> GetParameters(VelroraGenericCallback<ParameterResponseClass[]> callback, string eventId = null, bool autoFire = true, bool forceRetry = true, params string[] parameters)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.GET);
            builder.AddUrlPart("storage").AddUrlPart("getparameters")
            .AddParam("eventId", !string.IsNullOrEmpty(eventId) ? eventId : "null")
            .AddParam("parameters", string.Join(",", parameters));
            return builder.Build<ParameterResponseClass[]>(autoFire, forceRetry, callback);
        }

        /// <summary>
        /// Sends the IParameter array under the name request in a POST.
        /// </summary>
        public RequestClass<ParameterResponseClass[]> PostParameters(VelroraGenericCallback<ParameterResponseClass[]> callback, IParameter[] parameters, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST);
            builder.AddUrlPart("storage").AddUrlPart("setparameters");
            builder.AddParam("request", parameters);
            return builder.Build<ParameterResponseClass[]>(autoFire, forceRetry, callback);
        }

        /// <summary>
        /// Follows the same eventId and joining rules as GetParameters, and adds userId.
        /// </summary>
        public RequestClass<ParameterResponseClass[]> GetUserParameterById(int userID, VelroraGenericCallback<ParameterResponseClass[]> callback, string eventId = "null", bool autoFire = true, bool forceRetry = true, params string[] parameters)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.AddUrlPart("storage").AddUrlPart("getparametersbyuserid").Method(Verb.GET)
            .AddParam("userId", userID)
            .AddParam("eventId", !string.IsNullOrEmpty(eventId) ? eventId : "null")
            .AddParam("parameters", string.Join(",", parameters));
            return builder.Build<ParameterResponseClass[]>(autoFire, forceRetry, callback);
        }

        /// <summary>
        /// eventId goes into the path. isForce has no default and is sent as force.
        /// </summary>
        public RequestClass<EventResponseClass> GetEvent(int eventId, VelroraGenericCallback<EventResponseClass> callback, bool isForce, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.GET).AddUrlPart("event").AddUrlPart("get").AddUrlPart(eventId.ToString())
            .AddParam("force", isForce);
            return builder.Build<EventResponseClass>(autoFire, forceRetry, callback);
        }

        /// <summary>
        /// Uses the same event/get path without an id segment and pages through events, with index
        /// and size sent as strings.
        /// </summary>
        public RequestClass<List<EventResponseBase>> GetAllEvent(int pageIndex, int pageSize, VelroraGenericCallback<List<EventResponseBase>> callback, bool isForce = false, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.GET).AddUrlPart("event").AddUrlPart("get")
            .AddParam("pageindex", pageIndex.ToString()).AddParam("pagesize", pageSize.ToString())
            .AddParam("force", isForce);
            return builder.Build<List<EventResponseBase>>(autoFire, forceRetry, callback);
        }

        /// <summary>
        /// Joins an event with MyClubId. The result type is the same one PurchaseGood returns.
        /// </summary>
        public RequestClass<GoodPurchaseResult> JoinToEvent(int clubId, VelroraGenericCallback<GoodPurchaseResult> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("event").AddUrlPart("join").AddParam("MyClubId", clubId);
            return builder.Build<GoodPurchaseResult>(autoFire, forceRetry, callback);
        }

        /// <summary>
        /// Posts id to match/takepart on the Core server, not on the Prediction server used by
        /// PredictedSubmit.
        /// </summary>
        public RequestClass<string> MatchTakePart(int id, VelroraGenericCallback<string> callback, bool autoFire = true, bool forceRetry = true)
        {
            var builder = new RequestBuilder(VelroraServer.Core);
            builder.Method(Verb.POST).AddUrlPart("match").AddUrlPart("takepart").AddParam("id", id);
            return builder.Build<string>(autoFire, forceRetry, callback);
        }

        #endregion
    }
}
