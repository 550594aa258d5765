/*
 * Closes the parent dialog object and clears MainMenuController's dialog-shown flag when invoked.
 */
using UnityEngine;
using UnityEngine.UI;

public class cancelBtton : MonoBehaviour
{
    public void cancelButton()
    {
        MainMenuController.dialogShowed = false;
        this.transform.parent.gameObject.SetActive(false);
    }
}
