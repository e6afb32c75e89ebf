using System;
using System.Collections.Generic;

/// <summary>
/// One question asked at the end of a chapter, with the answers to choose from.
/// </summary>
[Serializable]
public class Question
{
    public string Ask;
    public List<string> Options;
}
