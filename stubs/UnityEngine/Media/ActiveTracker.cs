// Stand-in helper for Unity's audio and particle components (Unity is not available here): notices when a
// component missed whole frames (its object was inactive or it was disabled), since Unity stops audio and
// particles on disable and starts them again on enable when playOnAwake is set.
namespace UnityEngine
{
    internal struct ActiveTracker
    {
        int lastFrame;

        /// <summary>True when at least one whole frame passed without the component being seen active.</summary>
        public bool Missed { get { return lastFrame < Time.frameCount - 1; } }
        public void Mark() { lastFrame = Time.frameCount; }
        /// <summary>Marks the component seen this frame; true when it is coming back after missed frames.</summary>
        public bool Returned()
        {
            bool gap = Missed;
            Mark();
            return gap;
        }
    }
}
