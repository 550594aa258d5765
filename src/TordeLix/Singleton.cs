using UnityEngine;

namespace TordeLix
{
    /// <summary>
    /// Base of the SDK's components. Instance is the live one: the one in the scene, or else a new
    /// one on its own GameObject that is kept across scene loads. Destroying it lets go of it.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));
                    if (instance == null)
                    {
                        var owner = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(owner);
                        instance = owner.AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        public void OnDestroy()
        {
            if ((object)instance == this)
                instance = null;
        }
    }
}
