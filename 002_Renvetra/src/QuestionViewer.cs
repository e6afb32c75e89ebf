/*
 * Builds a paged quiz from an array of questions and steps through it one page at a time.
 * SetQuestions starts a coroutine that first hides the previous run's items. It then draws one
 * pooled question item and one pooled scroll background per question and lays both out. It anchors
 * the scroll area between the first and last background and centres the first question. Clearing
 * _hasReposition then makes the next Update lay out and centre once more. GoRight moves the page
 * forward, and when the last question is already showing it raises OnAllAnswered instead.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuestionViewer : MonoBehaviour
{

    public UnityAction OnAllAnswered = delegate { };

    public GameObject Container;
    public ObjectPool QuestionPool;
    public ObjectPool ScrollBGPool;
    public UICenterOnChild CenterOnChild;
    public UITable QuestionTable;
    public UILabel Page;
    public UIPanel ContentPanel;
    public UIWidget ScrollAnchor;
    public UIGrid ScrollBGGrid;
    public UIScrollBar ScrollBar;

    private List<QuestionItem> _items;
    private List<GameObject> _scrollBGs = new List<GameObject>();
    private int _currQuestion;
    /// <summary>
    /// Starts true so that Update does nothing until SpawnQuestions has filled _items.
    /// </summary>
    private bool _hasReposition = true;

    #region Singleton Implementation

    private static QuestionViewer _instance;

    public static QuestionViewer Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance == null)
            _instance = this;
        else
            Destroy(this);
    }

    private void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    #endregion

    void Update()
    {
        if(!_hasReposition)
        {
            QuestionTable.Reposition();
            CenterOnChild.CenterOn(_items[0].gameObject.transform);
            _hasReposition = true;
        }
    }

    public void SetQuestions(Question[] questions)
    {
        StartCoroutine(SpawnQuestions(questions));
    }

    IEnumerator SpawnQuestions(Question[] questions)
    {
        Container.SetActive(true);
        // An earlier quiz's questions are hidden and its backgrounds go back to their pool.
        if (_items != null)
            _items.ForEach(item => item.gameObject.SetActive(false));
        for (int i = 0; i < _scrollBGs.Count; i++)
        {
            _scrollBGs[i].SetActive(false);
            ScrollBGPool.ReturnPooledObject();
        }
        _scrollBGs.Clear();
        _items = new List<QuestionItem>();
        _currQuestion = 0;

        for (int i = 0; i < questions.Length; i++)
        {
            // Spawn question
            GameObject questionObj = QuestionPool.GetPooledObject();
            // Each question waits 0.05 s, so ten questions take half a second before the layout
            // below runs.
            yield return new WaitForSeconds(0.05f);
            questionObj.SetActive(true);
            QuestionItem question = questionObj.GetComponent<QuestionItem>();
            if (question != null)
            {
                question.SetQuestion(questions[i].Ask, i);
                question.SetChoice(questions[i].Options.ToArray());
                // Each item is made as wide as the content panel, so it fills the page that
                // centring scrolls to.
                question.Widget.width = (int)ContentPanel.width;
                _items.Add(question);
            }

            GameObject scrollBGObj = ScrollBGPool.GetPooledObject();
            scrollBGObj.SetActive(true);
            _scrollBGs.Add(scrollBGObj);
        }

        ScrollBGGrid.Reposition();
        // At least one question is needed, because both anchors and the centring below index the
        // first background and the first item.
        ScrollAnchor.leftAnchor.Set(_scrollBGs[0].transform, 3f, 0f);
        ScrollAnchor.rightAnchor.Set(_scrollBGs[_scrollBGs.Count - 1].transform, 3f, 0f);
        ScrollBar.numberOfSteps = _scrollBGs.Count;
        
        QuestionTable.Reposition();
        CenterOnChild.CenterOn(_items[0].gameObject.transform);
        Page.text = (_currQuestion + 1) + "/" + _items.Count;
        _hasReposition = false;
    }

    /// <summary>
    /// With three questions the label goes 1/3, 2/3, 3/3. A further call at index 2 meets 2 &gt;=
    /// 2, fires OnAllAnswered and leaves the page at 3/3.
    /// </summary>
    public void GoRight()
    {
        if (_currQuestion >= _items.Count - 1)
        {
            OnAllAnswered();
            return;
        }
        _currQuestion++;
        Page.text = (_currQuestion + 1) + "/" + _items.Count;
        CenterOnChild.CenterOn(_items[_currQuestion].gameObject.transform);
    }

    public void DisableMenu()
    {
        Container.SetActive(false);
    }
}
