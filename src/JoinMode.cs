/// <summary>Available join modes used by operation JoinRoom.</summary>
public enum JoinMode : byte
{
    /// <summary>Default ro standard JoinRoom.</summary>
    Default = 0,

    /// <summary>The server will create the room is it was not existing.</summary>
    CreateIfNotExists = 1,

    /// <summary>Join or re-join a room.</summary>
    JoinOrRejoin = 2,

    /// <summary>Only re-join a room.</summary>
    RejoinOnly = 3,
}
