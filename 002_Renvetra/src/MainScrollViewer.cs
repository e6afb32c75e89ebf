/*
 * Resets the scroll view's position one frame after Start, once the content has had a frame to lay
 * out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainScrollViewer : MonoBehaviour
{
	public UIScrollView Scroll;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(AdjustScroll());
	}

	private IEnumerator AdjustScroll()
	{
		yield return null;
		
		Scroll.ResetPosition();
	}
}
