/*
 * Shows a side particle object while a collider tagged TrafficCar is inside this object's trigger,
 * and hides it when that collider leaves.
 */
using UnityEngine;

public class CarSideParticleEffect : MonoBehaviour
{
    public GameObject sideParticle;
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("TrafficCar"))
        {
     
            sideParticle.SetActive(true);
            if (sideParticle)
            {            
                 // Passing true also plays particle systems on the object's children.
                 sideParticle.GetComponent<ParticleSystem>().Play(true);
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.CompareTag("TrafficCar"))
        {
            sideParticle.SetActive(false);
             sideParticle.GetComponent<ParticleSystem>().Play(false);
        }
    }
}
