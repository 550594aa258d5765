/*
 * Small static helpers for timestamps and random numbers.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

namespace TordeLix
{
    public class Utils
    {
        public Utils()
        {
        }

        /// <summary>
        /// Counts whole seconds since the Unix epoch in UTC, truncated by the int cast.
        /// </summary>
        public static int GetTimeStamp()
        {
            DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            return (int) (DateTime.UtcNow - epochStart).TotalSeconds;
        }

        public static int RandomNumber()
        {
            // The int overload of Random.Range excludes its upper bound, so results run from
            // 100000 to 999998 and always have six digits.
            return Random.Range(100000, 999999);
        }
    }
}
