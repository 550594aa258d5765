/// <summary>
/// Lists four connection statuses, with Offline as the zero default.
/// </summary>
public enum ConnectionStatusEnum
{
    Offline,

    Connecting,

    Online,

    ReConnecting
}
