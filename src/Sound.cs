/*
 * Inspector settings for one clip; AudioManager copies them into the AudioSource it stores in
 * Source.
 */
using System;
using UnityEngine;

[Serializable]
public class Sound {

    public string Name;

    public AudioClip Clip;

    [Range(0f,1f)]
    public float Volum;

    [Range(.1f,3f)]
    public float Pitch;

    public bool Loop;

    [HideInInspector]
    public AudioSource Source;
}
