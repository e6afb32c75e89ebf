/*
 * A single MonoBehaviour that lasts across scene loads and is created on first access.
 */
using UnityEngine;

namespace Renvetra.Core.Managers
{
    /// <summary>
    /// A Mono Object that will always persistent accross scene
    /// </summary>
    public class PersistentObject : MonoBehaviour
    {
        static PersistentObject _instance;
        public static PersistentObject Instance
        {
            get
            {
                // When none exists, a new GameObject is created and kept across loads.
                // AddComponent runs Awake at once, which already puts the new component in
                // _instance.
                if (_instance == null)
                {
                    GameObject solidObject = new GameObject("Persistent Object");
                    DontDestroyOnLoad(solidObject);
                    _instance = solidObject.AddComponent<PersistentObject>();
                    DontDestroyOnLoad(_instance);
                }
                return _instance;
            }
        }

        /// <summary>
        /// A second instance removes only its own component, leaving its GameObject in place.
        /// </summary>
        private void Awake()
        {
            if (_instance == null) {
                _instance = this;
            } else {
                Destroy(this);
            }
        }
    }
}
