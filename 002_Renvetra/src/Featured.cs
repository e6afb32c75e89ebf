using UnityEngine;

/// <summary>
/// Class to populate featured data
/// </summary>
public class Featured
{
    /// <summary>
    /// Featured Book Id
    /// </summary>
    public string Id;

    /// <summary>
    /// Outside Link
    /// </summary>
    public string Link;

    /// <summary>
    /// Type of Featured
    /// 0 : Nothing To Do
    /// 1 : Book Viewer
    /// 2 : Website Link
    /// </summary>
    public int Type;
}
