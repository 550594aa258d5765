/*
 * Names image slots for events, matches, ads, club logos and the match stadium.
 */
#region

using TordeLix;
using UnityEngine;

#endregion

public enum EventImageType
{
    EventActive,
    EventDeActive,
    EventLogoTitle,
    MatchActive,
    MatchDeActive,
    Advertising,
    ClubHomeLogo,
    ClubAwayLogo,
    MatchStadium
}
