/*
 * Leaderboard menu page adding nothing to NGUISimpleMenuPage's behaviour.
 */
using UnityEngine;

public class LeaderboardPanel :  NGUISimpleMenuPage<LeaderboardPanel>
{

}
