using System;

/// <summary>
/// Members combine by bitwise OR; GameAndActor is 0x03 and contains both Game and Actor.
/// </summary>
[Flags]
public enum PropertyTypeFlag : byte
{
    /// <summary>No data.</summary>
    None = 0x00,

    /// <summary>Game properties.</summary>
    Game = 0x01,

    /// <summary>Player/Actor properties.</summary>
    Actor = 0x02,

    /// <summary>Game and Player/Actor properties.</summary>
    GameAndActor = Game | Actor
}
