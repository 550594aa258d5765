/*
 * Draws a centered 400 by 100 box with an animated "Connecting" label and the detailed Photon
 * connection state on every GUI pass, and disables itself once the client is in a room.
 */
using UnityEngine;

public class ShowStatusWhenConnecting : MonoBehaviour
{
    public GUISkin Skin;

    void OnGUI()
    {
        if (Skin != null)
        {
            GUI.skin = Skin;
        }

        float width = 400;
        float height = 100;
        Rect centerRect = new Rect((Screen.width - width)/2, (Screen.height - height)/2, width, height);

        GUILayout.BeginArea(centerRect,GUI.skin.box);
            GUILayout.Label("Connecting" + GetConnectingDots(), GUI.skin.customStyles[0]);
            GUILayout.Label("Status: " + PhotonNetwork.connectionStateDetailed);
        GUILayout.EndArea();

        if (PhotonNetwork.inRoom)
        {
            this.enabled = false;   // when we're in a room, we don't want to display anything. disable this script/component will do.
        }
    }

    private string GetConnectingDots()
    {
        string dots = string.Empty;

        // The dot count cycles from 0 to 3, stepping three times a second: at 2 s, 6 % 4 = 2 gives
        // two dots.
        for (int i = Mathf.FloorToInt(Time.timeSinceLevelLoad*3%4); i > 0; i--)
        {
            dots += " .";
        }

        return dots;
    }
}
