/*
 * Moves a projectile forward each frame and removes it after three seconds, or sooner when contact
 * with one of four named spawned objects ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boollet : MonoBehaviour
{
    public float speed = 10f;
    
    void Start()
    {
        StartCoroutine(DestroyBullets());
    }

    void Update()
    {
        Move();
    }

    void Move()
    {
        // Scaling by deltaTime makes speed a per-second rate independent of frame rate.
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    IEnumerator DestroyBullets()
    {
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }

    void OnCollisionExit(Collision col)
    {
        // Names must match exactly, including the "(Clone)" suffix Unity adds to instantiated
        // copies.
        if (col.gameObject.name == "Travis (Highway)(Clone)" || col.gameObject.name == "Monster (Highway)(Clone)" ||
            col.gameObject.name == "PD(Highway)(Clone)" || col.gameObject.name == "Rebel (Highway)(Clone)")
        {
            Destroy(gameObject);
        }
    }
}
