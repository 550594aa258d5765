/*
 * Holds child objects and a Coverage percentage for random draws, and calls SetRandomObstacle each
 * time the component is enabled.
 */
using UnityEngine;

public class ChARandomGrapgicAsset : MonoBehaviour
{

    public GameObject[] childs;
    [Range(0, 100)]
    public int     Coverage = 50;

    private bool randomBool
    {
        get
        {
            // Integer Random.Range excludes 100, so draws run 0-99; Coverage 50 is true for 0-49,
            // a 50 percent chance.
            return Random.Range(0, 100) < Coverage;
        }
    }

    void OnEnable()
    {
        SetRandomObstacle();	
    }
	
    public void SetRandomObstacle()
    {
        foreach (GameObject a in childs)
        {
            int tempInt = Random.Range(0, 10);
		}
	}
}
