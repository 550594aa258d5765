/*
 * Connects this component to the Tapsell network's callbacks in Awake. No-ad, error and no-network
 * events are only logged, and each reward-based unit reports finished ads here. When the last
 * operator is mtn, this object deactivates itself, and in build index 1 it also deactivates the
 * Charge object.
 */
using UnityEngine;
using TapsellSDK;

public class VideoActionController : MonoBehaviour
{
    public GameObject charger;
    void Awake()
    {
        // Joined here, before the network's Init in its Start hands the reward listener to the SDK.
        TapsellNetwork network = GameToolkit.Singleton<TapsellNetwork>.Instance;
        network.onNoAdAvailableAction = NoAd;
        network.onErrorAction = OnError;
        network.onNoNetworkAction = NoNetwork;
        foreach (var unit in network.advertisingUnits)
            if (unit is TapsellNetwork.TapsellRewardBasedAdsUnit reward) reward.onAdShowFinishedAction = OnFinishedAd;

        if (PrefsManager.lastOperator == "mtn")
        {
            gameObject.SetActive(false);

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
            {
                GameObject.Find("Charge").SetActive(false);
            }
        }
    }

    public void NoAd(string noAd)
    {
        Debug.Log("No Ad");
    }

    public void OnError(TapsellError tapselError)
    {
        Debug.Log("Error on ad");
    }

    public void OnFinishedAd(TapsellAdFinishedResult adState)
    {
        // Only an ad that is both rewarded and completed adds a game; a skipped ad still goes on
        // to the scene check below.
        if (adState.rewarded && adState.completed)
        {
            PrefsManager.leftgames += 1;
        }

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 2)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        }
    }

    public void NoNetwork(string error)
    {
        Debug.Log("NoNetwork");
    }
}
