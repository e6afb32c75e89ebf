/*
 * Provides one persistent instance that unloads unused assets on request. It tracks the running
 * unload, so calls made while one is in progress are ignored.
 */
using System.Collections;
using UnityEngine;

public class MemoryManager : MonoBehaviour
{
    private static MemoryManager _instance;

    private Coroutine _unload;

    public static MemoryManager Instance {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance == null) {
            _instance = this;
            DontDestroyOnLoad(this);
        } else {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (_instance == this) {
            _instance = null;
        }
    }

    public void UnloadUnusedAssets()
    {
        if (_unload == null) {
            _unload = StartCoroutine(WaitUnload());
        }
    }

    public IEnumerator WaitUnload()
    {
        var assetUnload = Resources.UnloadUnusedAssets();
        // Polls once per frame until Unity finishes, then clears _unload so the next request can
        // start a new unload.
        while (!assetUnload.isDone) {
            yield return null;
        }

        _unload = null;
    }
}
