/*
 * Sets isNext on the buttons object's Pre_Next: true when this object is named Next, otherwise
 * false.
 */
using UnityEngine;

public class ClickType : MonoBehaviour
{
    public GameObject buttons;

    public void Type()
    {
        if (base.name == "Next")
        {
            buttons.GetComponent<Pre_Next>().isNext = true;
        }
        else
        {
            buttons.GetComponent<Pre_Next>().isNext = false;
        }
    }
}
