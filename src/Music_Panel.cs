/*
 * Back press clears Options_Menu's music flag and hides this page.
 */
using UnityEngine;

public class Music_Panel : NGUISimpleMenuPage<Music_Panel>
{

    public override void OnBackPressed()
    {
        Menu<Options_Menu>.Instance.music = false;
        Music_Panel.Hide();
    }
}
