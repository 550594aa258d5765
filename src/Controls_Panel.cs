/*
 * Controls help page. The manual, auto and gyro buttons each activate their own info object and
 * deactivate the other two, so only one shows at a time. Back clears the controls flag on the
 * Options_Menu instance and hides this page.
 */
using UnityEngine;

public class Controls_Panel : NGUISimpleMenuPage<Controls_Panel>
{
    public GameObject manualInfo;
    public GameObject autoInfo;
    public GameObject gyroInfo;
    bool manual;
    bool auto;
    bool gyro;

    public override void OnBackPressed()
    {
        Menu<Options_Menu>.Instance.controls = false;
        Controls_Panel.Hide();
    }
    public void OnClickManual()
    {
        gyroInfo.SetActive(false);
        autoInfo.SetActive(false);
        manualInfo.SetActive(true);

    }
    public void OnClickAuto()
    {
        manualInfo.SetActive(false);
        gyroInfo.SetActive(false);
        autoInfo.SetActive(true);

    }
    public void OnClickGyro()
    {
        manualInfo.SetActive(false);
        autoInfo.SetActive(false);
        gyroInfo.SetActive(true);

    }
}
