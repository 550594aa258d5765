using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OBDAVIO_Error : MonoBehaviour 
{
    private static OBDAVIO_Error _Instance;

    public enum ErrorType{NotEnoughCoins,FreeCoins};

    public ErrorType errorType;

    public GameObject content;

    public Text infoText;

    public static OBDAVIO_Error Instance
    {
        get
        {
            // Looked up lazily on first access, so callers get null if no OBDAVIO_Error exists in the
            // loaded scene.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<OBDAVIO_Error>();
            }
            return _Instance;
        }
    }

    void Awake()
    {

    }

    public void ShowError(string info,ErrorType type)
    {
        // Only the content child is toggled, leaving this component active so the instance stays
        // findable.
        content.SetActive(true);
        infoText.text = info;
    }

    IEnumerator Close()
    {
        yield return new WaitForSeconds(3);
        content.SetActive(false);
    }
}
