/*
 * Plain data and constant holders for the SDK wrapper: serializable records for an ad, an error
 * and a finished result, display options for full-screen ads, and integer banner codes.
 */
using System;

namespace TapsellSDK {

    [Serializable]
    public class TapsellError
    {
        public String error;
        public String zoneId;
    }

    [Serializable]
    public class TapsellAd
    {
        public String adId;
        public String zoneId;
    }

    [Serializable]
    public class TapsellAdFinishedResult
    {
        public String adId;
        public String zoneId;
        public bool completed;
        public Boolean rewarded;
    }

    public class TapsellShowOptions
    {
		public static int ROTATION_LOCKED_PORTRAIT=1;
		public static int ROTATION_LOCKED_LANDSCAPE=2;
		public static int ROTATION_UNLOCKED=3;
		public static int ROTATION_LOCKED_REVERSED_PORTRAIT=4;
		public static int ROTATION_LOCKED_REVERSED_LANDSCAPE=5;
		/// <summary>
		/// The initializer reads the static field when each instance is created, so the default
		/// rotation is 3 unless that field is changed first.
		/// </summary>
		public int rotationMode= ROTATION_UNLOCKED;
		public bool backDisabled=false;
		public bool immersiveMode=false;
		public bool showDialog=false;
    }

    public class Gravity
    {
        /// <summary>
        /// Same numbers as the EnumGravity and EnumBannerType values that banner units cast to int
        /// for the SDK.
        /// </summary>
        public static int TOP = 1;
        public static int BOTTOM = 2;
        public static int LEFT = 3;
        public static int RIGHT = 4;
        public static int CENTER = 5;
    }

    public class BannerType
    {
        public static int BANNER_320x50 = 1;
        public static int BANNER_320x100 = 2;
        public static int BANNER_250x250 = 3;
        public static int BANNER_300x250 = 4;
    }
}
