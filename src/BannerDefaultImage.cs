/// <summary>
/// Identifies default banner images in three number ranges: events from 1000, matches from 2000,
/// and kits counted up implicitly from Blue at 0. Kit values run without gaps to Serbia at 80, so
/// they stay clear of the event and match ranges. Because each kit member takes its number from its
/// position, inserting or removing a kit shifts every later kit's value and changes what any stored
/// or sent number refers to.
/// </summary>
public enum BannerDefaultImage
{
    #region Event

    EventWorldCup = 1000,
    EventChampionCup = 1001,

    #endregion

    #region Match

    MatchWorldCupSingle = 2000,
    MatchWorldCupMulti = 2001,
    MatchFirstClass = 2002,
    MatchSecondClass = 2003,
    MatchThirdClass = 2004,

    #endregion

    #region Kit
    Blue = 0,
    NaftAbadan,
    SiahJamegan,
    EsteghlalKhuzestan,
    Sepahan,
    Foolad,
    NaftTehran,
    ZobAhan,
    Esteghlal,
    Perspolis,
    TractorSazi,

    Korea,
    Japan,
    Iran,
    England,
    Italy,
    Spain,
    Portugal,
    France,
    Brazil,
    Netherlands,
    Argentina,
    Germany,
    InterMilan,
    ACMilan,
    Liverpool,
    ManchesterUnited,
    ManchesterCity,
    Arsenal,
    Chelsea,
    BorussiaDortmund,
    ParisSG,
    Juventus,
    AtleticoMadrid,
    Barcelona,
    BayernMunich,
    RealMadrid,
    Red,
    FajrSepasi,
    Nasaji,
    SepidRood,
    MalavanBandarAnzali,
    Sevilla,
    Valencia,
    Villarreal,
    RealBetis,
    RealSociedad,
    Deportivo,
    Espanyol,
    Celtavigo,
    Girona,
    Leganes,
    Getafe,
    Levante,
    Eibar,
    Bilbao,
    Malaga,
    Laspalmas,
    Alaves,
    Australia,
    Belgium,
    Colombia,
    CostaRica,
    Croatia,
    Denmark,
    Egypt,
    Iceland,
    Mexico,
    Morocco,
    Nigeria,
    Panama,
    Peru,
    Poland,
    Russia,
    SaudiArabia,
    Senegal,
    Sweden,
    Switzerland,
    Tunisia,
    Uruguay,
    Serbia,

    #endregion
}
