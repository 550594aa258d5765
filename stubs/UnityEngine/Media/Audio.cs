// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener (Unity is not available here): no
// sound is made; a source keeps its settings and a play position that the stand-in's Engine advances each
// frame in scaled time (times |pitch|), so a non-looping clip stops after its length.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        /// <summary>Length in seconds: lengthSamples / frequency.</summary>
        public float length { get; private set; }

        /// <summary>Makes a clip (the host's way to give the game clips; no sample data is kept).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
            {
                Debug.LogError("AudioClip.Create: length, channels and frequency must be larger than 0.");
                return null;
            }
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    /// <summary>
    /// Play starts the clip from 0 (with no clip it does nothing, so isPlaying stays false); a clip plays at
    /// least until the next frame, however short. Play and PlayOneShot on a disabled source or inactive
    /// object only warn, as in Unity. Disabling the source or its object stops it; enabling it again plays
    /// the clip when playOnAwake is set. While AudioListener.pause is set the position does not advance.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        float volumeRaw = 1f, position, oneShotLeft;
        bool playing;
        int startFrame = -1;

        public AudioClip clip { get; set; }
        public float volume { get { return volumeRaw; } set { volumeRaw = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>The clip last given to PlayOneShot, for the host to inspect (not a Unity member).</summary>
        public AudioClip lastOneShotClip { get; private set; }

        /// <summary>True while the clip or a one-shot is sounding.</summary>
        public bool isPlaying
        {
            get
            {
                if ((playing || oneShotLeft > 0f) && !isActiveAndEnabled) Halt();
                return playing || oneShotLeft > 0f;
            }
        }

        public void Play()
        {
            if (!Audible()) return;
            playing = clip != null;
            position = 0f;
        }
        public void Stop() { Halt(); }
        /// <summary>Plays the clip once over whatever is playing; clip and isPlaying of the main clip are unchanged.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            if (!Audible()) return;
            lastOneShotClip = clip;
            oneShotLeft = Math.Max(oneShotLeft, clip.length);
        }

        bool Audible()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return false; }
            startFrame = Time.frameCount;
            return true;
        }

        void Halt() { playing = false; position = 0f; oneShotLeft = 0f; }

        internal override void EngineEnabled(bool on)
        {
            if (!on) Halt();
            else if (playOnAwake && clip != null && !playing) Play();
        }

        internal override void EngineFrame(float deltaTime)
        {
            if (startFrame == Time.frameCount || AudioListener.pause) return;
            float step = Time.unscaledDeltaTime * Math.Abs(pitch);
            oneShotLeft = Math.Max(0f, oneShotLeft - step);
            if (!playing) return;
            if (clip == null) { playing = false; position = 0f; return; }
            position += step;
            if (position < clip.length) return;
            if (!loop) { playing = false; position = 0f; }
            else if (clip.length > 0f) position %= clip.length;
        }

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            Halt();
            startFrame = -1;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        /// <summary>Pauses all audio: sources keep their state but their play positions stop advancing.</summary>
        public static bool pause { get; set; }
    }
}
