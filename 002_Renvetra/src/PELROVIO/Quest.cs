using UnityEngine;
using System.Collections.Generic;

namespace PELROVIO {
public class QuestData{
    public string Id;

    /// <summary>
    /// D (Daily)
    /// E (Event)
    /// </summary>
    public string Type;

    /// <summary>
    /// LI (Log-In)
    /// RA (Read Any)
    /// </summary>
    public string Quest;

    /// <summary>
    /// Target Counter
    /// </summary>
    public int QCount;
    public QuestReward Reward;
    public QuestFilter QFilter;
    /// <summary>
    /// Progress counts toward QCount.
    /// </summary>
    public int Progress;
    public bool IsComplete;
    public bool IsClaim;

    /// <summary>
    /// Limited or Not Limited
    /// -1 for not Limited
    /// Else for seconds     
    /// </summary>
    public int Timer;
}

/// <summary>
/// By defaults to -1 when no value is set.
/// </summary>
public class QuestFilter{
    public string Obj;
    public int By = -1;
}

/// <summary>
/// Keeps daily and event quests in separate lists.
/// </summary>
public class QuestList{
    public List<QuestData> Daily;
    public List<QuestData> Event;
}

/// <summary>
/// Class to populate reward data for quest data
/// </summary>
public class QuestReward
{
    /// <summary>
    /// Type and Num describe the reward kind and its amount.
    /// </summary>
    public int Type;
    public int Num;
}

}
