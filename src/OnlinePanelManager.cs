using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The online panel's matchmaking monitor: normal while searching, ready once the room is full;
/// stop hides it. tempName is a name typed for this race; profilePanel is the player's card.
/// </summary>
public class OnlinePanelManager : MonoBehaviour
{
	public enum MonitorStatus
	{
		normal,
		ready,
		stopped
	}

	public static OnlinePanelManager instance;
	public MonitorStatus status = MonitorStatus.normal;
	public string tempName;
	public GameObject profilePanel;
	public GameObject monitor;
	public Text statusText;

	void Awake()
	{
		instance = this;
	}

	public IEnumerator NormalState()
	{
		status = MonitorStatus.normal;
		monitor.SetActive(true);
		statusText.text = "Searching";
		yield return null;
	}

	public IEnumerator ReadyState()
	{
		status = MonitorStatus.ready;
		statusText.text = "Ready";
		yield return new WaitForSeconds(1f);
	}

	public void stop()
	{
		status = MonitorStatus.stopped;
		monitor.SetActive(false);
	}
}
