/// <summary>
/// The local player's own data in an event; it is not saved with the event's cache.
/// </summary>
public class eventPlayerData
{
}
