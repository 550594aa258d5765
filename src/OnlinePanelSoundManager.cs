/*
 * Plays the online panel's audio: in multiplayer it starts matchmaking music and random walkyTalky
 * clips, stopping the clips after 30 seconds; click sounds play on demand.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OnlinePanelSoundManager : MonoBehaviour
{
    public static OnlinePanelSoundManager instance;

    public AudioSource matchMakingMusic, alarm, nuclearAlarm, walkyTalky;
    public AudioClip[] _walkyTalky;
    public AudioSource clickSounds;
    public AudioClip[] _clickSounds;

    bool alarmOn = false;
    System.Random rand = new System.Random();

    void Awake()
    {
        // A second instance destroys its whole GameObject and the first one stays as instance.
        if (instance != null)
            Destroy(this.gameObject);
        else
            instance = this;
    }

    void Start()
    {
        if (ServerHandler.instance.multiplayer == true)
        {
            matchMakingMusic.Play();
            StartCoroutine(WalkyTalkySounds());
            Invoke("StopWalkyTalky", 30);
        }
    }

    void Update()
    {

    }

    public IEnumerator WalkyTalkySounds()
    {
        // The clip is picked before the wait; Next's upper bound is exclusive, so the delay is 5
        // to 8 whole seconds, and each run starts the next.
        int clipIndex = rand.Next(0, _walkyTalky.Length);
        yield return new WaitForSeconds(rand.Next(5, 9));
        walkyTalky.PlayOneShot(_walkyTalky[clipIndex]);
        StartCoroutine(WalkyTalkySounds());
    }

    void StopWalkyTalky()
    {
        // Stops every coroutine on this behaviour, ending the self-restarting clip loop.
        StopAllCoroutines();
    }

    public void OnClickButtuns(AudioClip clip)
    {
        clickSounds.PlayOneShot(clip);
    }

    void PlayAlarm()
    {
        nuclearAlarm.Play();
    }
}
