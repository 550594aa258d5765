/// <summary>Describes types of lobbies: Default, SqlLobby (needs to be used for room-filtering by SQL), AsyncRandomLobby</summary>
public enum LobbyType : byte
{
    /// <summary>Operations in this lobby will list unmatching rooms as well. This lobbyType will send lobby updates to joined clients.</summary>
    Default = 0,

    /// <summary>
    /// Join this type of lobby to get a list of rooms filtered by SQL-like "where" clauses.
    /// </summary>
    SqlLobby = 2,

    /// <summary>
    /// Creates a lobby that will allow joining rooms async via MatchmakingMode.RandomMatching.
    /// </summary>
    AsyncRandomLobby = 3
}
