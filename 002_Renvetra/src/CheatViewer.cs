/*
 * Hides the assigned container when the scene starts, if one is set.
 */
using UnityEngine;

public class CheatViewer : MonoBehaviour {
    public GameObject Container;

    void Start()
    {
        if(Container != null)
        {
            Container.SetActive(false);
        }
    }
}
