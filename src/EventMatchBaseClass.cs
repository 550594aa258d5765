/// <summary>
/// What events and matches add to the shared base: their times, in Unix seconds.
/// </summary>
public abstract class EventMatchBaseClass : BaseEventClubClass
{
    public long StartedAt = 0;
    public long EndedAt = 0;
    public long CreatedAt = 0;
}
