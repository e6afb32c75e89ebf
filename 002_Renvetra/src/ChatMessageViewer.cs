/*
 * Scene singleton for the phone chat window. Bubbles come from left and right object pools and are
 * tracked in a list. When the panel closes after its out animation, each bubble goes back to its
 * matching pool. Rearranging repositions the message table, scrolls to the bottom once the frame's
 * layout is done, and repositions the choice table 0.3 seconds later. The notification and title
 * show their text after variable replacement, and a click on the notification goes to
 * OnNotifClicked.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Collections;

public class ChatMessageViewer : MonoBehaviour
{
  private static ChatMessageViewer _instance;

	public GameObject ChoiceParent, ChatPanel, NotifPanel;
	public UILabel NotifText, ChatTitle;
  public UITable MessageTable, ChoiceTable;
  public UIScrollBar ScrollBar;
  public UIWidget ChatArea;

  public ObjectPool RightBoxPool, LeftBoxPool;

  public BoxAnimator PhoneAnimator;

  private List<ChatMessageItem> _chatItems;

  public UnityEngine.Events.UnityAction OnNotifClicked = delegate {};

  private bool _fastForward;

  public static ChatMessageViewer Instance { get { return _instance; } }

  public bool IsActive { get { return ChatPanel.activeSelf; } }

	/// <summary>
	/// A second instance removes only this component, not its GameObject, and the first one stays
	/// as Instance.
	/// </summary>
	private void Awake()
	{
		if(_instance == null)
		{
			_instance = this;

      _chatItems = new List<ChatMessageItem>();

      MessageTable.repositionNow = true;
      ChoiceTable.repositionNow = true;
		}
		else
		{
			Destroy(this);
		}
	}

	private void OnDestroy()
	{
		if(_instance == this)
		{
			_instance = null;
		}
	}

  public ChatMessageItem GetLeftChat()
  {
    return GetChatBox(LeftBoxPool);
  }

  public ChatMessageItem GetRightChat()
  {
    return GetChatBox(RightBoxPool);
  }

  /// <summary>
  /// Fast-forward is applied when a bubble is fetched, so bubbles already on screen keep their
  /// speed. Only objects that have a ChatMessageItem are tracked for return.
  /// </summary>
  private ChatMessageItem GetChatBox(ObjectPool pool)
  {
    ChatMessageItem item;

    GameObject obj = pool.GetPooledObject();
    item = obj.GetComponent<ChatMessageItem>();

    if(item != null)
    {
      item.SetFastForward(_fastForward);
      _chatItems.Add(item);
    }

    return item;
  }

  public void ActivateChatBox(ChatMessageItem box)
  {
    box.Activate();
    MessageTable.Reposition();
  }

  public void ActivatePanel()
  {
    ChatPanel.SetActive(true);
  }

  public void DisablePanel()
  {
    StartCoroutine(DoDisablePanel());
  }

  IEnumerator DoDisablePanel()
  {
    PhoneAnimator.AnimateOut();
    yield return new WaitForSeconds(PhoneAnimator.GetOutClipLength());

    // Each tracked bubble is hidden and returned to the pool chosen by its IsLeft flag, which
    // empties the list.
    while(_chatItems.Count > 0)
    {
      _chatItems[0].Deactivate();
      if(_chatItems[0].IsLeft)
      {
        LeftBoxPool.ReturnPooledObject();
      }
      else
      {
        RightBoxPool.ReturnPooledObject();
      }

      _chatItems.RemoveAt(0);
    }
    ChatPanel.SetActive(false);
  }
  
  public void SetUpChat(string notif, string chatTitle)
  {
    // A null notification becomes an empty string so ReplaceVariable always gets a string;
    // NotifText may be unassigned.
    if(string.IsNullOrEmpty(notif))
    {
      notif = string.Empty;
    }

    if(NotifText != null)
    {
      NotifText.text = TextTagParser.ReplaceVariable(notif);
    }
    ChatTitle.text = TextTagParser.ReplaceVariable(chatTitle);
  }

  public void ActivateNotif()
  {
    NotifPanel.SetActive(true);
  }

  public void DisableNotif()
  {
    NotifPanel.SetActive(false);
  }

  public void ClickNotif()
  {
    OnNotifClicked();
  }

  public void Rearrange()
  {
    MessageTable.Reposition();

    ResetPositionToBottom();

    if(ChoiceTable != null)
    {
      StartCoroutine(WaitRearrange());
    }
  }

  private IEnumerator WaitRearrange()
  {
    yield return new WaitForSeconds(0.3f);
      
    ChoiceTable.Reposition();
  }

  public void SetFastForward(bool fastForward)
  {
    _fastForward = fastForward;
  }

	public void ResetPositionToBottom()
	{
		StartCoroutine(WaitForResetPosition());
	}

	IEnumerator WaitForResetPosition()
	{
		yield return new WaitForEndOfFrame();

		var tableSize = NGUIMath.CalculateRelativeWidgetBounds(MessageTable.transform);

    // Compares extents.y minus center.y of the table bounds with ChatArea.height. For example,
    // extents.y 400 and center.y -200 give 600, which is at least a 500-high area, so the bar is
    // set to 1.
    if(tableSize.extents.y - tableSize.center.y >= ChatArea.height)
    {
		  ScrollBar.value = 1f;
    }
    else
    {
		  ScrollBar.value = 0f;
    }
	}
}
