/*
 * Collects the player's answers for the current chapter's questions and hands them out as one
 * QuestionResult. When VisnovController reports a question set ready, UpdateVisual starts a fresh
 * result and passes the questions to QuestionViewer. InputAnswer then appends each answer, and
 * QuestionViewer's all-answered signal triggers AllAnswered, which publishes the result and closes
 * the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class QuestionUIListener : MonoBehaviour
{
    static QuestionUIListener _instance;
    public static QuestionUIListener Instance { get { return _instance; } }

    /// <summary>
    /// Starts as a no-op so Invoke works when nothing has subscribed.
    /// </summary>
    public UnityAction<QuestionResult> OnAllAnswered = (QuestionResult result) => { };
    QuestionResult _result;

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

    public void SetUpDelegate()
    {
        var instance = VisnovController.Instance;
        instance.OnQuestionReady += UpdateVisual;
    }

    public void UnsetDelegate()
    {
        var instance = VisnovController.Instance;
        instance.OnQuestionReady -= UpdateVisual;
    }

    void UpdateVisual()
    {
        _result = new QuestionResult();
        _result.PlayerId = StaticData.PLAYER_ID;
        _result.BookId = AssetsManager.Book.Id;
        _result.ChapterId = AssetsManager.Chapter.Id;
        _result.Answers = new List<string>();
        _result.AnswerIndex = new List<int>();

        // Subscribed once, however many question sets are shown.
        QuestionViewer.Instance.OnAllAnswered -= AllAnswered;
        QuestionViewer.Instance.OnAllAnswered += AllAnswered;

        QuestionViewer.Instance.SetQuestions(AssetsManager.Chapter.Questions.ToArray());
    }

    /// <summary>
    /// Needs UpdateVisual to have run first, since _result is null until then; answers and indices
    /// are stored in call order.
    /// </summary>
    public void InputAnswer(int questIndex, string answer, int answerIdx)
    {
        _result.Answers.Add(answer);
        _result.AnswerIndex.Add(answerIdx);
    }

    void AllAnswered()
    {
        Debug.Log(JsonUtility.ToJson(_result));
        OnAllAnswered.Invoke(_result);

        QuestionViewer.Instance.DisableMenu();
    }
}
