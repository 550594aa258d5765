/*
 * Shows escalating smoke as a car takes hits: Health starts at 6 and each DamageCar call lowers it
 * by one.
 */
using UnityEngine;

public class Damage : MonoBehaviour {

    public GameObject damageSmoke1, damageSmoke2;

    private int Health = 6;
    private bool repairCar = false;

    public void DamageCar() {
        Health--;
        if (Health < 5) 
        {
            damageSmoke1.SetActive(true);
            damageSmoke1.GetComponentInChildren<ParticleSystem>().Play(true) ;
        }
        
        // Hit 2 (Health 4) starts light smoke, hit 4 (Health 2) swaps to heavy smoke, and hit 6
        // (Health 0) switches it off.
        if (Health < 3) 
        {
            damageSmoke1.SetActive(false);
            damageSmoke1.GetComponentInChildren<ParticleSystem>(true).Stop();
            damageSmoke2.SetActive(true);
            damageSmoke2.GetComponentInChildren<ParticleSystem>().Play(true);
        }

        if (Health < 1)
            damageSmoke2.SetActive(false);
    }

}
