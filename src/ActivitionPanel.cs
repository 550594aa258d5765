/*
 * Activation page: OK and resend do nothing, while both the back button and the device back press
 * hide it and show RegisterPanel.
 */
using UnityEngine;

public class ActivitionPanel : NGUISimpleMenuPage<ActivitionPanel>
{
    public void OnClickOk()
    {

    }

    public void OnClickResend()
    {

    }

    public void OnClickBack()
    {
       Hide();
       NGUISimpleMenuPage<RegisterPanel>.Show();

     }

    public override void OnBackPressed()
    {
        Hide();
        NGUISimpleMenuPage<RegisterPanel>.Show();

    }
}
