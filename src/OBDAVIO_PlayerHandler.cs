/*
 * Runs the player car's gameplay state. Each frame, Update reads the car controller's speed and
 * counts down the damage cooldown; once the game has started, it also sets the top speed and
 * engine torque from the level table and boost state, and drains the static energy tank. Trigger
 * contacts add coins, fuel and boost pickups, or end the run. Hard collisions with traffic or
 * destroyer objects go through DamageCar and the Health setter, which updates the damage lamps and
 * glass panels in the gameplay menu. Health below 1 leads to ExplosionCar, which ends the run, or
 * in bot mode reports a loss to ServerHandler. In multiplayer, several pickups and all collision
 * damage act only for the car whose name equals ServerHandler's carName.
 */
using System.Collections;
using UnityEngine;

public class OBDAVIO_PlayerHandler : MonoBehaviour
{
	/// <summary>
	/// Cached by the Instance getter on first use.
	/// </summary>
	private static OBDAVIO_PlayerHandler _Instance;

	public GameObject particleLeft;

	public GameObject particleRight;

	private Rigidbody rigid;

	public float speed;

	public GameObject CollectableEffect;

	public GameObject PolotoniumEffect;

	public GameObject feulCollecting;

	public GameObject explosionEffect;

	public GameObject damageSmoke1;

	public GameObject damageSmoke2;

	/// <summary>
	/// Set when Health drops to exactly 2; while set, RepairCar counts boost pickups toward a full
	/// repair.
	/// </summary>
	private bool repairCar;

	public Texture sukhteCar;

	public Texture sukhteWheels;

	public GameObject body;

	public GameObject[] wheel;

	private Material sukhteMaterial;

	private Material[] sukhteMaterials = new Material[4];

	public GameObject boostEffect;

	private float lastGetBoostTime;

	/// <summary>
	/// Static, so every instance shares one tank; EnergyConsumption clamps it to 0..100.
	/// </summary>
	public static float totalEnergy = 100f;

	/// <summary>
	/// Reset to 1 in Start and multiplies the drain rate in EnergyConsumption.
	/// </summary>
	public static float energyConsumption = 1f;

	private float maxSpeedTemp;

	/// <summary>
	/// Seconds since damageFlag was set; Update clears the flag once this passes 5.
	/// </summary>
	private float damageTimer;

	/// <summary>
	/// Set by the Health setter; while true, further Health writes are ignored.
	/// </summary>
	private bool damageFlag;

	[Space]
	[Header("Sound Effects")]
	public AudioSource carHit;

	public AudioSource carStart;

	public AudioSource lowestFuel;

	public AudioSource roadSide;

	public AudioSource healthAlarm;

	public AudioSource explosionCar;

	public AudioSource carBoost;

	public AudioSource boostFull;

	public AudioSource oraniumCollect;

	public AudioSource fuelCollect;

	public AudioSource boostCollect;

	public AudioSource barrelExplosion;

	public GameObject carBody;

	public Material standardMaterial;

	public Material unlitMaterial;

	public Material standardWheelMat;

	public Material unlitWheelMat;

	public GameObject carBodyCollider;

	public GameObject explosionWave;

	public float totalCoins;

	public int boost;

	public int overSpeedCoins;

	private float overSpeedCoinsFloat;

	private string currentTrafficCarNameLeft;

	private string currentTrafficCarNameRight;

	internal int nearMisses;

	internal int combo;

	internal int maxCombo;

	private float comboTime;

	private float speedMultiplier;

	private bool isLowDamage;

	public float normalAccelerationRatio;

	public float boostAccelerationRatio;

	public float maxSpeed;

	public float boostMaxSpeed;

	public float normalToBoostSpeedTime;

	public float boostToNormalSpeedTime;

	public float normalToBoostAccelerationTime;

	public float boostToNormalAccelerationTime;

	public int BoostTime;

	/// <summary>
	/// Highest speed seen before game over; in multiplayer, Awake seeds it from the saved user
	/// record.
	/// </summary>
	[HideInInspector]
	public float speedRecord;

	/// <summary>
	/// Fuel threshold below which FuelAlarm starts the alarm and a battery pickup also plays
	/// carStart.
	/// </summary>
	public float lowestFuelValue;

	/// <summary>
	/// Read by Update: start and normal cap speed at the level speed, boost at 1.5 times it with
	/// higher torque.
	/// </summary>
	public enum BoostStatus
	{
		start,
		normal,
		boost
	}

