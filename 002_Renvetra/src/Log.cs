/*
 * One dialogue log entry: the line's command Index, speaker and text.
 */
using System;

[Serializable]
public class Log
{
    public int Index;
    public string Name;
    public string Dialog;
}
