/*
 * Single-instance check that parses a size string from the asset request and reads available space
 * through SimpleDiskUtils, choosing the argument by where persistentDataPath lives. It reports
 * whether more than 5 units would remain after the download.
 */
using System;
using UnityEngine;

public class FreeSpaceChecker : MonoBehaviour 
{
    private static FreeSpaceChecker _instance;
    public static FreeSpaceChecker Instance {  get { return _instance; } }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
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

    public bool HasSpace(string size)
    {
        Debug.Log("PATH: " + Application.persistentDataPath);
        Debug.Log("NEED SPACE: " + size);
        // Strips spaces, M and B from both ends, so "250 MB" becomes "250"; if parsing then fails,
        // needSpace stays 0.
        var s = size.Trim(new Char[] {' ','M','B'});
        float needSpace;
        float.TryParse(s, out needSpace);
        int freeSpace;
        if (IsInternalFilesDir(Application.persistentDataPath))
        {
            freeSpace = SimpleDiskUtils.DiskUtils.CheckAvailableSpace(false);
            Debug.Log("FREE SPACE: " + freeSpace);
        }
        else 
        {
            freeSpace = SimpleDiskUtils.DiskUtils.CheckAvailableSpace(true);
            Debug.Log("FREE SPACE: " + freeSpace);
        }
        
        // Requires a margin strictly above 5, e.g. 105 free and 100 needed returns false.
        if (freeSpace - needSpace > 5)
        {
        	return true;
        }
        
        return false;
    }
    
    public static bool IsInternalFilesDir(string path)
    {
        string[] locationsArray = new string[] { "/storage", "/sdcard", "/storage/emulated/0", "/mnt/sdcard", "/storage/sdcard0", "/storage/sdcard1" };
        for (int i = 0; i < locationsArray.Length; i++)
        {
            // This is a substring match, so any path containing "/storage" anywhere already
            // returns true.
            if (path.Contains(locationsArray[i]))
                return true;
        }
        return false;
    }
}
