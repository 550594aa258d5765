// Stand-in for UnityEngine.RectTransform (Unity is not available here): the type only, for fields that
// hold one. Every GameObject here owns a plain Transform, so GetComponent<RectTransform>() finds none.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
    }
}
