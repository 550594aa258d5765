/*
 * Turns each inspector Sound into its own AudioSource on this object at Awake, then plays or stops
 * those sources by name. PlayClip and StopClip rely on the Source field written here, so they work
 * only after Awake has run.
 */
using UnityEngine.Audio;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour {

    public Sound[] sounds;

    public static AudioManager InstanceAudio;

    void Awake() {

        foreach (Sound s in sounds) {
            s.Source = gameObject.AddComponent<AudioSource>();
            s.Source.clip = s.Clip;

            s.Source.volume = s.Volum;
            s.Source.pitch = s.Pitch;
            s.Source.loop = s.Loop;
        }

        InstanceAudio = this;
    }

    public void PlayClip(string name) {
        // Array.Find returns the first match, so with duplicate names only the first Sound is
        // played.
        Sound s = Array.Find(sounds, sound => sound.Name == name);

        if (s == null) {
            Debug.LogWarning("Null Name Sound Clip or not Found! ");
            return;
        }

        s.Source.Play();
    }
    public void StopClip(string name) {
        Sound s = Array.Find(sounds, sound => sound.Name == name);

        if (s == null) {
            Debug.LogWarning("Null Name Sound Clip or not Found! ");
            return;
        }

        s.Source.Stop();
    }
}
