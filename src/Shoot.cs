using UnityEngine;

public class Shoot : MonoBehaviour {

    public GameObject bulletPrefab;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // Fires once per press of right Shift. Holding the key does not repeat.
        if (Input.GetKeyDown(KeyCode.RightShift))
        {
            Shooot();
        }
	}

    public void Shooot ()
    {
        // Spawns at this object's position with no rotation.
        Instantiate(bulletPrefab, this.gameObject.transform.position, Quaternion.identity);
    }
}
