/*
 * On Awake, each object's starting pose is copied into its matching transform, which needs at
 * least as many positions as objects. On every enable, all objects are hidden, moved back to those
 * saved poses, then shown again one by one.
 */
using System.Collections;
using UnityEngine;
public class DamagedCarPrefabHandler : MonoBehaviour
{
    public GameObject[] objects;
    public Transform[] positions;
    private void Awake()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            positions[i].transform.position = objects[i].transform.position;
            positions[i].transform.rotation = objects[i].transform.rotation;
        }
    }
    private void OnEnable()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(false);
        }
        
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].transform.position = positions[i].transform.position;
            objects[i].transform.rotation = positions[i].transform.rotation;
        }
        StartCoroutine(SpawnDelay());
    }

    IEnumerator SpawnDelay()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            // The delay comes before each activation, so with three objects they appear at 0.3,
            // 0.6 and 0.9 seconds.
            yield return new WaitForSeconds(0.3f);
            objects[i].SetActive(true);
        }
    }
}
