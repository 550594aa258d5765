/// <summary>
/// The options page. controls and music tell that Controls_Panel or Music_Panel is open; their
/// back clears the flag.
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
}
