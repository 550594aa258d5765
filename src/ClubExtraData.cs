/// <summary>
/// A club's extra data, read from its Description JSON; puckId -1 means none.
/// </summary>
public class ClubExtraData
{
    public int puckId = -1;
}
