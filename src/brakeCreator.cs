/*
 * Turns off the assigned break zone whenever this component is disabled.
 */
using UnityEngine;
using System;
using DG.Tweening;
public class brakeCreator : MonoBehaviour
{
    public GameObject container;
    public GameObject breakZone;

    void OnEnable()
    {

    }

    void OnDisable()
    {

        // Swallows any exception here, so disabling continues even without a breakZone.
        try
        {
            breakZone.SetActive(false);
        }
        catch (Exception)
        {

        }
    }

    public void brake()
    {

    }
}
