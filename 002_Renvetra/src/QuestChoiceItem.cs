/*
 * One answer button in a quest questionnaire. It remembers its question and answer indices,
 * reports them with its text to OnClicked, and then advances QuestionViewer to the next page.
 */
using UnityEngine;

public class QuestChoiceItem : MonoBehaviour 
{
	public UILabel ChoiceText;
	
	private int _questIndex;
	private int _answerIndex;

	public UnityEngine.Events.UnityAction<int, string, int> OnClicked = (int questIndex, string desc, int answerIdx) => { };

	public void SetChoice(int questIdx, string text, int answerIdx)
	{
		_questIndex	= questIdx;
		ChoiceText.text = text;
		_answerIndex = answerIdx;
	}

	public void ChooseAnswer()
	{
		// The answer is reported before the viewer moves on.
		OnClicked(_questIndex, ChoiceText.text, _answerIndex);
		QuestionViewer.Instance.GoRight();
	}
}
