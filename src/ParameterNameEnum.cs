/// <summary>
/// Names stored player parameters such as device data, scores, distances, run tries, placement
/// counts, coins, rank, level, nickname and avatar. Members number from zero by position, so
/// inserting one renumbers every later entry.
/// </summary>
public enum ParameterNameEnum
{
    NickNameCounter,

    DeviceId,

    SplashSession,

    GameVersion,

    IsRegistered,

    RegisterMode,

    OfflineHighScore,

    OfflineTotalScor,

    OnlineHighScore,

    OnlineTotalScore,

    SpeedRecord,

    MostDistOnline,

    TotalDistOnline,

    MostDistOffline,

    TotalDistOffline,

    OnlineRunTries,

    OfflineRunTries,

    Count1st,

    Count2nd,

    Count3rd,

    Count4th,


    Coin,

    OnlineScore,

    OfflineScore,

    PlayerRank,

    PlayerLevel,

    PlayerNickName,

    LoseTimes,

    PlayerAvatar
}
