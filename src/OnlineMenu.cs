using Assets.Scripts.multiplayer;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The online lobby: OnlinePlayers lists the room's players, one label each; setMyData shows the
/// local player's card.
/// </summary>
public class OnlineMenu : MonoBehaviour
{
	public static OnlineMenu instance;
	public Text[] playerLabels;
	public Text myName;
	public Text myLevel;

	void Awake()
	{
		instance = this;
	}

	public void OnlinePlayers()
	{
		var players = ServerHandler.instance.players;
		for (int i = 0; i < playerLabels.Length; i++)
			playerLabels[i].text = i < players.Count ? players[i].name : "";
	}

	public void setMyData(player me)
	{
		myName.text = me.name;
		myLevel.text = me.playerLevel.ToString();
	}
}
