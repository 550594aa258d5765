/*
 * Globally reachable tick counter. Awake stores this object as the static instance, replacing any
 * earlier one, and starts a coroutine that adds one to now every second while the object runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class InstanceManager : MonoBehaviour
{

    static InstanceManager m_instance;
    
	[HideInInspector] public int now;

    // Events
    public Action LoginComplete;

    // Use this for initialization
    void Awake()
    {
        m_instance = this;
        StartCoroutine(Timer());
  
    }
	IEnumerator Timer()
	{
		while( true )
		{
			now++;
			yield return new WaitForSeconds( 1.0f );
		}
	}


    public static InstanceManager Instance { get { return m_instance; } }
    
}
