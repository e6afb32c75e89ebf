/*
 * Shows one quiz question and spawns its answer buttons from a pool. Each answer carries this
 * question's index and its own position, and its click is wired to QuestionUIListener.InputAnswer.
 * SetQuestion should come before SetChoice, because each choice copies _questIndex at the moment
 * it is spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestionItem : MonoBehaviour 
{
	public GameObject Container;
	public UILabel Question;
	public ObjectPool ChoicePool;
	public UIWidget Widget;
	public UITable ContainerTable;
	public UITable ChoiceTable;

	private List<QuestChoiceItem> _items;
	private int _questIndex;

	public void SetQuestion(string text, int index)
	{
		Question.text = text;
		_questIndex = index;
	}

	public void SetChoice(string[] choices)
	{
		StartCoroutine(SpawnItem(choices));
	}

	private IEnumerator SpawnItem(string[] choices)
	{
		Container.SetActive(true);
		// Each call starts a new list, dropping references to choices from an earlier call.
		_items = new List<QuestChoiceItem>();

		for (int i = 0; i < choices.Length; i++)
		{
			GameObject obj = ChoicePool.GetPooledObject();
			// Each choice is activated 0.05 s after the previous one. For example, four choices
			// take about 0.2 s to appear.
			yield return new WaitForSeconds(0.05f);
			obj.SetActive(true);

			QuestChoiceItem item = obj.GetComponent<QuestChoiceItem>();

			if (item != null)
			{
				item.SetChoice(_questIndex, choices[i], i);
				item.OnClicked += QuestionUIListener.Instance.InputAnswer;
				_items.Add(item);
			}
		}

		// The choice table is laid out first, then the outer table, after every choice has been
		// spawned.
		ChoiceTable.Reposition();
		ContainerTable.Reposition();
	}
}
