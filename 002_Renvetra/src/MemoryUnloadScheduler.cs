/*
 * Asks MemoryManager to unload unused assets every Delay seconds, 10 by default. A Delay of zero
 * or less never triggers.
 */
using Renvetra.Util.Visnov;
using UnityEngine;

public class MemoryUnloadScheduler : MonoBehaviour
{
    public float Delay = 10f;
    private float _delay;

    private void Start()
    {
        _delay = Delay;
    }

    private void Update()
    {
        if (_delay > 0) {
            _delay -= Time.deltaTime;
            if (_delay <= 0) {
                // Skipped when no manager exists, but the countdown still restarts.
                if (MemoryManager.Instance != null) {
                    MemoryManager.Instance.UnloadUnusedAssets();
                }

                _delay = Delay;
            }
        }
    }
}
