using System;
using System.Collections.Generic;

/// <summary>
/// The player's answers to a chapter's questions, in the order given: the answer text and its
/// option index.
/// </summary>
[Serializable]
public class QuestionResult
{
    public string PlayerId;
    public string BookId;
    public string ChapterId;
    public List<string> Answers;
    public List<int> AnswerIndex;
}
