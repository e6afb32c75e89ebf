/*
 * One chat bubble: it fills the avatar, name and text labels, shows or hides its GameObject, and
 * speeds up its box animation for fast-forward.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChatMessageItem : MonoBehaviour
{
  public UITexture Avatar;
  public UILabel Name, ChatText;

  public bool IsLeft;

  public BoxAnimator Animator;

  public void SetChat(Texture2D avatar, string name, string text)
  {
    Avatar.mainTexture = avatar;
    Name.text = name;
    ChatText.text = text;
  }

  public void Activate()
  {
    gameObject.SetActive(true);
  }

  public void Deactivate()
  {
    gameObject.SetActive(false);
  }

  public void SetFastForward(bool fastForward)
  {
    // Fast-forward plays the bubble's animation at four times normal speed; otherwise the speed
    // goes back to 1.
    if(fastForward)
    {
      Animator.Animator.speed = 4f;
    }
    else
    {
      Animator.Animator.speed = 1f;
    }
  }
}
