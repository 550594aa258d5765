/*
 * Keeps one persistent PunSupportLogger object with a SupportLogging component, copying
 * LogTrafficStats to it, and later instances find that object by name and add nothing.
 */
using UnityEngine;


public class SupportLogger : MonoBehaviour
{
    public bool LogTrafficStats = true;

    public void Start()
    {
        GameObject logger = GameObject.Find("PunSupportLogger");
        if (logger == null)
        {
            logger = new GameObject("PunSupportLogger");
            DontDestroyOnLoad(logger);
            SupportLogging sl = logger.AddComponent<SupportLogging>();
            sl.LogTrafficStats =this.LogTrafficStats;
        }
    }
}
