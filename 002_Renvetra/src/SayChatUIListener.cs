/*
 * Shows chat-style messages from SayChat commands in ChatMessageViewer and decides when the script
 * may advance. UpdateVisual picks a side, fills a ChatMessageItem and, after an optional delay,
 * activates it. WaitAnimation then waits out the box's in-animation, and ForceEnd records the chat
 * in history and calls PlayNextCommand. A screen tap, fast-forward, skip or the command's AutoNext
 * flag can trigger ForceEnd, but _isAnimating holds it off until the in-animation is over.
 * _isExecuting tells the mode toggles whether a chat is still waiting to be ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SayChatUIListener : MonoBehaviour
{
    static SayChatUIListener _instance;
    public static SayChatUIListener Instance { get { return _instance; } }

    ChatMessageItem _box;
    /// <summary>
    /// _isAnimating is true from UpdateVisual until WaitAnimation ends; _isExecuting stays true
    /// until ForceEnd accepts the end.
    /// </summary>
    bool _isAnimating = false;
    bool _isExecuting = false;
    bool _fastForward = false;
    bool _skip = false;
    bool _autoNext = false;
    SayChat _data;

    void Awake()
    {
        if(_instance == null)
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
        if(_instance == this)
        {
            _instance = null;
        }
    }

    public void SetUpDelegate()
    {
        var instance = VisnovController.Instance;
        instance.OnSayChatExecuted += UpdateVisual;
        instance.OnFastForwarded += SetFastForward;
    }

    public void UnsetDelegate()
    {
        var instance = VisnovController.Instance;
        instance.OnSayChatExecuted -= UpdateVisual;
        instance.OnFastForwarded -= SetFastForward;
    }

    public void SetSkipEvent()
    {
        var instance = VisnovController.Instance;
        instance.OnSkip += SetSkip;
        instance.OnSayChatExecuted += Skip;
    }

    public void UnsetSkipEvent()
    {
        var instance = VisnovController.Instance;
        instance.OnSkip -= SetSkip;
        instance.OnSayChatExecuted -= Skip;
    }

    void UpdateVisual(SayChat data)
    {
        if(ChatMessageViewer.Instance == null)
        {
            // skip
            VisnovController.Instance.PlayNextCommand();
            return;
        }
        if(!ChatMessageViewer.Instance.ChatPanel.activeSelf)
        {
            ChatMessageViewer.Instance.ActivatePanel();
        }

        // A chat whose Index equals the newest history entry was already shown and recorded by
        // ForceEnd, so it is passed over rather than added twice.
        if (VisnovSaveManager.StateData.Chats != null && 
            VisnovSaveManager.StateData.Chats.Count > 0 && 
            data.Index == VisnovSaveManager.StateData.Chats[VisnovSaveManager.StateData.Chats.Count - 1].Index)
        {
            VisnovController.Instance.PlayNextCommand();
            return;
        }

        _data = data;
        _isAnimating = true;
        _isExecuting = true;

        _autoNext = data.AutoNext;

        // The comparison is case-insensitive; any position other than left, including an empty
        // one, takes the right-hand box.
        if (data.Position.ToLower() == "left".ToLower())
        {
            _box = ChatMessageViewer.Instance.GetLeftChat();
        }
        else
        {
            _box = ChatMessageViewer.Instance.GetRightChat();
        }

        _box.SetChat(
            AssetsManager.CharacterList[data.CharaName].GetAvatar(),
            TextTagParser.ReplaceVariable(string.IsNullOrEmpty(data.Alias) ? data.CharaName : data.Alias),
            TextTagParser.ReplaceVariable(data.ChatText)
            );
        ChatMessageViewer.Instance.Rearrange();

        // Subscribed for every shown chat and removed only when ForceEnd goes through.
        TouchListener.Instance.OnScreenTap += ForceEnd;

        // WriteSpeed is used as a delay in seconds before the box appears; zero or less shows the
        // box at once.
        if (data.WriteSpeed <= 0)
        {
            ChatMessageViewer.Instance.ActivateChatBox(_box);
            ChatMessageViewer.Instance.ResetPositionToBottom();

            // wait until animation done
            CoroutinePlayer.Instance.PlayCoroutine(WaitAnimation());
        }
        else
        {
            // typing simulation
            StartCoroutine(WaitWriting(data.WriteSpeed));
        }
    }

    IEnumerator WaitWriting(float time)
    {
        yield return new WaitForSeconds(time);
        ChatMessageViewer.Instance.ActivateChatBox(_box);
        ChatMessageViewer.Instance.ResetPositionToBottom();

        // wait until animation done
        CoroutinePlayer.Instance.PlayCoroutine(WaitAnimation());
    }

    public void ForceEnd()
    {
        // Refused until the in-animation ends; WaitAnimation calls back here itself when
        // fast-forward, skip or auto-next is on.
        if (_isAnimating) return;

        TouchListener.Instance.OnScreenTap -= ForceEnd;

        _isExecuting = false;

        VisnovSaveManager.AddChatHistory(_data);
        VisnovController.Instance.PlayNextCommand();
    }
    IEnumerator WaitAnimation()
    {
        yield return new WaitForSeconds(_box.Animator.GetInClipLength());
        
        _isAnimating = false;
        if(_fastForward || _skip || _autoNext)
        {
            ForceEnd();
        }
    }

    void SetFastForward(bool fastForward)
    {
        _fastForward = fastForward;
        if(ChatMessageViewer.Instance != null)
        {
            ChatMessageViewer.Instance.SetFastForward(fastForward);
        }

        // If the in-animation is still running, WaitAnimation ends the chat itself once it sees
        // the flag.
        if (fastForward && _isExecuting && !_isAnimating)
        {
            ForceEnd();
        }
    }

    void SetSkip(bool isSkip)
    {
        _skip = isSkip;
        if (isSkip && _isExecuting && !_isAnimating)
        {
            ForceEnd();
        }
    }

    /// <summary>
    /// Skip-mode handler: it advances without showing the chat or adding it to history.
    /// </summary>
    void Skip(SayChat data)
    {
        VisnovController.Instance.PlayNextCommand();
    }
}