	public BoostStatus boostStatus;

	public Boost boostScr;

	private RCC_CarControllerV3 carController;

	public GameObject result;

	/// <summary>
	/// Backing value for Health; writing it directly skips the cooldown and the menu lamps.
	/// </summary>
	public int health;

	/// <summary>
	/// Time of the last accepted Health change; OnCollisionEnter ignores hits within one second of
	/// it.
	/// </summary>
	private float LastDamageTime;

	/// <summary>
	/// Boost pickups counted by RepairCar since repair was armed; the fifth one heals.
	/// </summary>
	public int repairBoost;

	public int dooo = 100;

	public static bool isLowFuelSoundPlaying;

	/// <summary>
	/// Static flag shared by all instances, so the alarm is started once, not once per car.
	/// </summary>
	public static bool isLowestFuelSoundPlaying;

	/// <summary>
	/// Found lazily with FindObjectOfType; stays null while no such component exists in the scene.
	/// </summary>
	public static OBDAVIO_PlayerHandler Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = Object.FindObjectOfType<OBDAVIO_PlayerHandler>();
			}
			return _Instance;
		}
	}

	/// <summary>
	/// The setter is ignored while damageFlag is set, so after one change every further damage is
	/// dropped until Update clears the flag five seconds later; RepairCar clears it first.
	/// </summary>
	public int Health
	{
		get
		{
			return health;
		}
		set
		{
			if (!damageFlag)
			{
				damageFlag = true;
				LastDamageTime = Time.time;
				health = value;
				// Restarts the camera shake tween on each accepted change.
				OBDAVIO_VehicleCamera.Instance.ShakeComponent.DORestart();
				// Lamp i is lit when i + 1 <= value; for example, value 4 lights lamps 0 to 3 and
				// turns off 4 and 5.
				for (int i = 0; i < 6; i++)
				{
					OBDAVIO_MenuHandlerGameplay.Instance.DamageLamps[i].SetActive(i + 1 <= value);
				}
				// Only the panel whose index equals value stays active, so values 4 to 6 hide all
				// four panels and value 2 shows panel 2.
				for (int j = 0; j < 4; j++)
				{
					OBDAVIO_MenuHandlerGameplay.Instance.DamageGlassBoost[j].SetActive(j == value);
					OBDAVIO_MenuHandlerGameplay.Instance.DamageGlassOranium[j].SetActive(j == value);
					OBDAVIO_MenuHandlerGameplay.Instance.DamageGlassSpeed[j].SetActive(j == value);
				}
			}
		}
	}

	private void Start()
	{
		boostStatus = BoostStatus.normal;
		// Replaces any inspector value with the scene object named "Cube"; ExplosionCar later
		// hides it.
		explosionWave = GameObject.Find("Cube");
		boostScr = Object.FindObjectOfType<Boost>();
		// First check after 30 seconds, then every 5 seconds.
		InvokeRepeating("FuelAlarm", 30f, 5f);
		energyConsumption = 1f;
	}

	private void Awake()
	{
		// Refills the shared tank before Start and the first Update.
		totalEnergy = 100f;
		if (ServerHandler.instance.multiplayer)
		{
			speedRecord = UserDataInit.instance.speedRecord;
		}
		// Reading .material gives each renderer its own material instance, kept for this car.
		sukhteMaterial = body.GetComponent<MeshRenderer>().material;
		for (int i = 0; i < 4; i++)
		{
			sukhteMaterials[i] = wheel[i].GetComponent<MeshRenderer>().material;
		}
		carController = Object.FindObjectOfType<RCC_CarControllerV3>();
		// Going through the setter also sets damageFlag, so damage is ignored for roughly the
		// first five seconds.
		Health = 6;
		rigid = GetComponent<Rigidbody>();
	}

	private void OnEnable()
	{
		CheckGroundGap();
	}

	private void Update()
	{
		// Runs before speed is refreshed below, so the record uses last frame's speed.
		CalcSpeedRecord();
		// Counts the cooldown down whether or not the game has started.
		if (damageFlag)
		{
			damageTimer += Time.deltaTime;
			if (damageTimer > 5f)
			{
				damageFlag = false;
				damageTimer = 0f;
			}
		}
		// In single player, keeps the car at or below height 5.3 by snapping it to 5.29.
		if (!ServerHandler.instance.multiplayer && base.gameObject.transform.position.y > 5.3f)
		{
			base.gameObject.transform.position = new Vector3(base.gameObject.transform.position.x, 5.29f, base.gameObject.transform.position.z);
		}
		// Single player reads the controller singleton; multiplayer reads mycar only once the game
		// has started; bot mode always reads mycar.
		if (!ServerHandler.instance.botMode && !ServerHandler.instance.multiplayer)
		{
			speed = RCC_CarControllerV3.Instance.speed;
		}
		else if (!ServerHandler.instance.botMode)
		{
			if (ServerHandler.instance.gameStarted)
			{
				speed = ServerHandler.instance.mycar.GetComponent<RCC_CarControllerV3>().speed;
			}
		}
		else
		{
			speed = ServerHandler.instance.mycar.GetComponent<RCC_CarControllerV3>().speed;
		}
		FeulMeter.ShowFeul(totalEnergy);
		// Before the game starts, the fuel gauge updates, but no speed cap or drain applies.
		if (!OBDAVIO_GameplayHandler.Instance || !OBDAVIO_GameplayHandler.Instance.gameStarted)
		{
			return;
		}
		// Example: with levelSpeed[gameLevel] = 100, normal caps at 100 and boost at 150.
		switch (boostStatus)
		{
		case BoostStatus.start:
			maxSpeed = OBDAVIO_GameplayHandler.Instance.levelSpeed[OBDAVIO_GameplayHandler.Instance.gameLevel];
			break;
		case BoostStatus.normal:
			RCC_CarControllerV3.Instance.engineTorque = 13000f;
			maxSpeed = OBDAVIO_GameplayHandler.Instance.levelSpeed[OBDAVIO_GameplayHandler.Instance.gameLevel];
			break;
		case BoostStatus.boost:
			RCC_CarControllerV3.Instance.engineTorque = 20000f;
			maxSpeed = OBDAVIO_GameplayHandler.Instance.levelSpeed[OBDAVIO_GameplayHandler.Instance.gameLevel] * 1.5f;
			break;
		}
		carController.maxspeed = maxSpeed;
		EnergyConsumption();
	}

	private void EnergyConsumption()
	{
		// The tank is static, so in multiplayer only the local car (named carName) drains it.
		if (ServerHandler.instance.multiplayer && base.name != ServerHandler.instance.carName)
		{
			return;
		}
		// The Lerp clamps speed / 60 to 0..1; at speed 30 with consumption 1, the tank loses 0.5
		// per second, and at 60 or more it loses 1 per second, which empties a full tank in 100
		// seconds.
		totalEnergy -= Time.deltaTime * energyConsumption * Mathf.Lerp(0f, 1f, speed / 60f);
		// An empty tank ends the run: outside bot mode through GameOver with OutOfBattery, inside
		// it through the bot result with kindLoose 1.
		if (totalEnergy < 0f)
		{
			if (!ServerHandler.instance.botMode)
			{
				// Moves the pending over-speed coins into totalCoins before the run ends.
				totalCoins += Mathf.CeilToInt(overSpeedCoins);
				overSpeedCoins = 0;
				overSpeedCoinsFloat = 0f;
				base.gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
				base.gameObject.SendMessage("DisableEngine", SendMessageOptions.DontRequireReceiver);
				OBDAVIO_GameplayHandler.Instance.GameOver(OBDAVIO_GameplayHandler.GameOverState.OutOfBattery);
			}
			else
			{
				// Pausing time stops further frames of draining while the bot result is shown.
				ServerHandler.instance.fromBot = true;
				ServerHandler.instance.botLost = false;
				ServerHandler.instance.kindLoose = 1;
				Time.timeScale = 0f;
				OBDAVIO_GameplayHandler.Instance.resultForBot();
			}
		}
		// Clamps after the checks, so battery pickups that pushed the tank above 100 fall back
		// here on the next drain.
		totalEnergy = Mathf.Clamp(totalEnergy, 0f, 100f);
	}

	private void OnTriggerEnter(Collider col)
	{
		// Pickups are ignored before the start only when a gameplay handler exists; without one,
		// every trigger is processed.
		if (OBDAVIO_GameplayHandler.Instance && !OBDAVIO_GameplayHandler.Instance.gameStarted)
		{
			return;
		}
		// Tags are tested in order and each match returns, so one collider yields at most one
		// effect.
		if (col.CompareTag("TwentyFiveCoins"))
		{
			totalCoins += 25f;
			OBDAVIO_Viewport.Instance.ShowPoints(25);
			col.gameObject.SetActive(false);
			return;
		}
		if (col.CompareTag("FiftyCoins"))
		{
			totalCoins += 50f;
			OBDAVIO_Viewport.Instance.ShowPoints(50);
			col.gameObject.SetActive(false);
			return;
		}
		if (col.CompareTag("HundredCoins"))
		{
			if (ServerHandler.instance.multiplayer)
			{
				if (base.name == ServerHandler.instance.carName)
				{
					oraniumCollect.Play();
					if (CollectableEffect)
					{
						CollectableEffect.SetActive(true);
						CollectableEffect.GetComponentInChildren<ParticleSystem>().Play();
					}
					// Scaled by speed; at speed 250 the multiplier is 2, so this pickup is worth
					// 200.
					totalCoins += 100f * SpeedMultiplier();
					col.gameObject.SetActive(false);
					// Hands the pickup back to the pool to be placed again instead of being
					// destroyed.
					OBDAVIO_CoinsPooling.Instance.SetNewPos(col.gameObject);
				}
			}
			else
			{
				oraniumCollect.Play();
				if (CollectableEffect)
				{
					CollectableEffect.SetActive(true);
					CollectableEffect.GetComponentInChildren<ParticleSystem>().Play();
				}
				totalCoins += 100f * SpeedMultiplier();
				col.gameObject.SetActive(false);
				OBDAVIO_CoinsPooling.Instance.SetNewPos(col.gameObject);
			}
			return;
		}
		if (col.CompareTag("FiveHundredCoins"))
		{
			totalCoins += 500f;
			OBDAVIO_Viewport.Instance.ShowPoints(500);
			col.gameObject.SetActive(false);
			return;
		}
		// Chunk hides its parent, while Chunk2 below destroys it.
		if (col.CompareTag("Chunk"))
		{
			if (!ServerHandler.instance.multiplayer)
			{
				col.transform.parent.gameObject.SetActive(false);
			}
			else if (base.name == ServerHandler.instance.carName)
			{
				col.transform.parent.gameObject.SetActive(false);
			}
			return;
		}
		if (col.CompareTag("Chunk2"))
		{
			if (!ServerHandler.instance.multiplayer)
			{
				Object.Destroy(col.transform.parent.gameObject);
			}
			else if (base.name == ServerHandler.instance.carName)
			{
				Object.Destroy(col.transform.parent.gameObject);
			}
			return;
		}
		if (col.CompareTag("Barrel"))
		{
			// DamageCar lowers Health through the setter, so a barrel hit within five seconds of
			// earlier damage costs no health.
			barrelExplosion.Play();
			DamageCar();
			return;
		}
		if (col.CompareTag("Battery"))
		{
			if (ServerHandler.instance.multiplayer)
			{
				if (base.name == ServerHandler.instance.carName)
				{
					fuelCollect.Play();
					// Checked before the refill, so the sound marks recovering from a nearly empty
					// tank.
					if (totalEnergy < lowestFuelValue)
					{
						carStart.Play();
					}
					if (feulCollecting)
					{
						feulCollecting.SetActive(true);
						feulCollecting.GetComponentInChildren<ParticleSystem>().Play();
					}
					// Can exceed 100 until EnergyConsumption clamps it; for example, 90 becomes
					// 123 for a moment.
					totalEnergy += 33f;
					col.gameObject.SetActive(false);
					OBDAVIO_CoinsPooling.Instance.SetNewPos(col.gameObject);
				}
			}
			else
			{
				fuelCollect.Play();
				if (totalEnergy < lowestFuelValue)
				{
					carStart.Play();
				}
				if (feulCollecting)
				{
					feulCollecting.SetActive(true);
					feulCollecting.GetComponentInChildren<ParticleSystem>().Play();
				}
				totalEnergy += 33f;
				col.gameObject.SetActive(false);
				OBDAVIO_CoinsPooling.Instance.SetNewPos(col.gameObject);
			}
			return;
		}
		if (col.gameObject.tag == "Boost")
		{
			if (ServerHandler.instance.multiplayer)
			{
				if (base.name == ServerHandler.instance.carName)
				{
					// The counter is copied to Boost so its lights and state follow this count.
					boost++;
					Boost.Instance.counter = boost;
					Boost.Instance.TurnOnBoostLight();
					Boost.Instance.Changer();
					boostCollect.Play();
					// Counts toward the five-pickup repair only while repairCar is set.
					RepairCar();
					if (PolotoniumEffect)
					{
						PolotoniumEffect.SetActive(true);
						PolotoniumEffect.GetComponentInChildren<ParticleSystem>().Play();
					}
					col.gameObject.SetActive(false);
					OBDAVIO_CoinsPooling.Instance.SetNewPos(col.gameObject);
				}
			}
			else
			{
				boost++;
				Boost.Instance.counter = boost;
				Boost.Instance.TurnOnBoostLight();
				Boost.Instance.Changer();
				boostCollect.Play();
				RepairCar();
				if (PolotoniumEffect)
				{
					PolotoniumEffect.SetActive(true);
					PolotoniumEffect.GetComponentInChildren<ParticleSystem>().Play();
				}
				col.gameObject.SetActive(false);
				OBDAVIO_CoinsPooling.Instance.SetNewPos(col.gameObject);
			}
			return;
		}
		// Ends the run without draining coins or playing effects.
		if (col.CompareTag("DeadZone"))
		{
			base.gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
			OBDAVIO_GameplayHandler.Instance.GameOver(OBDAVIO_GameplayHandler.GameOverState.GameOver);
			return;
		}
		// Awards 5000 and ends the run as a win.
		if (col.CompareTag("MagicBox"))
		{
			totalCoins += 5000f;
			OBDAVIO_Viewport.Instance.ShowPoints(5000);
			col.gameObject.SetActive(false);
			base.gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
			OBDAVIO_GameplayHandler.Instance.GameOver(OBDAVIO_GameplayHandler.GameOverState.Win);
			return;
		}
		// Picks the slide side from the first child's world x: negative gives Left, otherwise
		// Right, then starts the slide.
		if (col.CompareTag("Slip"))
		{
			if (ServerHandler.instance.multiplayer)
			{
				if (base.transform.name == ServerHandler.instance.carName)
				{
					if (base.transform.GetChild(0).position.x < 0f)
					{
						base.gameObject.GetComponent<RCC_CarControllerV3>().directionHole = "Left";
					}
					else
					{
						base.gameObject.GetComponent<RCC_CarControllerV3>().directionHole = "Right";
					}
					base.gameObject.GetComponent<RCC_CarControllerV3>().distracting();
				}
			}
			else
			{
				if (base.transform.GetChild(0).position.x < 0f)
				{
					base.gameObject.GetComponent<RCC_CarControllerV3>().directionHole = "Left";
				}
				else
				{
					base.gameObject.GetComponent<RCC_CarControllerV3>().directionHole = "Right";
				}
				base.gameObject.GetComponent<RCC_CarControllerV3>().distracting();
			}
		}
	}

	private void CheckNearMiss()
	{
		Debug.DrawRay(base.transform.TransformPoint(rigid.centerOfMass), -base.transform.right * 1.25f, Color.white);
		Debug.DrawRay(base.transform.TransformPoint(rigid.centerOfMass), base.transform.right * 1.25f, Color.white);
		RaycastHit hitInfo;
		if (Physics.Raycast(base.transform.TransformPoint(rigid.centerOfMass), -base.transform.right, out hitInfo, 1.25f) && !hitInfo.collider.isTrigger)
		{
			if (hitInfo.transform.gameObject.layer == LayerMask.NameToLayer(OBDAVIO_Properties.Instance.trafficCarsLayer))
			{
				currentTrafficCarNameLeft = hitInfo.transform.name;
			}
		}
		else if (currentTrafficCarNameLeft != null && speed > OBDAVIO_Properties.Instance.minimumSpeedForOverSpeed)
		{
			nearMisses++;
			combo++;
			comboTime = 0f;
			if (maxCombo <= combo)
			{
				maxCombo = combo;
			}
			OBDAVIO_Viewport.Instance.ShowPoints((int)(100f * Mathf.Clamp(combo / 1.5f, 1f, 20f)));
			totalCoins += (int)(100f * Mathf.Clamp(combo / 1.5f, 1f, 20f));
			currentTrafficCarNameLeft = null;
		}
		else
		{
			currentTrafficCarNameLeft = null;
		}
		if (Physics.Raycast(rigid.transform.TransformPoint(rigid.centerOfMass), base.transform.right, out hitInfo, 1.25f) && !hitInfo.collider.isTrigger)
		{
			if (hitInfo.transform.gameObject.layer == LayerMask.NameToLayer(OBDAVIO_Properties.Instance.trafficCarsLayer))
			{
				currentTrafficCarNameRight = hitInfo.transform.name;
			}
		}
		else if (currentTrafficCarNameRight != null && speed > OBDAVIO_Properties.Instance.minimumSpeedForOverSpeed)
		{
			nearMisses++;
			combo++;
			comboTime = 0f;
			if (maxCombo <= combo)
			{
				maxCombo = combo;
			}
			OBDAVIO_Viewport.Instance.ShowPoints((int)(100f * Mathf.Clamp(combo / 1.5f, 1f, 20f)));
			totalCoins += (int)(100f * Mathf.Clamp(combo / 1.5f, 1f, 20f));
			currentTrafficCarNameRight = null;
		}
		else
		{
			currentTrafficCarNameRight = null;
		}
	}

	/// <summary>
	/// PlayerPrefs.GetFloat returns 0 for a missing key, so the first save starts from zero; this
	/// runs on every disable, including scene unload.
	/// </summary>
	private void OnDisable()
	{
		// Adds this run's coins to the total kept as a float.
		PlayerPrefs.SetFloat("PlayerCoins", PlayerPrefs.GetFloat("PlayerCoins") + totalCoins);
	}

	private void OnCollisionEnter(Collision col)
	{
		// The single-player and multiplayer branches run the same checks; multiplayer applies them
		// only to the car named carName.
		if (!ServerHandler.instance.multiplayer)
		{
			// Contacts slower than 10 units per second cause no damage.
			if (col.relativeVelocity.magnitude < 10f)
			{
				return;
			}
			if (OBDAVIO_GameplayHandler.Instance && !OBDAVIO_GameplayHandler.Instance.gameStarted)
			{
				return;
			}
			// Ignores hits within one second of the last accepted Health change.
			if (Time.time - LastDamageTime < 1f)
			{
				return;
			}
			if (OBDAVIO_GameplayHandler.Instance)
			{
				// Each traffic hit costs one health, subject to the setter's five-second cooldown.
				if (col.gameObject.layer == LayerMask.NameToLayer("TrafficCar"))
				{
					carHit.Play();
					DamageCar();
				}
				// A destroyer object wrecks the car at once: it slows along world z, zeroes the
				// speed fields, sets Health to 0 and swaps in the burnt textures.
				if (col.gameObject.layer == LayerMask.NameToLayer("DestroyerObject"))
				{
					RCC_CarControllerV3.Instance.rigid.velocity -= new Vector3(0f, 0f, 10f);
					maxSpeed = 0f;
					speed = 0f;
					explosionCar.Play();
					Health = 0;
					explosionEffect.SetActive(true);
					explosionEffect.GetComponentInChildren<ParticleSystem>().Play();
					body.GetComponent<Renderer>().material.SetTexture("_MainTex", sukhteCar);
					for (int i = 0; i < 4; i++)
					{
						wheel[i].GetComponent<Renderer>().material.SetTexture("_MainTex", sukhteWheels);
					}
					// While the wave is moving, its animator gets status 5; otherwise game over
					// comes through GameoverDelay.
					if (WaveExplosion.Instance.isWaveMoving)
					{
						WaveExplosion.Instance.anim.SetInteger("status", 5);
					}
					else
					{
						StartCoroutine(GameoverDelay(0f));
					}
				}
			}
			return;
		}
		// Same handling as the single-player branch above.
		if (base.gameObject.name == ServerHandler.instance.carName)
		{
			if (col.relativeVelocity.magnitude < 10f)
			{
				return;
			}
			if (OBDAVIO_GameplayHandler.Instance && !OBDAVIO_GameplayHandler.Instance.gameStarted)
			{
				return;
			}
			if (Time.time - LastDamageTime < 1f)
			{
				return;
			}
			if (OBDAVIO_GameplayHandler.Instance)
			{
				if (col.gameObject.layer == LayerMask.NameToLayer("TrafficCar"))
				{
					carHit.Play();
					DamageCar();
				}
				if (col.gameObject.layer == LayerMask.NameToLayer("DestroyerObject"))
				{
					RCC_CarControllerV3.Instance.rigid.velocity -= new Vector3(0f, 0f, 10f);
					maxSpeed = 0f;
					speed = 0f;
					explosionCar.Play();
					Health = 0;
					explosionEffect.SetActive(true);
					explosionEffect.GetComponentInChildren<ParticleSystem>().Play();
					body.GetComponent<Renderer>().material.SetTexture("_MainTex", sukhteCar);
					for (int j = 0; j < 4; j++)
					{
						wheel[j].GetComponent<Renderer>().material.SetTexture("_MainTex", sukhteWheels);
					}
					if (WaveExplosion.Instance.isWaveMoving)
					{
						WaveExplosion.Instance.anim.SetInteger("status", 5);
					}
					else
					{
						StartCoroutine(GameoverDelay(0f));
					}
				}
			}
		}
	}

	/// <summary>
	/// Casts 10 units down from the first wheel collider found and, on a hit, lifts the car so the
	/// wheel rests on the ground; with no hit, the position is unchanged.
	/// </summary>
	private void CheckGroundGap()
	{
		WheelCollider wheelCollider = GetComponentInChildren<WheelCollider>();
		// Vertical distance between the car root and the wheel collider.
		float wheelHeightGap = Vector3.Distance(new Vector3(0f, base.transform.position.y, 0f), new Vector3(0f, wheelCollider.transform.position.y, 0f));
		if (Physics.Raycast(wheelCollider.transform.position, -Vector3.up, out var hitInfo, 10f))
		{
			// Example: ground at y 0, gap 0.3, radius 0.4 and suspension 0.2 give y = 0.3 + 0.4 +
			// 0.1 = 0.8.
			base.transform.position = new Vector3(base.transform.position.x, hitInfo.point.y + wheelHeightGap + wheelCollider.radius + wheelCollider.suspensionDistance / 2f, base.transform.position.z);
		}
	}

	/// <summary>
	/// Called on each boost pickup; does nothing unless DamageCar armed repair at health 2.
	/// </summary>
	public void RepairCar()
	{
		if (repairCar)
		{
			repairBoost++;
			// On the fifth counted pickup, the car heals to 6 and the counter and flag reset.
			if (repairBoost == 5)
			{
				// Cleared first so the setter accepts 6; the setter then sets it again, giving a
				// fresh five-second cooldown.
				damageFlag = false;
				Health = 6;
				damageSmoke2.SetActive(false);
				damageSmoke2.GetComponentInChildren<ParticleSystem>(true).Stop();
				repairCar = false;
				repairBoost = 0;
			}
		}
	}

	/// <summary>
	/// Tiers rise every 20 above 140; for example, 150 gives 1.1, 250 gives 2 and anything above
	/// 320 gives 3. At speed 0 or below no branch matches, so the value from the last call is
	/// returned, which is 0 before any call.
	/// </summary>
	public float SpeedMultiplier()
	{
		if (speed > 0f && speed <= 140f)
		{
			speedMultiplier = 1f;
		}
		else if (speed > 140f && speed <= 160f)
		{
			speedMultiplier = 1.1f;
		}
		else if (speed > 160f && speed <= 180f)
		{
			speedMultiplier = 1.2f;
		}
		else if (speed > 180f && speed <= 200f)
		{
			speedMultiplier = 1.3f;
		}
		else if (speed > 200f && speed <= 220f)
		{
			speedMultiplier = 1.4f;
		}
		else if (speed > 220f && speed <= 240f)
		{
			speedMultiplier = 1.5f;
		}
		else if (speed > 240f && speed <= 260f)
		{
			speedMultiplier = 2f;
		}
		else if (speed > 260f && speed <= 280f)
		{
			speedMultiplier = 2.2f;
		}
		else if (speed > 280f && speed <= 300f)
		{
			speedMultiplier = 2.4f;
		}
		else if (speed > 300f && speed <= 320f)
		{
			speedMultiplier = 2.8f;
		}
		else if (speed > 320f)
		{
			speedMultiplier = 3f;
		}
		return speedMultiplier;
	}

	private void FuelAlarm()
	{
		// Starts the alarm once when fuel is below the threshold; stops it only when fuel rises
		// above it, so a value exactly at the threshold changes nothing.
		if (totalEnergy < lowestFuelValue && !isLowestFuelSoundPlaying)
		{
			lowestFuel.Play();
			isLowestFuelSoundPlaying = true;
		}
		else if (totalEnergy > lowestFuelValue)
		{
			lowestFuel.Stop();
			isLowestFuelSoundPlaying = false;
		}
	}

	/// <summary>
	/// Lowers Health by one through the setter, then sets the effects from the stored value: 4
	/// shows light smoke, 2 swaps to heavy smoke, arms repair and sounds the alarm, and 0 explodes
	/// the car.
	/// </summary>
	public void DamageCar()
	{
		// During the cooldown, the setter drops this write and the checks below run on the
		// unchanged health.
		Health--;
		if (Health < 5)
		{
			damageSmoke1.SetActive(true);
			damageSmoke1.GetComponentInChildren<ParticleSystem>().Play();
		}
		if (Health < 3)
		{
			damageSmoke1.SetActive(false);
			damageSmoke1.GetComponentInChildren<ParticleSystem>(true).Stop();
			damageSmoke2.SetActive(true);
			damageSmoke2.GetComponentInChildren<ParticleSystem>().Play();
			if (Health == 2)
			{
				repairCar = true;
				isLowDamage = true;
				healthAlarm.Play();
			}
		}
		if (Health < 1 || Health == 0)
		{
			ExplosionCar();
		}
	}

	/// <summary>
	/// Outside bot mode, ends the run with burnt visuals and hides the wave object; in bot mode,
	/// reports a loss with kindLoose 2 and pauses time.
	/// </summary>
	public void ExplosionCar()
	{
		if (!ServerHandler.instance.botMode)
		{
			explosionCar.Play();
			totalCoins += Mathf.CeilToInt(overSpeedCoins);
			overSpeedCoins = 0;
			overSpeedCoinsFloat = 0f;
			// SendMessage with DontRequireReceiver raises no error if no component handles these.
			base.gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
			base.gameObject.SendMessage("DisableEngine", SendMessageOptions.DontRequireReceiver);
			OBDAVIO_GameplayHandler.Instance.GameOver(OBDAVIO_GameplayHandler.GameOverState.GameOver);
			damageSmoke2.SetActive(false);
			explosionEffect.SetActive(true);
			explosionEffect.GetComponentInChildren<ParticleSystem>().Play();
			body.GetComponent<Renderer>().material.SetTexture("_MainTex", sukhteCar);
			for (int i = 0; i < 4; i++)
			{
				wheel[i].GetComponent<Renderer>().material.SetTexture("_MainTex", sukhteWheels);
			}
			body.GetComponent<Renderer>().material.SetTexture("_MainTex", sukhteCar);
			for (int j = 0; j < 4; j++)
			{
				wheel[j].GetComponent<Renderer>().material.SetTexture("_MainTex", sukhteWheels);
			}
			explosionWave.SetActive(false);
		}
		else
		{
			ServerHandler.instance.fromBot = true;
			ServerHandler.instance.botLost = false;
			ServerHandler.instance.kindLoose = 2;
			Time.timeScale = 0f;
			OBDAVIO_GameplayHandler.Instance.resultForBot();
		}
	}

	/// <summary>
	/// Same effects as ExplosionCar outside bot mode, but without calling GameOver.
	/// </summary>
	public void ExplosionCarOnly()
	{
		explosionCar.Play();
		totalCoins += Mathf.CeilToInt(overSpeedCoins);
		overSpeedCoins = 0;
		overSpeedCoinsFloat = 0f;
		base.gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
		base.gameObject.SendMessage("DisableEngine", SendMessageOptions.DontRequireReceiver);
		damageSmoke2.SetActive(false);
		explosionEffect.SetActive(true);
		explosionEffect.GetComponentInChildren<ParticleSystem>().Play();
		body.GetComponent<Renderer>().material.SetTexture("_MainTex", sukhteCar);
		for (int i = 0; i < 4; i++)
		{
			wheel[i].GetComponent<Renderer>().material.SetTexture("_MainTex", sukhteWheels);
		}
		explosionWave.SetActive(false);
	}

	/// <summary>
	/// Waits the given number of seconds, then reports a plain game over.
	/// </summary>
	private IEnumerator GameoverDelay(float time)
	{
		yield return new WaitForSeconds(time);
		OBDAVIO_GameplayHandler.Instance.GameOver(OBDAVIO_GameplayHandler.GameOverState.GameOver);
	}

	private IEnumerator GetCoinDelay()
	{
		yield return new WaitForSeconds(0.2f);
		boost++;
	}

	/// <summary>
	/// Stops raising the record once the game is over.
	/// </summary>
	private void CalcSpeedRecord()
	{
		if (!OBDAVIO_GameplayHandler.Instance.isGameover && speed > speedRecord)
		{
			speedRecord = speed;
		}
	}
}
