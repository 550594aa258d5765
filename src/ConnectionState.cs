/// <summary>
/// Orders connection phases from Disconnected at zero through InitializingApplication at four.
/// </summary>
public enum ConnectionState : int
{
    Disconnected,

    Connecting,

    Connected,

    Disconnecting,

    InitializingApplication,
}
