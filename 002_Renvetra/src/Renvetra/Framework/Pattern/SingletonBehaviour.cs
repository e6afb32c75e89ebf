/*
 * Scene-scoped MonoBehaviour singleton. Instance reuses the cached component, else one found in
 * the scene, else creates a GameObject named after the type and adds T. Unlike
 * PersistentSingletonBehaviour it is not marked DontDestroyOnLoad, so a created object goes away
 * on scene change and the next access finds or creates another.
 */
using UnityEngine;

namespace Renvetra.Framework.Pattern
{
    public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        public static T Instance
        {
            get 
            {
                if (_instance == null)
                {
                    T instance = FindObjectOfType<T>();

                    if (instance != null)
                    {
                        _instance = instance;
                    }
                    else
                    {
                        GameObject obj = new GameObject(typeof(T) + string.Empty);
                        _instance = obj.AddComponent<T>();
                    }
                }

                return _instance;
            }
        }
    }
}
