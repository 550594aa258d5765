/// <summary>
/// The options page. controls and music tell that Controls_Panel or Music_Panel is open; their
/// back clears the flag. Back closes an open panel first, else returns to the main menu page.
/// </summary>
public class Options_Menu : NGUISimpleMenuPage<Options_Menu>
{
    public bool controls;
    public bool music;

    public void OnClickControls()
    {
        controls = true;
        Controls_Panel.Show();
    }

    public void OnClickMusic()
    {
        music = true;
        Music_Panel.Show();
    }

    public override void OnBackPressed()
    {
        if (controls)
            Controls_Panel.Instance.OnBackPressed();
        else if (music)
            Music_Panel.Instance.OnBackPressed();
        else
        {
            Hide();
            MainMenuScript.Show();
        }
    }
}
