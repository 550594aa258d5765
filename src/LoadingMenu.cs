/*
 * Loading animation. Each enable starts a coroutine that shows every sprite for animationSpeed
 * seconds, then restarts itself, cycling for as long as the object stays active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingMenu : MonoBehaviour
{
    public Sprite[] sprites;
    public Image image;
    public float animationSpeed = 0.1f;

    public IEnumerator AnimateSprites()
    {
        
        for (int i = 0; i < sprites.Length; i++)
        {
            image.sprite = sprites[i];
            yield return new WaitForSeconds(animationSpeed);
        }
        StartCoroutine(AnimateSprites());
    }

    void Start()
    {
        
    }

    void OnEnable()
    {
        StartCoroutine(AnimateSprites());
    }
    void Update()
    {}
}
