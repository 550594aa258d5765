using UnityEngine;

/// <summary>
/// The control scheme, kept as the "ControllerType" pref: 0 keypad, 1 accelerometer, 2 autoGas.
/// </summary>
public class OBDAVIO_ControllerType : MonoBehaviour
{
    public enum controllerType
    {
        keypad,
        accelerometer,
        autoGas
    }

    public static controllerType _controllerType
    {
        get { return (controllerType)PlayerPrefs.GetInt("ControllerType", 0); }
        set { PlayerPrefs.SetInt("ControllerType", (int)value); }
    }
}
