// Stand-in for DOTween Pro's DOTweenAnimation (namespace DG.Tweening; the plug-in is not available here): only
// the position shake the game restarts (the camera shake). DORestart puts the object back where the shake
// started and shakes it again: for `duration` seconds its local position is offset each frame by a random
// amount up to endValueV3 per axis, fading to nothing, then it is back at its start position.
using UnityEngine;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { ShakePosition }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.ShakePosition;
        public float duration = 0.5f;
        /// <summary>The shake strength per axis.</summary>
        public Vector3 endValueV3 = new Vector3(1f, 1f, 0f);
        Vector3 startPosition;
        float elapsed;
        bool playing;

        public void DORestart()
        {
            if (playing) transform.localPosition = startPosition;
            startPosition = transform.localPosition;
            elapsed = 0f;
            playing = true;
        }

        void Update()
        {
            if (!playing) return;
            elapsed += Time.deltaTime;
            if (elapsed >= duration)
            {
                playing = false;
                transform.localPosition = startPosition;
                return;
            }
            float fade = 1f - elapsed / duration;
            transform.localPosition = startPosition + new Vector3(
                Random.Range(-1f, 1f) * endValueV3.x, Random.Range(-1f, 1f) * endValueV3.y, Random.Range(-1f, 1f) * endValueV3.z) * fade;
        }
    }
}
