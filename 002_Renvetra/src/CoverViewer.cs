/*
 * Single-instance component that, in Start, copies AssetsManager.BookCover into the Cover texture
 * when one is loaded, then raises HasSetCover even when no cover existed.
 */
using UnityEngine;

public class CoverViewer : MonoBehaviour {
    private static CoverViewer _instance;
    public static CoverViewer Instance { get { return _instance; } }

    public UITexture Cover;

    private bool _hasSetCover;
    public bool HasSetCover { get { return _hasSetCover; } }

    // Use this for initialization
    void Awake () {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // Destroys only this duplicate component, leaving its GameObject and the first
            // instance in place.
            Destroy(this);
        }
	}

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    // Use this for initialization
    void Start () {
		if (AssetsManager.BookCover != null) 
		{
			Cover.mainTexture = AssetsManager.BookCover;
		}
        
        _hasSetCover = true;
	}
}
