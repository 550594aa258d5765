/*
 * Places road chunks and smoke objects ahead of the car. In single player, Start schedules
 * SmokeObjectSpawner and LowLevelChunksSpawn with InvokeRepeating. The chunk path waits 10 s, then
 * reuses the chunk objects by moving and activating them at even spacing.
 * LowLevelChunksSpawnMultiplayer takes the chunk count and indices from its caller and places a
 * chunk every 2 s. Smoke objects are instantiated as new objects each time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DamagedCarSpawner : MonoBehaviour {
    public static DamagedCarSpawner instance;

    [SerializeField] private GameObject[] lowLevelChunks;

    [SerializeField] private GameObject[] smokePrefab;

	public float distanceToCar;
    public float distanceToNextChunkLow;
    public float safeDistanceToNextChank;

	[HideInInspector]
    public bool isCarSpawning, isBigObjectSpawning, isHoleObjectSpawning;

	private int buildtime;
    private float buildDistance;
    private float buildLocation;

    List<int> lowLvlChunksIds = new List<int>();

    private float distance;

	/// <summary>
	/// Keeps the first spawner as instance and destroys any later one's whole GameObject.
	/// </summary>
	void Awake() {
        if (instance != null) {
            Destroy(gameObject);
        } else {
            instance = this;
        }
    }

    /// <summary>
    /// Clears the static field so that a spawner in a later scene can register in Awake; a second
    /// spawner that destroyed itself leaves the first one registered.
    /// </summary>
    void OnDestroy() {
        if (instance == this) {
            instance = null;
        }
    }

	void Start () {
        if (!ServerHandler.instance.multiplayer) {
            if(gameObject.GetActive()) {
                // Smoke every 10 s after 1 s; chunks every 30 s after 20 s, each run adding its
                // own 10 s wait.
                InvokeRepeating("SmokeObjectSpawner", 1f, 10f);
                InvokeRepeating("LowLevelChunksSpawn", 20f, 30f);
            }
        }
    }

    public void LowLevelChunksSpawn() {
        // Chunks are skipped while big or hole objects are spawning, or at a speed of 200 or less.
        if (!isBigObjectSpawning && !isHoleObjectSpawning) {
            if (OBDAVIO_PlayerHandler.Instance.speed > 200f) {
                isCarSpawning = true;
                StartCoroutine(SpawnLowChunks(10f));
            }
        }
    }

    private IEnumerator SpawnLowChunks(float time) {
        yield return new WaitForSeconds(time);

        GameObject carObject = FindObjectOfType<OBDAVIO_PlayerHandler>().gameObject;
        System.Random rand = new System.Random();

        float distance = carObject.transform.position.z + distanceToCar;

        int spawnMode = rand.Next(0, 3);
        // A fresh index list per run lets each run use every chunk, while GetUniqueRand stops
        // repeats within the run.
        List<int> lowLvlChunksIds = new List<int>();

        for (int i = 0; i < lowLevelChunks.Length; i++) {
            lowLvlChunksIds.Add(i);
        }

        // Next's upper bound is exclusive, so this picks 2 to 7 chunks; lowLevelChunks needs at
        // least 7 entries, or GetUniqueRand indexes an empty list.
        int chunkCount = rand.Next(2, 8);
        for (int i = 0; i < chunkCount; i++) {
            int prefabIndex = GetUniqueRand(rand, lowLvlChunksIds);

            lowLevelChunks[prefabIndex].transform.position = new Vector3(0f, -0.8f, distance);
            lowLevelChunks[prefabIndex].SetActive(true);
            // With distanceToCar 300 and spacings 100 and 50, chunks land at car z plus 300, 450,
            // 600 and so on, one every 3 s.
            distance += distanceToNextChunkLow + safeDistanceToNextChank;

            yield return new WaitForSeconds(3f);
        }
    }

    public void LowLevelChunksSpawnMultiplayer(float time, int chunkCount, List<int> prefabIndex) {
        if (!ServerHandler.instance.botMode) {
			// Spawning starts distanceToCar ahead of sortedPos[0] with real players, or ahead of
			// RoadManager's first car in bot mode.
			distance = ArrangePlayers.instance.sortedPos[0] + distanceToCar;
		} else {
            distance = RoadManager.instance.getFirstCar().transform.position.z + distanceToCar;
        }

        // Placement begins at once; distance is a field here, so SpawnLowChunksMultiplayer
        // advances it as it goes.
        StartCoroutine(SpawnLowChunksMultiplayer(0f, chunkCount, prefabIndex));
	}
	
    /// <summary>
    /// Uses the same spacing as single player, but places one chunk every 2 s. prefabIndex must
    /// hold at least chunkCount entries.
    /// </summary>
    private IEnumerator SpawnLowChunksMultiplayer(float time, int chunkCount, List<int> prefabIndex) {
        yield return new WaitForSeconds(time);

        for (int i = 0; i < lowLevelChunks.Length; i++) {
            lowLvlChunksIds.Add(i);
        }

        buildLocation = buildtime * buildDistance;

        for (int i = 0; i < chunkCount; i++) {
            lowLevelChunks[prefabIndex[i]].transform.position = new Vector3(0f, -0.8f, distance);
            lowLevelChunks[prefabIndex[i]].SetActive(true);
            distance += distanceToNextChunkLow + safeDistanceToNextChank;

            yield return new WaitForSeconds(2f);
        }
    }

    private int GetUniqueRand(System.Random rnd, List<int> values) {
        // Picks a random position and removes that value: from {0,1,2,3}, position 2 returns 2 and
        // leaves {0,1,3}.
        int rand = rnd.Next(0, values.Count);
        rand = values[rand];
        values.Remove(rand);
        return rand;
    }

    private void SmokeObjectSpawner() {
        if (ServerHandler.instance.multiplayer) {
            // In multiplayer the speed check uses the handler of the local Photon player, looked
            // up in playersArray.
            if (ServerHandler.instance.playersArray[PhotonNetwork.player.ID.ToString()].GetComponent<OBDAVIO_PlayerHandler>().speed > 125f) {
                System.Random rand = new System.Random();

                GameObject carObject = FindObjectOfType<OBDAVIO_PlayerHandler>().gameObject;
                int prefabIndex = rand.Next(0, smokePrefab.Length);

                // Next's upper bound is exclusive, so z lands 400 to 499 ahead; x is one of four
                // fixed offsets chosen by spawnMode.
                float zPos = carObject.transform.position.z + rand.Next(400, 500);
                float xPos = 0f;
                int spawnMode = rand.Next(0, 4);

                switch (spawnMode) {
                    case 0:
                        xPos = -18f;
                        break;

                    case 1:
                        xPos = 19f;
                        break;

                    case 2:
                        xPos = -50f;
                        break;

                    case 3:
                        xPos = 45f;
                        break;
                }

                Instantiate(smokePrefab[prefabIndex], new Vector3(xPos, 0f, zPos), Quaternion.identity);
            }
        } else {
			if (OBDAVIO_PlayerHandler.Instance.speed > 125f) {
                System.Random rand = new System.Random();

                GameObject carObject = FindObjectOfType<OBDAVIO_PlayerHandler>().gameObject;
                int prefabIndex = rand.Next(0, smokePrefab.Length);

                // Same placement as the multiplayer branch, gated on the single-player speed
                // instead.
                float zPos = carObject.transform.position.z + rand.Next(400, 500);
                float xPos = 0f;
                int spawnMode = rand.Next(0, 4);

                switch (spawnMode) {
                    case 0:
                        xPos = -18f;
                        break;

                    case 1:
                        xPos = 19f;
                        break;

                    case 2:
                        xPos = -50f;
                        break;

                    case 3:
                        xPos = 45f;
                        break;
                }

                Instantiate(smokePrefab[prefabIndex], new Vector3(xPos, 0f, zPos), Quaternion.identity);
            }
        }
    }
}
