/*
 * Spawns a random number of Astroids prefabs at random points above this object's scaled
 * footprint, one per interval, then destroys itself once the last has had time to spawn. Awake
 * keeps one static instance. Start computes the bounds and count, then runs the spawning
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetCubeInfoTest : MonoBehaviour
{
	public static GetCubeInfoTest instance;
	private float minX;
	private float maxX;
	private float minZ;
	private float maxZ;

	private float posX;
	private float posY;
	private float posZ;

	public GameObject centerPoint;

	public GameObject[] Astroids;

	[Space]
	[Header("Number of Astroids:")]
	public int minAstroidRange;
	public int maxAstroidRange;

	[Space]
	[Header("Random Move Direction:")]
	public float minDirectionRange;
	public float maxDirectionRange;

	[Space]
	[Header("Random Move Speed:")]
	public float minSpeedRange;
	public float maxSpeedRange;

	[Space]
	[HideInInspector]
	public float speed;

	int numberOfAstroids;

	public float timeToNextAstroid;

	[HideInInspector]
	public bool isOn = true;


	private void Awake()
	{
		// A second copy destroys itself and returns, so instance keeps pointing at the first one.
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
	}

	void Start()
	{
		GetCubeInfo();
		StartCoroutine(AstroidSpawner());
	}

	// Update is called once per frame
	void Update()
	{

	}

	void GetCubeInfo()
	{
		float x = gameObject.transform.localScale.x / 2;

		float y = gameObject.transform.localScale.y / 2;

		float z = gameObject.transform.localScale.z / 2;

		// Halving each scale axis gives the half-extents, so with scale y 4 and position y 0, the
		// spawn plane sits at y 3.
		centerPoint.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + y + 1, gameObject.transform.position.z);

		minX = centerPoint.transform.position.x - x;
		minZ = centerPoint.transform.position.z - z;


		maxX = centerPoint.transform.position.x + x;
		maxZ = centerPoint.transform.position.z + z;

		// The int overload of Random.Range excludes its maximum, so maxAstroidRange itself is
		// never chosen.
		numberOfAstroids = Random.Range(minAstroidRange, maxAstroidRange);
	}



	IEnumerator AstroidSpawner()
	{
		// This is timed to the whole schedule: 5 astroids at 2 seconds each removes the object
		// after 10 seconds.
		Destroy(gameObject, numberOfAstroids * timeToNextAstroid);

		for (int i = 0; i < numberOfAstroids; i++)
		{
			posX = Random.Range(minX, maxX);
			posY = centerPoint.transform.position.y;
			posZ = Random.Range(minZ, maxZ);

			int index = Random.Range(0, Astroids.Length);

			float direction = Random.Range(minDirectionRange, maxDirectionRange);
			speed = Random.Range(minSpeedRange, maxSpeedRange);

			Instantiate(Astroids[index], new Vector3(posX, posY, posZ), Quaternion.Euler(0, 0, direction));


			yield return new WaitForSeconds(timeToNextAstroid);

			Debug.Log(speed);

		}
	}
}
