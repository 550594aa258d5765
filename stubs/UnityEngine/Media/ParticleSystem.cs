// Stand-in for UnityEngine.ParticleSystem (Unity is not available here): no particles are simulated; the
// component holds whether it is playing. It plays on activation when playOnAwake is set (Unity's default),
// deactivation stops it, and it keeps playing until stopped (like Unity's default looping system).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool playing;

        /// <summary>Play when the object becomes active (Unity keeps it in the main module).</summary>
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                if (playing && !gameObject.activeInHierarchy) playing = false;
                return playing;
            }
        }
        public bool isStopped { get { return !isPlaying; } }

        /// <summary>Plays this system and, with withChildren, the systems below it; systems on inactive objects do not play.</summary>
        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
                if (ps.gameObject.activeInHierarchy) ps.playing = true;
        }
        public void Stop(bool withChildren = true) { foreach (var ps in Systems(withChildren)) ps.playing = false; }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        internal override void EngineEnabled(bool on) { playing = on && (playing || playOnAwake); }

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            playing = false;
        }
    }
}
