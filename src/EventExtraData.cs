using System;

/// <summary>
/// An event's or match's extra data, read from its Description JSON; the dates come from its times.
/// </summary>
public class EventExtraData
{
    public DateTime StartDate;
    public DateTime EndDate;
}
