/*
 * Declares a MonoBehaviour named charger that holds no fields.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using PersianRenderer;
using Debug = UnityEngine.Debug;

using ExitGames.Client.Photon;

public class charger : MonoBehaviour
{
    private void Awake()
    {

    }
}
