/*
 * Holds the signed-in user's fields and a static lookup that returns the current user either from
 * a cache or from profile JSON saved in PlayerPrefs. The underscore properties only read and write
 * the public fields of the same name.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

namespace TordeLix
{
    /// <summary>
    /// User model.
    /// </summary>
    [Serializable]
    public class UserModel : DbRecord<UserModel>
    {
        public int Id;
        public string Nickname;
        public string Username;
        public string SecretKey;
        public bool HavePackage;
		
		/// <summary>
		/// Private and static, so a single cached user is shared by all callers; GetCurrentUser
		/// returns it only when its Id matches the stored user id.
		/// </summary>
		private static UserModel CurrentUser { get; set; }

        public UserModel()
        {

        }

        public int _Id
        {
            get
            {
                return Id;
            }
            set
            {
                Id = value;
            }
        }

        public string _Nickname
        {
            get
            {
                return Nickname;
            }
            set
            {
                Nickname = value;
            }
        }

        public string _SecretKey
        {
            get
            {
                return SecretKey;
            }
            set
            {
                SecretKey = value;
            }
        }

        public bool _HavePackage
        {
            get
            {
                return HavePackage;
            }
            set
            {
                HavePackage = value;
            }
        }

        /// <summary>
        /// Returns null unless the user is authenticated and a user id is stored. With a cached
        /// user, a different Id gives null rather than a fresh read; with no cache, the saved
        /// profile JSON is deserialized into a new object on every call and is not cached.
        /// </summary>
        public static UserModel GetCurrentUser()
        {
            if (VelroraKit.Instance.isAuthenticated())
            {
                if (PlayerPrefs.HasKey(VelroraKit.PREFS_USER_ID))
                {
                    if (CurrentUser != null)
                    {
                        if (CurrentUser.Id == PlayerPrefs.GetInt(VelroraKit.PREFS_USER_ID))
                            return CurrentUser;
                       
                            return null;
                        
                    }
                    else
                    {
                        return JsonConvert.DeserializeObject<UserModel>(
                            PlayerPrefs.GetString(VelroraKit.PREFS_PROFILE_DATA));
                    }
                }

                return null;
            }

            return null;
        }
    }
}
