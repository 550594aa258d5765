/*
 * Runs one driving session: Start plays the normal music, animates the camera in and, in single
 * player, starts LevelController and spawns the chosen car, while multiplayer spawning comes
 * through SpawnPlayer with network set. LevelController raises gameLevel on the timeToNextLevel
 * timers and calls GameLevels, which picks full or alarm-only treatment from boost state, rank or
 * bot position and passes it through gemeLevelType to gameLevelState, which starts
 * EnableWaveExplosion or DisableWaveExplosion. GameOver starts DelayedGameOver, which hides
 * gauges, reports the loss or saves the offline best score, and switches mixer snapshots and
 * music. gameLevel, endWave and isGameover are shared across these paths; rank polling during a
 * wave runs until endWave catches up with gameLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;

public class OBDAVIO_GameplayHandler : Photon.MonoBehaviour {

	/// <summary>
	/// Singleton
	/// </summary>
	private static OBDAVIO_GameplayHandler _Instance;
	/// <summary>
	/// Every entry is hidden by DisableGuages and again at the start of DelayedGameOver.
	/// </summary>
	public GameObject[] gauges;

	public OBDAVIO_PlayerHandler playerHandler;

	Rigidbody rigid;

	/// <summary>
	/// Chooses which references SpawnPlayer wires up and which PlayerPrefs play counter it
	/// increments.
	/// </summary>
	public GameType _gameType;
	/// <summary>
	/// At night SpawnPlayer sends EnableLights to the spawned car.
	/// </summary>
	public DayType _dayType;

	/// <summary>
	/// Used for offline spawns; spawnPoint1 to spawnPoint4 are picked by the pos argument in
	/// network spawns.
	/// </summary>
	public Transform spawnPoint;
	public Transform spawnPoint1;
	public Transform spawnPoint2;
	public Transform spawnPoint3;
	public Transform spawnPoint4;

	internal GameObject[] playerCars;

	internal OBDAVIO_VehicleCamera vehicleCamera;
	public GameObject resultPanel;
	int roundScore;
	public CameraShaker cameraShaker;

	public CameraShaker[] gaugesToShake;

	[HideInInspector]
	public bool isGameover = false;

	public GameObject ranking;

	/// <summary>
	/// Lazily finds the first handler in the scene and caches it; if none exists FindObjectOfType
	/// yields null and the next call searches again.
	/// </summary>
	public static OBDAVIO_GameplayHandler Instance{
		get{
			if(_Instance == null){
				_Instance =  FindObjectOfType<OBDAVIO_GameplayHandler>();
			}
			return _Instance;
		}
	}

	//Total Tries
	public int maxGameTimes = 5;
	int totalPlays;

	[HideInInspector]
	public int bestScore;

	[HideInInspector]
	float levelTime;

	public int botLevel;

	public GameObject Result;

	public GameObject spawn;

	internal bool carBuild;

	internal int kindCar;

	public int lastType;

	bool EndGame;

	/// <summary>
	/// Scores and play counts are read only when their keys exist, so on first launch they stay 0.
	/// </summary>
	void Awake(){
		gameLevel = 0;
		//Load Scores
		if(PlayerPrefs.HasKey("BestScore")){
			bestScore = PlayerPrefs.GetInt("BestScore");
		}
		//Load Tries
		if(PlayerPrefs.HasKey("PlayedGames")){
			totalPlays = PlayerPrefs.GetInt("PlayedGames");
		}

		Time.timeScale = OBDAVIO_Properties.Instance.timeScale;
		vehicleCamera = FindObjectOfType<OBDAVIO_VehicleCamera>();

		//Enable or Disable Lens Flares
		Light[] lights = FindObjectsOfType<Light>();
		// LensFlares defaults to 1 (on); a stored 0 strips the flare from every light and disables
		// any FlareLayer on every camera.
		if(PlayerPrefs.GetInt("LensFlares",1) == 0){
			foreach (Light light in lights) {
				light.flare = null;
			}
			Camera[] cams = FindObjectsOfType<Camera>();
			foreach (Camera item in cams) {
				if(item.GetComponent<FlareLayer>()){
					item.GetComponent<FlareLayer>().enabled = false;
				}
			}
		}
	}

	internal bool gameStarted;

	/// <summary>
	/// Only single player plays stateNormal and spawns here; the camera intro and mixer snapshots
	/// apply in both modes.
	/// </summary>
	void Start () {
		//Spawn Player
		if(!ServerHandler.instance.multiplayer) {
			stateNormal.Play ();
		}
		MoveCameraAtStart ();
		if(!ServerHandler.instance.multiplayer){
			StartCoroutine (LevelController());

			// A missing SelectedVehicleIndex key reads as 0, the first vehicle.
			SpawnPlayer(PlayerPrefs.GetInt("SelectedVehicleIndex"),false,0,0);
		}
		normalMusic.TransitionTo(0f);
		normalEffects.TransitionTo (0f);
	}


	/// <summary>
	/// Accumulates scaled seconds, so it follows Time.timeScale set in Awake.
	/// </summary>
	void Update(){
		//Count time to Level Up
		levelTime += Time.deltaTime;
	}

	public delegate void onPlayerSpawned(OBDAVIO_PlayerHandler player);

	public static event onPlayerSpawned OnPlayerSpawned;

	/// <summary>
	/// Creates the local car, names it, announces it, and wires it into the systems of the current
	/// game type; returns its OBDAVIO_PlayerHandler.
	/// </summary>
	public OBDAVIO_PlayerHandler SpawnPlayer(int carIndex,bool network,int id,int pos){
		GameObject player = null;

		// Integer Random.Range excludes the max, so botLevel is 1 to 8.
		botLevel = Random.Range (1, 9);

		if(!network){
			player = Instantiate(OBDAVIO_PlayerVehicles.Instance.vehicles[carIndex].vehicle.gameObject,spawnPoint.position,spawnPoint.rotation);
			player.SendMessage("EnableController",SendMessageOptions.DontRequireReceiver);
		}
		else{
			// pos must be 1 to 4; any other value leaves player null and the following lines
			// dereference it.
			switch (pos) {
			case 1:
				player = PhotonNetwork.Instantiate("Rebel_Org_multiplayer", spawnPoint1.position, spawnPoint1.rotation, 0, 1);
				break;
			case 2:
				player = PhotonNetwork.Instantiate("Rebel_Org_multiplayer", spawnPoint2.position, spawnPoint2.rotation, 0, 2);
				break;
			case 3:
				player = PhotonNetwork.Instantiate("Rebel_Org_multiplayer", spawnPoint3.position, spawnPoint3.rotation, 0, 3);
				break;
			case 4:
				player = PhotonNetwork.Instantiate("Rebel_Org_multiplayer", spawnPoint4.position, spawnPoint4.rotation, 0, 4);
				break;
			}
			((RCC_CarControllerV3)player.GetComponent("RCC_CarControllerV3")).enabled = true;
		}

		// botIsSecond and the bot rank polling locate the local car by this name with
		// GameObject.Find.
		player.name = ServerHandler.instance.carName;

		if(_dayType == DayType.night){
			player.SendMessage("EnableLights",SendMessageOptions.DontRequireReceiver);
		}

		// The event is raised without a null check, so at least one subscriber must be attached
		// before any spawn.
		OnPlayerSpawned(player.GetComponent<OBDAVIO_PlayerHandler>());

		//Set Player
		playerHandler = player.GetComponent<OBDAVIO_PlayerHandler>();

		switch (_gameType) {
		case GameType.freeRoamMode:
			//Change Player to chase
			vehicleCamera.SetPlayerCar(player.gameObject);

			//Increment Tries
			int freeRoamTries = PlayerPrefs.GetInt("FreeRoamPlays");
			freeRoamTries++;
			PlayerPrefs.SetInt("FreeRoamPlays",freeRoamTries);

			gameStarted = true;
			break;
		case GameType.highwayMode:
			// The road, traffic and coin pools all follow this transform.
			OBDAVIO_RoadPooling.Instance.reference = player.transform;
			OBDAVIO_TrafficPooling.Instance.playerVehicle = player.transform;
			OBDAVIO_CoinsPooling.Instance.playerVehicle = player.transform;
			// VelocityChange applies the push at once regardless of mass, so the car starts moving
			// instead of waiting on its engine.
			player.GetComponent <Rigidbody>().AddRelativeForce(player.transform.forward * 100f, ForceMode.VelocityChange);
			player.GetComponent<RCC_CarControllerV3>().highspeedsteerAngle = 15f;
			vehicleCamera.SetPlayerCar(player.gameObject);
			vehicleCamera.reverseCam = true;
			//Increment Tries
			int highwatTries = PlayerPrefs.GetInt("TotalHighwayPlays");
			highwatTries++;
			PlayerPrefs.SetInt("TotalHighwayPlays",highwatTries);
			gameStarted = true;
			break;
		case GameType.arenaMode:
			OBDAVIO_ArenaHandler arena = FindObjectOfType<OBDAVIO_ArenaHandler>();
			arena.playerVehicle = player.gameObject;

			//Increment Tries
			int arenaTries = PlayerPrefs.GetInt("TotalArenaPlays");
			arenaTries++;
			PlayerPrefs.SetInt("TotalArenaPlays",arenaTries);
			gameStarted = true;
			break;
		}
		return playerHandler;
	}

	public delegate void onPlayerDied();

	public static event onPlayerDied OnPlayerDied;

	public enum DayType{ day, night }

	public enum GameType{ freeRoamMode, highwayMode, arenaMode }

	public enum GameOverState{ OutOfBattery, GameOver, Win, Explosion }
	GameOverState gameOverState;

	/// <summary>
	/// Started by name so ContinueToGame can cancel it with StopCoroutine("DelayedGameOver"); Unity
	/// only stops string-started coroutines that way.
	/// </summary>
	public void GameOver(GameOverState state){
		gameStarted = false;
		StartCoroutine ("DelayedGameOver",state);
	}

	/// <summary>
	/// Straight-line distance from the spawn object in metres, divided by 1000; a car 2500 m away
	/// gives 2.5.
	/// </summary>
	public double DistanceCounter(GameObject player)
	{
		// return difference distance with spawnPoint (meter) , then convert kilometer and return
		return Vector3.Distance (spawn.transform.position, player.transform.position) / 1000d;
	}


	/// <summary>
	/// Raises the data looser.
	/// type:
	/// 1 OutOfBattery
	/// 2 GameOver
	/// 3 Explosion
	/// </summary>
	/// <param name="type">Type.</param>
	public void raiseDataLooser(int type)
	{
		// Sends nothing when only one player is listed; otherwise builds a loss record plus every
		// player's distance and sends it as JSON with event code 19.
		if (ServerHandler.instance.players.Count != 1) 
		{
			lastType = type;
			Assets.Scripts.multiplayer.gameoverAndDis gameover = new Assets.Scripts.multiplayer.gameoverAndDis();
			Assets.Scripts.multiplayer.gameOver go = new Assets.Scripts.multiplayer.gameOver ();
			go.playerId = PhotonNetwork.player.ID;
			go.type = type;
			go.playerName = ArrangePlayers.instance.getPlayerName (PhotonNetwork.player.ID.ToString ());
			go.distance = GUIController.instance.integerDistanceKilometer;
			try
			{
				// If reading the avatar throws, for example because myMockData is null, the
				// default avatar string is used instead.
				go.avatar = ServerHandler.instance.myMockData.avatarString;
			}
			catch (System.Exception)
			{
				go.avatar = AvatarClass.defultAvatarString;
			}
			// Codes 2 and 3 set blowUP; code 1 does not.
			if (type == 2 || type == 3)
				gameover.blowUP = true;
			else
				gameover.blowUP = false;
			for (int i = 0; i < ServerHandler.instance.players.Count; i++) {
				// The cast truncates, so a player 2.7 km away is reported as 2.
				gameover.distances.Add ((int)DistanceCounter (ServerHandler.instance.playersArray [ServerHandler.instance.players [i].id]));
				gameover.iDs.Add (ServerHandler.instance.players [i].id);
			}
			gameover.gm = go;
			ServerHandler.instance.raiseToServer (19,Newtonsoft.Json.JsonConvert.SerializeObject(gameover),true);
			ranking.SetActive (false);
		}
	}
	/// <summary>
	/// WaitForSeconds(0) still defers the rest by a frame, so GameOver returns before any of this
	/// runs.
	/// </summary>
	public IEnumerator DelayedGameOver(GameOverState state){
		yield return new WaitForSeconds(0f);

		//Call GameOver Cameras
		OnPlayerDied();

		OBDAVIO_PlayerHandler.Instance.boostEffect.SetActive (false);

		//reset gauges to change again , when goto main memu
		for (int i = 0; i < gauges.Length; i++) {
			gauges [i].SetActive (false);
		}

		// Each case hides gauges, then in multiplayer records the local id as defeated and reports
		// a loss code (1 battery, 2 game over or win, 3 explosion), or offline saves the score and
		// shows the panel; the music changeover follows.
		switch (state) {
		case GameOverState.OutOfBattery:
		{
				DisableGuages();
			if(ServerHandler.instance.multiplayer)
			{
				ServerHandler.instance.gameData.defeatedId.Add (PhotonNetwork.player.ID);
				raiseDataLooser (1);
				stateGameover.Play ();
			}

				if(!ServerHandler.instance.multiplayer){
					CheckBestScoreOffline();
					stateGameover.Play ();
					outOfFuelImg.SetActive (true);
					OBDAVIO_GameOverPanel.instance.Show(roundScore,PlayerPrefs.GetInt("BestScore"));
					isGameover = true;
					playerHandler.gameObject.SendMessage("DisableEngine",SendMessageOptions.DontRequireReceiver);
					// A step of 0 makes each of the 200 steps wait about one frame, so the volume
					// drops by 1.0 over roughly 200 frames.
					StartCoroutine (FadeOutMusic (stateGameoverLoop, 0f));
					
				}
		
			gameoverLoop.TransitionTo (0.5f);

				yield return new WaitForSeconds (5f);
				// 200 steps of 0.025 s fade stateGameover out over about 5 s.
				StartCoroutine (FadeOutMusic (stateGameover, 0.025f));

				stateGameoverLoop.Play ();
				// 200 steps of 0.02 s raise the loop by 1.0 over about 4 s.
				StartCoroutine (FadeInMusic (stateGameoverLoop, 0.02f));
			
		break;
		}
		// Win falls through to the GameOver handling and is reported to the server with code 2.
		case GameOverState.Win:
		case GameOverState.GameOver:
		{
			DisableGuages();
			if(ServerHandler.instance.multiplayer)
			{
				ServerHandler.instance.gameData.defeatedId.Add (PhotonNetwork.player.ID);
				raiseDataLooser (2);
				stateGameover.Play ();
			}
			if(!ServerHandler.instance.multiplayer) 
			{
				CheckBestScoreOffline();
				// While a wave is moving, the offline panel, image and sound are skipped here; the
				// engine is still disabled.
				if(!WaveExplosion.Instance.isWaveMoving)
				{
					stateGameover.Play();
					OBDAVIO_GameOverPanel.instance.Show(roundScore,PlayerPrefs.GetInt("BestScore"));
					gameoverImg.SetActive (true);
				}
				playerHandler.gameObject.SendMessage("DisableEngine",SendMessageOptions.DontRequireReceiver);
				isGameover = true;

			}

			gameover.TransitionTo (0.5f);
			gameoverLoop.TransitionTo (0.5f);

			StartCoroutine (FadeOutMusic (stateGameoverLoop, 0f));

			yield return new WaitForSeconds (5f);

			StartCoroutine (FadeOutMusic (stateGameover, 0.025f));
			stateGameoverLoop.Play ();
			StartCoroutine (FadeInMusic (stateGameoverLoop, 0.02f));
			
			// After the 5 s wait, a networked session also sends event 12 with the local id and
			// clears the ranking list.
			if(network)
			{
				ServerHandler.instance.raiseToServer (12, PhotonNetwork.player.ID,true);
				ArrangePlayers.instance.stopArranging = true;
				ArrangePlayers.instance.deletAllChild ();
			}

				break;
			}

			// Offline this sets the panel mode to 3 and marks the wave as moving; the game-over
			// sound starts only after a 1 s wait.
			case GameOverState.Explosion:
			{
			Debug.logger.Log ("Explosion 1");
			DisableGuages();
				if(ServerHandler.instance.multiplayer)
				{
					Debug.logger.Log ("Explosion 2");

					ServerHandler.instance.gameData.defeatedId.Add (PhotonNetwork.player.ID);
					raiseDataLooser (3);

				}
				if(!ServerHandler.instance.multiplayer)
				{
					Debug.logger.Log ("Explosion 3");

					CheckBestScoreOffline();
					OBDAVIO_GameOverPanel.instance.Show(roundScore,PlayerPrefs.GetInt("BestScore"));
					isGameover = true;
					playerHandler.gameObject.SendMessage("DisableEngine",SendMessageOptions.DontRequireReceiver);
					explosionImg.SetActive (true);
					OBDAVIO_GameOverPanel.instance.mode = 3;
					WaveExplosion.Instance.isWaveMoving = true;
				}

				Debug.logger.Log ("Explosion 4");
			gameover.TransitionTo (0.5f);
				Debug.logger.Log ("Explosion 5");

			gameoverLoop.TransitionTo (0.5f);
				Debug.logger.Log ("Explosion 6");

				yield return new WaitForSeconds (1f);

				Debug.logger.Log ("Explosion 7");
				stateGameover.Play ();

				StartCoroutine (FadeOutMusic (stateGameoverLoop, 0f));

				Debug.logger.Log ("Explosion 8");
				yield return new WaitForSeconds (5f);

				Debug.logger.Log ("Explosion 9");
				StartCoroutine (FadeOutMusic (stateGameover, 0.025f));
			
				Debug.logger.Log ("Explosion 10");
				stateGameoverLoop.Play ();
				Debug.Log ("gameover loop is playing");
				StartCoroutine (FadeInMusic (stateGameoverLoop, 0.02f));
			Debug.logger.Log ("Explosion 11");
			break;

			}
		}


	}


	/// <summary>
	/// Immediate variant with no delay and no gauge handling; offline it only raises OnPlayerDied,
	/// plus the loop fade-in for OutOfBattery.
	/// </summary>
	public void gameoverByMenu(GameOverState state)
	{
		//Call GameOver Cameras
		OnPlayerDied();
		switch (state) {
		case GameOverState.OutOfBattery: 
			{
				if(ServerHandler.instance.multiplayer)
				{
					ServerHandler.instance.gameData.defeatedId.Add (PhotonNetwork.player.ID);
					raiseDataLooser (1);
					stateGameover.Play ();

				}

				// Runs in both modes, unlike the server report above it.
				StartCoroutine (FadeInMusic (stateGameoverLoop, 0.02f));

				break;
			}
		case GameOverState.GameOver:
			{
				if(ServerHandler.instance.multiplayer)
				{
					ServerHandler.instance.gameData.defeatedId.Add (PhotonNetwork.player.ID);
					raiseDataLooser (2);
					stateGameover.Play ();
				}
				break;
			}

		case GameOverState.Explosion:
			{
				if(ServerHandler.instance.multiplayer)
				{
					ServerHandler.instance.gameData.defeatedId.Add (PhotonNetwork.player.ID);
					raiseDataLooser (3);

				}

				break;
			}
		}
	}
	/// <summary>
	/// Same snapshot and fade sequence the game-over cases run inline.
	/// </summary>
	IEnumerator PlayGameoverSound(){
		stateGameover.Play ();

		gameover.TransitionTo (0.5f);
		gameoverLoop.TransitionTo (0.5f);
		
		StartCoroutine (FadeOutMusic (stateGameoverLoop, 0f));
		
		yield return new WaitForSeconds (5f);
		
		StartCoroutine (FadeOutMusic (stateGameover, 0.025f));
		
		stateGameoverLoop.Play ();
		Debug.Log ("gameover loop is playing");
		StartCoroutine (FadeInMusic (stateGameoverLoop, 0.02f));
	}

	/// <summary>
	/// Score is distance times 100 plus coins times 10, each truncated; 2.345 km and 12 coins give
	/// 234 + 120 = 354, saved only if strictly above the stored best.
	/// </summary>
	private void CheckBestScoreOffline(){
		roundScore = ((int)(GUIController.instance.distanceDBL * 100) + (int)(OBDAVIO_PlayerHandler.Instance.totalCoins * 10));
		if(roundScore > PlayerPrefs.GetInt("BestScore"))
		{
			PlayerPrefs.SetInt("BestScore",roundScore);
		}
	}

	/// <summary>
	/// Cancels a pending DelayedGameOver, refills energy to 100 and restarts the controller and
	/// engine; fade coroutines already started by it keep running.
	/// </summary>
	public void ContinueToGame(){
		StopCoroutine("DelayedGameOver");
		OBDAVIO_PlayerHandler.totalEnergy = 100f;
		FindObjectOfType<OBDAVIO_PlayerHandler>().SendMessage("EnableController",SendMessageOptions.DontRequireReceiver);
		playerHandler.gameObject.SendMessage("EnableEngine",SendMessageOptions.DontRequireReceiver);
		cooldownTimeForVideoAd = 0f;
		gameStarted = true;
	}

	/// <summary>
	/// Uses the bestScore field loaded in Awake, not the value CheckBestScoreOffline may have
	/// stored since.
	/// </summary>
	IEnumerator GameOverDelay(float delay){
		yield return new WaitForSeconds(delay);
		OBDAVIO_GameOverPanel.instance.Show((int)playerHandler.totalCoins,bestScore);
	}



	/// <summary>
	/// Index into timeToNextLevel; gemeLevelType also maps it to a levelSpeed index, so levelSpeed
	/// needs an entry for each level that can be reached, up to 19.
	/// </summary>
	public int gameLevel = 0;
	public float[] timeToNextLevel;
	public float[] levelSpeed;
	float waveTimer = 0f;

	public GameObject waveExplosion;

	public GameObject playerCar;

	[SerializeField]
	Image blackScreen;

	[SerializeField]
	GameObject cameraa;

	Color bScreen;

	/// <summary>
	/// With three timers, levels go 1, 2, then 3, which is clamped back to 2, so every later period
	/// again raises it to 3 and repeats GameLevels for level 3; an empty array throws on the first
	/// read.
	/// </summary>
	public IEnumerator LevelController(){
		gameLevel = 0;
		while(true){
			yield return new WaitForSeconds(timeToNextLevel[gameLevel]);
			gameLevel ++;
			GameLevels();
			if(gameLevel >= timeToNextLevel.Length){
				gameLevel = timeToNextLevel.Length-1;
			}
		}
	}

	[Space]
	[Header("Musics")]
	public AudioSource stateNormal;
	public AudioSource stateWaveComing;
	public AudioSource stateWaveOn;
	public AudioSource stateWavePreOff;
	public AudioSource stateGameoverLoop;

	[Space]
	[Header("Effects")]
	public AudioSource waveEffect;
	public AudioSource wavePreEffect;
	public AudioSource waveAlarmEffect;
	public AudioSource stateGameover;

	[Space]
	public bool network = false;

	public AudioMixerSnapshot gameover;
	public AudioMixerSnapshot gameoverLoop;
	public AudioMixerSnapshot normalMusic;
	public AudioMixerSnapshot normalEffects;
	public AudioMixer effects;
	public AudioMixer musics;
	
	public AudioClip gameoverEfect;
	
	/// <summary>
	/// Name of the car the bot-mode polling currently treats as wave target: the local car name or
	/// the bot clone name.
	/// </summary>
	public string wavedPlayerName = string.Empty;
	
	int posPlayer;
	
	string lastplayer;

	/// <summary>
	/// Level at which the latest wave start began.
	/// </summary>
	int startWave = 0;

	/// <summary>
	/// Set to gameLevel when a wave start sequence finishes; while it differs from gameLevel, rank
	/// polling keeps running and activeWave may re-run GameLevels.
	/// </summary>
	int endWave = 0;

	public GameObject gameoverImg;

	public GameObject outOfFuelImg;

	public GameObject explosionImg;
	
	/// <summary>
	/// ContinueToGame resets this to 0.
	/// </summary>
	float cooldownTimeForVideoAd = 60f;

	/// <summary>
	/// Re-evaluates the current level only while the wave for it has not finished starting.
	/// </summary>
	public void activeWave() {
		if(endWave != gameLevel)
			GameLevels ();
	}
	
	/// <summary>
	/// Full level change (speed plus wave) applies when the local player trails: last in a human
	/// match, behind the bot in bot mode, or always offline, and then only when not boosting and
	/// gameOverState is not GameOver; otherwise only the alarm is given.
	/// </summary>
	void GameLevels(){
		if (ServerHandler.instance.multiplayer) {
			if (!ServerHandler.instance.botMode) {
				OBDAVIO_PlayerHandler player = ServerHandler.instance.playersArray [PhotonNetwork.player.ID.ToString ()]
					.GetComponent <OBDAVIO_PlayerHandler> ();
				lastplayer = ArrangePlayers.instance.lastPlayerID ().ToString ();
				if (lastplayer == PhotonNetwork.player.ID.ToString ()) {
					if (player.boostStatus != OBDAVIO_PlayerHandler.BoostStatus.boost
					    && gameOverState != GameOverState.GameOver)
						gemeLevelType(gameLevel,false);
				} else {
					gemeLevelType(gameLevel,true);
				}
			} else {
				if (!Instance.botIsSecond ()) {
					OBDAVIO_PlayerHandler player = ServerHandler.instance.playersArray [PhotonNetwork.player.ID.ToString ()]
					.GetComponent<OBDAVIO_PlayerHandler> ();
					lastplayer = ArrangePlayers.instance.lastPlayerID ().ToString ();
					if (player.boostStatus != OBDAVIO_PlayerHandler.BoostStatus.boost
					    && gameOverState != GameOverState.GameOver)
						gemeLevelType (gameLevel,false);
				} else {
					gemeLevelType(gameLevel,true);
				}
			}
		} else {
			if (OBDAVIO_PlayerHandler.Instance.boostStatus != OBDAVIO_PlayerHandler.BoostStatus.boost
			    && gameOverState != GameOverState.GameOver)
				gemeLevelType (gameLevel,false);
		}
	}

	/// <summary>
	/// Polls every 0.5 s until the wave finishes starting; when someone else becomes last, it ends
	/// the wave locally, sends event 22 with the new last id and stops polling.
	/// </summary>
	IEnumerator detectingChangeRank()
	{
		yield return new WaitForSeconds (0.5f);
		if (endWave != gameLevel) {
			if (ArrangePlayers.instance.lastPlayerID () != PhotonNetwork.player.ID) {
				StartCoroutine (DisableWaveExplosion ());
				Debug.Log ("change Last Player");
				ServerHandler.instance.raiseToServer (22, ArrangePlayers.instance.lastPlayerID (),true);
			} else {
				StartCoroutine (detectingChangeRank ());
			}
		}
	}
	/// <summary>
	/// Stops every coroutine on this component, including LevelController, music fades and any
	/// game-over sequence.
	/// </summary>
	public void stopWave()
	{
		StopAllCoroutines ();
	}
	/// <summary>
	/// Uses z position as race progress; the target name changes only when the leader flips, so
	/// activeWave is not re-run every poll.
	/// </summary>
	IEnumerator detectingChangeRank_BOT (GameObject botCar , GameObject myCar)
	{
		yield return new WaitForSeconds (0.5f);
		if (endWave != gameLevel) {
			if (botCar.transform.position.z >= myCar.transform.position.z) {
				if (wavedPlayerName != ServerHandler.instance.carName) {
					wavedPlayerName = ServerHandler.instance.carName;
					activeWave();
				}
			} else {
				if (wavedPlayerName != "Bot_Car(Clone)") {
					wavedPlayerName = "Bot_Car(Clone)";
					activeWave();
				}
			}
			// The coroutine restarts itself while the wave is on and ends with it, as
			// detectingChangeRank does, so each wave runs one polling chain.
			StartCoroutine (detectingChangeRank_BOT(botCar,myCar));
		}
	}


	/// <summary>
	/// Even levels up to 18 only set speed and end any wave; odd levels 1 to 19 start a wave, for
	/// example level 3 gives speedDiff 7 and levelSpeed[3]. Levels above 19 match no case.
	/// </summary>
	void gemeLevelType (int gameLevel , bool onlyAlarm)
	{
		 bool boosting;
		if (OBDAVIO_PlayerHandler.Instance.boostStatus == OBDAVIO_PlayerHandler.BoostStatus.boost)
			boosting = true;
		else
			boosting = false;
		switch (gameLevel) {
		case 0:
			gameLevelState (0, 0, false, false,onlyAlarm);
			break;
		case 1:
			// Only the parameter is reassigned here, so while boosting an odd level changes
			// nothing.
			if (boosting)
				gameLevel = 0;
			else
				gameLevelState (5, 1, true, true,onlyAlarm);
			
			break;
		case 2:
			gameLevelState (5, 2, false, false,onlyAlarm);
			break;
		case 3:
			if (boosting)
				gameLevel = 2;
			else
				gameLevelState (7, 3, true, true,onlyAlarm);
			
			break;	
		case 4:
			gameLevelState (8, 4, false, false,onlyAlarm);
			break;
		case 5:
			if (boosting)
				gameLevel = 4;
			else
				gameLevelState (8, 5, true, true,onlyAlarm);
			
			break;
		case 6:
			gameLevelState (9, 6, false, false,onlyAlarm);
			break;
		case 7:
			if (boosting)
				gameLevel = 6;
			else
				gameLevelState (10, 7, true, true,onlyAlarm);
			
			break;	
		case 8:
			gameLevelState (11, 8, false, false,onlyAlarm);
			break;
		case 9:
			if (boosting)
				gameLevel = 8;
			else
				gameLevelState (12, 9, true, true,onlyAlarm);
			
			break;	
		case 10:
			gameLevelState (13, 10, false, false,onlyAlarm);
			break;
		case 11:
			if (boosting)
				gameLevel = 10;
			else
				gameLevelState (15, 11, true, true,onlyAlarm);
			
			break;	
		case 12:
			gameLevelState (16, 12, false, false,onlyAlarm);
			break;
		case 13:
			if (boosting)
				gameLevel = 12;
			else
				gameLevelState (18, 13, true, true,onlyAlarm);
			
			break;	
		case 14:
			gameLevelState (19, 14, false, false,onlyAlarm);
			break;
		case 15:
			if (boosting)
				gameLevel = 14;
			else
				gameLevelState (21, 15, true, true,onlyAlarm);
			
			break;	
		case 16:
			gameLevelState (22, 16, false, false,onlyAlarm);
			break;
		case 17:
			if (boosting)
				gameLevel = 16;
			else
				gameLevelState (25, 17, true, true,onlyAlarm);
			
			break;		
		case 18:
			gameLevelState (28, 18, false, false,onlyAlarm);
			break;
		case 19:
			if (boosting)
				gameLevel = 18;
			else
				gameLevelState (40, 19, true, true,onlyAlarm);
			
			break;
		}
	}
	/// <summary>
	/// In bot mode with the bot behind, a wave level only raises the alarm and wave, and Next(4) ==
	/// 2 gives a 1 in 4 chance the bot is declared lost with kind 3.
	/// </summary>
	void gameLevelState(int speedDiff , int index , bool EnableExplosion , bool explosion , bool onlyAlarm)
	{
		if (ServerHandler.instance.botMode && Instance.botIsSecond () && EnableExplosion!=false) {
			showAlert (EnableExplosion,explosion);
			if (new System.Random().Next(4) == 2) {
				ServerHandler.instance.fromBot = true;
				ServerHandler.instance.botLost = true;
				ServerHandler.instance.kindLoose = 3;
				Instance.resultForBot();
			}
		} else {
			// Non-wave levels silence the alarm sound.
			if (EnableExplosion == false && explosion == false)
				waveAlarmEffect.Stop ();
			// With onlyAlarm the speed and wave are left unchanged and only the alarm is raised.
			if (onlyAlarm == false) {
				WaveExplosion.Instance.speedDiff = speedDiff;
				OBDAVIO_PlayerHandler.Instance.maxSpeed = levelSpeed [index];
				
				if (explosion) {
					if (!isGameover) {
						if (EnableExplosion == true) {
							alarming ();
				 
							StartCoroutine (EnableWaveExplosion ());
						}

					} else {
						// Once the game is over, a wave level ends the wave instead of starting
						// one.
						StartCoroutine (DisableWaveExplosion ());
					}
				} else {
					StartCoroutine (DisableWaveExplosion ());
				}
			} else {
				if (!isGameover) {
					if (EnableExplosion == true){
						alarming ();
					}
				}
			}
		}
	}
	/// <summary>
	/// True when the local car's z is at or past the bot's, so a tie counts as the bot being
	/// second; both cars must exist, since Find returns null otherwise.
	/// </summary>
	public bool botIsSecond()
	{
		bool isSecond = false;
		GameObject player = GameObject.Find (ServerHandler.instance.carName);
		GameObject bot = GameObject.Find ("Bot_Car(Clone)");
		if (player.transform.position.z >= bot.transform.position.z)
			isSecond = true;
		else
			isSecond = false;

		return isSecond;
	}

	void showAlert(bool EnableExplosion , bool explosion)
	{
		if (explosion) {
			if (EnableExplosion == true) {
				alarming ();
				StartCoroutine (EnableWaveExplosion ());
			}
		} else
			StartCoroutine (DisableWaveExplosion ());
	}
	/// <summary>
	/// Turns on alarm lights and sound at full volume; disableAlam switches the lights off 5 s
	/// later.
	/// </summary>
	void alarming()
	{
		WaveExplosion.Instance.alarmLights.SetActive (true);
		waveAlarmEffect.volume = 1f;
		waveAlarmEffect.Play ();
		StartCoroutine (disableAlam ());
		
	}
	IEnumerator disableAlam()
	{
		
		yield return new WaitForSeconds (5f);
		WaveExplosion.Instance.alarmLightAnim.StopPlayback ();
		WaveExplosion.Instance.alarmLights.SetActive (false);
	}

	public void DisableGuages()
	{
		for (int i = 0; i < gauges.Length; i++) {
			gauges [i].SetActive (false);
		}
	}
	
	/// <summary>
	/// GameObject.Find only returns active objects, so rankUi is hidden only if it is currently
	/// shown.
	/// </summary>
	public void resultForBot(){
		DisableGuages ();
		if (GameObject.Find ("rankUi") != null)
			GameObject.Find ("rankUi").SetActive (false);
		resultPanel.SetActive (true);
	}

	/// <summary>
	/// Records the start level, starts rank polling for the mode, then runs the music timeline from
	/// AudioTimeManager, where each fade setting divided by 1000 is the per-step wait: a setting of
	/// 20 gives 0.02 s steps, about 4 s per fade.
	/// </summary>
	IEnumerator EnableWaveExplosion()
	{
		startWave = gameLevel;
		if (!ServerHandler.instance.botMode) {
			if (ServerHandler.instance.multiplayer)
				StartCoroutine (detectingChangeRank ());
		} else {
			GameObject bot = GameObject.Find ("Bot_Car(Clone)");
			GameObject me = GameObject.Find (ServerHandler.instance.carName);
			StartCoroutine (detectingChangeRank_BOT (bot, me));
		}

		AudioTimeManager times = AudioTimeManager.instance;

		wavePreEffect.Play ();
		float halfPre = times.wavePreEffectToFadeOutStateNormal / 2f;
		// The two half waits add up to one full wavePreEffectToFadeOutStateNormal delay.
		yield return new WaitForSeconds (halfPre);
		yield return new WaitForSeconds (halfPre);
		StartCoroutine (FadeOutMusic (stateNormal, times.fadeOutStateNormal / 1000f));

		yield return new WaitForSeconds (times.FadeOutStateNormalToFadeInStateWaveComing);
		stateWaveComing.volume = 0f;
		stateWaveComing.Play ();
		StartCoroutine (FadeInMusic (stateWaveComing, times.fadeInStateWaveComing / 1000f));

		yield return new WaitForSeconds (times.FadeInMusicStateWaveComingToFadeInStateWaveOn);
		StartCoroutine (FadeOutMusic (stateWaveComing, times.fadeOutStateWaveComing / 1000f));
		stateWaveOn.volume = 0f;
		stateWaveOn.Play ();
		StartCoroutine (FadeInMusic (stateWaveOn, times.fadeInStateWaveOn / 1000f));

		yield return new WaitForSeconds (times.WaveAlarmEffectPlayToWaveMoving);
		stateNormal.Stop ();
		// The target id is set before isWaveMoving so the wave starts with the current last player
		// in human matches.
		if (!ServerHandler.instance.botMode && ServerHandler.instance.multiplayer)
			WaveExplosion.Instance.lastPlayerId = ArrangePlayers.instance.lastPlayerID ();
		WaveExplosion.Instance.isWaveMoving = true;

		yield return new WaitForSeconds (1f);
		waveEffect.volume = 0f;
		waveEffect.Play ();
		StartCoroutine (FadeInMusic (waveEffect, times.fadeInWaveEffect / 1000f));

		yield return new WaitForSeconds (1f);
		StartCoroutine (FadeOutMusic (waveAlarmEffect, 0.01f));

		yield return new WaitForSeconds (1f);
		Animator alarmAnimator = WaveExplosion.Instance.alarmLights.GetComponent<Animator> ();
		// A clip of 1 s or longer gets one more second before the lights go off; either way
		// endWave is updated.
		if (alarmAnimator.GetCurrentAnimatorStateInfo (0).length >= 1f) {
			yield return new WaitForSeconds (1f);
			WaveExplosion.Instance.alarmLightAnim.StopPlayback ();
			WaveExplosion.Instance.alarmLights.SetActive (false);
			endWave = gameLevel;
		}
		// Marks the wave start as finished, which ends both polling loops and blocks activeWave;
		// if gameLevel advanced meanwhile, the new level is recorded.
		endWave = gameLevel;
	}

	/// <summary>
	/// Stops the alarm, turns the wave off, and crossfades from wave music back to stateNormal over
	/// waits totalling 12.5 s before stopping the wave sources.
	/// </summary>
	IEnumerator DisableWaveExplosion()
	{
		AudioTimeManager times = AudioTimeManager.instance;

		waveAlarmEffect.Stop ();
		StartCoroutine (WaveExplosion.Instance.TurnOffWave ());

		yield return new WaitForSeconds (1f);
		StartCoroutine (FadeOutMusic (stateWaveOn, times.fadeOutStateWaveOn / 1000f));

		yield return new WaitForSeconds (1f);
		stateWavePreOff.volume = 0f;
		stateWavePreOff.Play ();
		StartCoroutine (FadeInMusic (stateWavePreOff, times.fadeInStateWavePreOff / 1000f));
		StartCoroutine (FadeOutMusic (waveEffect, times.fadeOutWaveEffect / 1000f));

		yield return new WaitForSeconds (6f);
		stateNormal.volume = 0f;
		stateNormal.Play ();
		StartCoroutine (FadeInMusic (stateNormal, times.fadeInStateNormal / 1000f));

		yield return new WaitForSeconds (0.5f);
		StartCoroutine (FadeOutMusic (stateWavePreOff, times.fadeOutStateWavePreOff / 1000f));

		yield return new WaitForSeconds (4f);
		stateWaveOn.Stop ();
		waveEffect.Stop ();
	}

	void MoveCameraAtStart()
	{
		StartCoroutine (CameraMove ());
	}

	/// <summary>
	/// Over 70 steps the camera distance goes from -65 to 4 and height from 2.55 to 6.0; a 0.005 s
	/// wait usually lasts one frame, so the move takes about 70 frames.
	/// </summary>
	IEnumerator CameraMove()
	{
		float distance = -66f;
		float height = 2.5f;
		for (int step = 0; step < 70; step++) {
			distance += 1f;
			height += 0.05f;
			OBDAVIO_VehicleCamera cam = cameraa.GetComponent<OBDAVIO_VehicleCamera> ();
			cam.distance = distance;
			cam.height = height;
			yield return new WaitForSeconds (0.005f);
		}
	}

	/// <summary>
	/// Adds 1.0 in total over 200 steps, so callers set volume to 0 first to end at full volume.
	/// </summary>
	IEnumerator FadeInMusic(AudioSource audio, float timeStep)
	{
		for (int step = 0; step < 200; step++) {
			audio.volume += 0.005f;
			yield return new WaitForSeconds (timeStep);
		}
	}

	/// <summary>
	/// Removes 1.0 in total over 200 steps, enough to silence a source at full volume.
	/// </summary>
	IEnumerator FadeOutMusic(AudioSource audio, float timeStep)
	{
		for (int step = 0; step < 200; step++) {
			audio.volume -= 0.005f;
			yield return new WaitForSeconds (timeStep);
		}
	}
}
