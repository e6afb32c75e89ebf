/*
 * Demo component that adds the connectivity and purchasing example components to its own
 * GameObject on Start.
 */
using Renvetra.Framework.Connectivity.Example;
using Renvetra.Framework.Purchasing.Example;
using UnityEngine;

namespace Renvetra.Framework.Core.Example
{
    [AddComponentMenu("Renvetra//Core/AGTExample")]
    public class AGTExample : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            gameObject.AddComponent<ConnectivityExample>();
            gameObject.AddComponent<PurchasingExample>();
        }
    }
}
