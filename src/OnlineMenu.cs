using Assets.Scripts.multiplayer;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The online lobby: OnlinePlayers lists the room's players, one label each, and from ten seconds
/// left a lone player sees the bot as the opponent; setMyData shows the local player's card.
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
		var server = ServerHandler.instance;
		var players = server.players;
		bool bot = players.Count == 1 && server.timerQuantity <= 10;
		for (int i = 0; i < playerLabels.Length; i++)
			playerLabels[i].text = i < players.Count ? players[i].name : bot && i == players.Count ? server.botName : "";
	}

	public void setMyData(player me)
	{
		myName.text = me.name;
		myLevel.text = me.playerLevel.ToString();
	}
}
