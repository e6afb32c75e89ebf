/*
 * Plain data for one CG entry: its id, tagline and owning chapter by index and id.
 */
using UnityEngine;

public class CG
{
    public string Id;
    public string Tagline;
    public int ChapterIdx;
    public string ChapterId;
}
