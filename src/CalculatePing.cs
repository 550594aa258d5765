/*
 * Writes the time of a newly created Ping, read at once, into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalculatePing : MonoBehaviour
{
    void Start()
    {
        
    }

    void ping()
    {
        Ping pingRequest = new UnityEngine.Ping("203.0.113.10");
        GetComponent<Text>().text = pingRequest.time.ToString();


    }
}
