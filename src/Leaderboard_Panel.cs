/*
 * Leaderboard page whose back press simply runs the base NGUISimpleMenuPage handling.
 */
using UnityEngine;

public class Leaderboard_Panel : NGUISimpleMenuPage<Leaderboard_Panel>
{
    
    // Use this for initialization
    void Start()
    {
        
    }


    public override void OnBackPressed()
    {
        	base.OnBackPressed();
    }
}
