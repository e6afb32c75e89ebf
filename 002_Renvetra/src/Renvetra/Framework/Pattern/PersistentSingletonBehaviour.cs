using UnityEngine;

namespace Renvetra.Framework.Pattern
{
    /// <summary>
    /// This is persistent across the scene you should pay attention to limit the use of this class
    /// </summary>
    public class PersistentSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// This field is shared per closed generic type, so each T has its own instance.
        /// </summary>
        private static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // An instance already placed in a scene is adopted as it is and not marked
                    // DontDestroyOnLoad, so it is lost when that scene unloads.
                    T instance = FindObjectOfType<T>();

                    if (instance != null)
                    {
                        _instance = instance;
                    }
                    else
                    {
                        GameObject obj = new GameObject(typeof(T) + string.Empty);
                        _instance = obj.AddComponent<T>();

                        // Only a newly created host object is kept across scene loads.
                        DontDestroyOnLoad(obj);
                    }
                }

                return _instance;
            }
        }
    }
}
