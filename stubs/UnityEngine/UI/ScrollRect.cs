// Stand-in for UnityEngine.UI.ScrollRect (Unity is not available here): the scroll velocity and
// StopMovement; enabling and disabling come from Behaviour. Nothing scrolls on screen.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public Vector2 velocity { get; set; }
        public virtual void StopMovement() { velocity = Vector2.zero; }
    }
}
