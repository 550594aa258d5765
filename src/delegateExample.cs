/*
 * Fires one bullet per physics step while any key is held: an event chains logging, decrement and
 * UI refresh, all subscribed once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class delegateExample : MonoBehaviour
    {
        // definging the delegates
        public delegate void FireEvent();
     public event FireEvent _FireEvent;


     public Text bulletCount;
     public int bulletCounter;

    // Use this for initialization
     void Start()
     {
            // writing the function in delegate
            _FireEvent += fire;
            // Order matters: fire checks the counter before minBullet lowers it, so the last
            // bullet still logs Fire, and ShowBulletInUI then shows the new count.
            _FireEvent += minBullet;
         _FireEvent += ShowBulletInUI;
     }
     public void fire()
     {
         if(bulletCounter > 0)
         {
                Debug.Log("Fire");
         }
            
     }

     public void minBullet()
     {
         if (bulletCounter > 0)
         {
                bulletCounter--;
         }
            
     }

     public void ShowBulletInUI()
     {
         bulletCount.text = bulletCounter.ToString();
     }

     void FixedUpdate()
     {
            if (Input.anyKey && _FireEvent != null)
            {
                _FireEvent();
            }
            
     }

    }
