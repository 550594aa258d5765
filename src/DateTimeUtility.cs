/*
 * Turns Unix seconds into local time, counting from the UTC epoch.
 */
using System;

public static class DateTimeUtility
{
    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTimeStamp).ToLocalTime();
    }
}
