/*
 * Each physics step, once the object passes x = ±7.5, stops its x and y velocity (z is kept) and
 * eases it back toward ±7.35.
 */
using UnityEngine;

public class Limit : MonoBehaviour
{
    private Rigidbody rigid;

    void Start()
    {
        rigid = GetComponent<Rigidbody>();
    }


    void FixedUpdate()
    {
        if (transform.position.x > 7.5f)
        {
            rigid.velocity = new Vector3(0f, 0f, rigid.velocity.z);
            // Lerp with 0.1 moves a tenth of the way to 7.35, so from 7.6 it reaches 7.575 and can
            // take several steps to get back inside.
            transform.position = new Vector3(Mathf.Lerp(transform.position.x, 7.35f, 0.1f), transform.position.y, transform.position.z);
        }
        else if (transform.position.x < -7.5f)
        {
            rigid.velocity = new Vector3(0f, 0f, rigid.velocity.z);
            transform.position = new Vector3(Mathf.Lerp(transform.position.x, -7.35f, 0.1f), transform.position.y, transform.position.z);
        }
    }
}
