/*
 * Holds a server time reply: a Unix timestamp plus two date strings.
 */
using System;

public class ServerDateTime
{
    public CurrentDateClass CurrentDate;
}

[Serializable]
public class CurrentDateClass
{
    public long UnixTimestamp;
    public string Grigorian;
    public string Persian;
}
