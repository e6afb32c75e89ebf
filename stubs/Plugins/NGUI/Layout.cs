// Stand-in for NGUI's layout parts (the plug-in is not on this machine): panels, tables, grids and scroll
// views lay nothing out; UICenterOnChild records the centred child and reports the end of its move.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    /// <summary>The view width, taken as the screen's.</summary>
    public float width { get { return Screen.width; } }
}

public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding;
    public bool repositionNow;

    public void Reposition() { }
}

public class UIGrid : MonoBehaviour
{
    public void Reposition() { }
}

public class UIScrollView : MonoBehaviour
{
    public Action onDragStarted;

    public void ResetPosition() { }
}

public class UICenterOnChild : MonoBehaviour
{
    private GameObject _centeredObject;
    private bool _moving;

    /// <summary>Called when the move to the centred child ends (on the next frame here).</summary>
    public Action onFinished;

    public GameObject centeredObject { get { return _centeredObject; } }

    public void CenterOn(Transform target)
    {
        _centeredObject = target == null ? null : target.gameObject;
        _moving = true;
    }

    /// <summary>Centres on the first active child; nothing is laid out, so no child is nearer.</summary>
    public void Recenter()
    {
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                CenterOn(child);
                return;
            }
        }
    }

    private void Update()
    {
        if (!_moving) return;
        _moving = false;
        if (onFinished != null) onFinished();
    }
}

public static class NGUIMath
{
    /// <summary>Widgets have no laid-out extent here, so the bounds are empty.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return new Bounds(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
    }
}
