// Stand-in for NGUI's NGUITools (the plug-in is not on this machine): AddChild instantiates a prefab under
// a parent.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = new Vector3(0f, 0f, 0f);
            t.localScale = new Vector3(1f, 1f, 1f);
        }
        return go;
    }
}
