// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerSnapshot (Unity is not available here): mixers
// are made by the host; a snapshot's TransitionTo makes it its mixer's current snapshot.
using System;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>Makes a mixer (Unity loads them as assets).</summary>
        public AudioMixer(string name) { this.name = name; }

        /// <summary>The snapshot last transitioned to, and the time the transition was given (not Unity members).</summary>
        public AudioMixerSnapshot currentSnapshot { get; internal set; }
        public float transitionTime { get; internal set; }

        readonly System.Collections.Generic.Dictionary<string, float> parameters = new System.Collections.Generic.Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }

    public class AudioMixerSnapshot : Object
    {
        /// <summary>Makes a snapshot of the mixer (Unity loads them with the mixer asset).</summary>
        public AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer ?? throw new ArgumentNullException(nameof(mixer));
            this.name = name;
        }

        public AudioMixer audioMixer { get; private set; }

        public void TransitionTo(float timeToReach)
        {
            audioMixer.currentSnapshot = this;
            audioMixer.transitionTime = Math.Max(0f, timeToReach);
        }
    }
}
