/*
 * On click, shows the timer object and then asks the shared ServerHandler to join a room.
 */
using UnityEngine;

public class RunCancleCommand : MonoBehaviour {

    public GameObject timer ;
    
    public void click()
    {
        timer.SetActive(true);
        ServerHandler.instance.joinRoom();
    }
}
