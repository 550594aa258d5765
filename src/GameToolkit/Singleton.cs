using UnityEngine;

namespace GameToolkit
{
    /// <summary>
    /// The game toolkit's name for the scene singleton: Instance is the live component of type T, as
    /// TordeLix.Singleton gives it.
    /// </summary>
    public class Singleton<T> : TordeLix.Singleton<T> where T : MonoBehaviour
    {
    }
}
