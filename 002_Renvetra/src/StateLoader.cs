/*
 * Rebuilds the scene from saved VisnovStateData and can resume the flowchart where it was saved.
 * LoadState applies the background, character data, chat window, video call, sounds and particles.
 * WaitLoading then waits until the chat and video parts report ready before jumping. If a chat or
 * video window is not open yet, LoadState asks the matching UI listener to load it, and a
 * coroutine polls for the viewer's Instance before filling it. Both ready flags start true and are
 * cleared only for parts present in the state.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

public class StateLoader : MonoBehaviour
{
  private static StateLoader _instance;

  private bool _isChatLoaded = true;
  private bool _isVideoLoaded = true;

  public static StateLoader Instance { get { return _instance; } }

  private void Awake()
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

  private void OnDestroy()
  {
    if(_instance == this)
    {
      _instance = null;
    }
  }

  public void LoadState(VisnovStateData data, bool jump = true)
  {
    if(!string.IsNullOrEmpty(data.BGId))
    {
      BackgroundContainer.Instance.SetBGTexture(AssetsManager.LoadBG(data.BGId, string.Empty), false, 0f);
    }

    if(!string.IsNullOrEmpty(data.BGPosition))
    {
      if(data.BGPosition.ToLower() == "left")
      {
        BackgroundPosition.Instance.MoveToLeft();
      }
      else if(data.BGPosition.ToLower() == "right")
      {
        BackgroundPosition.Instance.MoveToRight();
      }
    }

    if(data.CharaData != null)
    {
      // Only ids already in CharacterList receive saved data; unknown ids are skipped.
      foreach(var id in data.CharaData.Keys)
      {
        if(AssetsManager.CharacterList.ContainsKey(id))
        {
          AssetsManager.CharacterList[id].Data = data.CharaData[id];
        }
      }
    }

    if(data.IsChat)
    {
      _isChatLoaded = false;
      if(ChatMessageViewer.Instance == null)
      {
        ChatUIListener.Instance.LoadChatWindow();
        CoroutinePlayer.Instance.PlayCoroutine(WaitLoad(data.ChatData, data.Chats));
      }
      else
      {
        SetChat(data.ChatData, data.Chats);
      }
    }

    if(data.IsVideo)
    {
      _isVideoLoaded = false;
      // Both branches pass "default" when no caller expression was saved.
      if(VideoCallViewer.Instance == null)
      {
        VideoUIListener.Instance.LoadVideoWindow();
        CoroutinePlayer.Instance.PlayCoroutine(WaitLoad(data.CallerId, data.PhoneBG, data.IsCallerShown, string.IsNullOrEmpty(data.CallerExpression) ? "default" : data.CallerExpression));
      }
      else
      {
        SetupCaller(data.CallerId, data.PhoneBG, data.IsCallerShown, string.IsNullOrEmpty(data.CallerExpression) ? "default" : data.CallerExpression);
      }
    }

    if(data.BGM != null && !string.IsNullOrEmpty(data.BGM.SoundId))
    {
      StartCoroutine(AssetsManager.LoadSound(data.BGM.SoundId, AssetsManager.SoundType.BGM, SuccessLoadBGM));
    }

    if(data.Ambience != null && !string.IsNullOrEmpty(data.Ambience.SoundId))
    {
      StartCoroutine(AssetsManager.LoadSound(data.Ambience.SoundId, AssetsManager.SoundType.SFX, SuccessLoadAmbience));
    }

    // A VFXType of -1 plays no background particle; any other value is cast to BG_PARTICLE.
    if(data.VFXType != -1)
    {
      ParticleEffectController.Instance.PlayBGParticle((ParticleEffectController.BG_PARTICLE) data.VFXType, false);
    }

    // With jump false, only the scene is restored and the flowchart is not resumed.
    if(jump)
    {
      StartCoroutine(WaitLoading(data));
    }
  }

  /// <summary>
  /// Loop, fade and start time come from VisnovSaveManager.StateData, not from the data passed to
  /// LoadState; a null clip plays nothing.
  /// </summary>
  private void SuccessLoadBGM(AudioClip clip)
  {
    if(clip != null)
    {
      AudioManager.Instance.PlayBGM(clip, VisnovSaveManager.StateData.BGM.IsLoop, VisnovSaveManager.StateData.BGM.FadeDuration, VisnovSaveManager.StateData.BGM.StartTime, null);
    }
  }

  private void SuccessLoadAmbience(AudioClip clip)
  {
    if(clip != null)
    {
      AudioManager.Instance.PlayAmbience(clip, VisnovSaveManager.StateData.Ambience.IsLoop, VisnovSaveManager.StateData.Ambience.FadeDuration, VisnovSaveManager.StateData.Ambience.StartTime, null);
    }
  }

  private IEnumerator WaitLoading(VisnovStateData data)
  {
    yield return new WaitUntil(() => _isChatLoaded && _isVideoLoaded);

    // Every fallback path replaces the bookmark with its temp copy and plays from the start. This
    // happens when there is no block name, when the block is unknown, or when a SetVariable is the
    // last command.
    if(string.IsNullOrEmpty(data.BlockName))
    {
      VisnovSaveManager.BookmarkData.ReplaceTemp();
      VisnovController.Instance.PlayStart();
      yield break;
    }

    Block block = VisnovController.Instance.Flowchart.GetBlock(data.BlockName);
    if(block == null)
    {
      VisnovSaveManager.BookmarkData.ReplaceTemp();
      VisnovController.Instance.PlayStart();
      yield break;
    }

    Command current = new Command();
    int i = -1;
    // Finds the command whose Index matches the saved one. If none matches, i ends at the last
    // position, so the jump goes to the block's final command.
    for(int j = 0; j < block.CommandList.Count; j++)
    {
      i = j;

      if(block.CommandList[j].Index == data.CommandIndex)
      {
        current = block.CommandList[j];
        break;
      }
    }

    // A saved SetVariable is skipped and play resumes at the next command. For example, a match at
    // position 3 jumps to 4, or falls back to the start when 3 was the last position.
    if(current.GetType() == typeof(SetVariable))
    {
      i++;
      if(block.CommandList.Count > i)
      {
        current = block.CommandList[i];
      }
      else
      {
        VisnovSaveManager.BookmarkData.ReplaceTemp();
        VisnovController.Instance.PlayStart();
        yield break;
      }
    }

    // i stays -1 only for an empty command list, which falls back to PlayStart.
    if(i >= 0 && i < block.CommandList.Count)
    {
      VisnovController.Instance.JumpTo(block, i);
    }
    else
    {
      VisnovSaveManager.BookmarkData.ReplaceTemp();
      VisnovController.Instance.PlayStart();
    }
  }

  private IEnumerator WaitLoad(StartChat data, List<SayChat> chats)
  {
    yield return new WaitUntil(() => ChatMessageViewer.Instance != null);

    SetChat(data, chats);
  }

  private void SetChat(StartChat data, List<SayChat> chats)
  {
    CameraMover.Instance.MoveCenter();

    // Missing chat data becomes a default StartChat, so the title and notification are still set.
    if(data == null)
    {
      data = new StartChat();
    }

    ChatMessageViewer.Instance.SetUpChat(data.PopUpText, data.ChatTitle);
    // With no saved messages, the panel stays closed and chat counts as loaded at once; otherwise
    // it is ready only after DoWaitOpenChat finishes.
    if(chats != null && chats.Count > 0)
    {
      ChatMessageViewer.Instance.ActivatePanel();

      CoroutinePlayer.Instance.PlayCoroutine(DoWaitOpenChat(chats));
    }
    else
    {
      _isChatLoaded = true;
    }
  }

  IEnumerator DoWaitOpenChat(List<SayChat> chats)
  {
    // Waits out the phone's in animation before adding bubbles.
    yield return new WaitForSeconds(ChatMessageViewer.Instance.PhoneAnimator.GetInClipLength());

    if(chats != null)
    {
      ChatMessageItem chat;
      for(int i = 0; i < chats.Count; i++)
      {
        // A Position of "left" in any letter case uses a left bubble and any other value uses a
        // right one. The alias, when set, replaces the character name.
        if(chats[i].Position.ToLower() == "left")
        {
          chat = ChatMessageViewer.Instance.GetLeftChat();
        }
        else
        {
          chat = ChatMessageViewer.Instance.GetRightChat();
        }

        chat.SetChat(AssetsManager.CharacterList[chats[i].CharaName].GetAvatar(),
          TextTagParser.ReplaceVariable(string.IsNullOrEmpty(chats[i].Alias) ? chats[i].CharaName : chats[i].Alias),
          TextTagParser.ReplaceVariable(chats[i].ChatText));
        ChatMessageViewer.Instance.ActivateChatBox(chat);
      }
    }

    _isChatLoaded = true;
  }

  private IEnumerator WaitLoad(string callerId, string phoneBg, bool isCallerShown, string expression = "default")
  {
    yield return new WaitUntil(() => VideoCallViewer.Instance != null);

    // A freshly loaded video window is put into the in-call state: phone shown, front call hidden,
    // video call active.
    FrontCallViewer.Instance.ActivatePhone();
    FrontCallViewer.Instance.DisableFrontCall();
    VideoCallViewer.Instance.ActivateVideoCall();

    SetupCaller(callerId, phoneBg, isCallerShown, expression);
  }

  private void SetupCaller(string callerId, string phoneBg, bool isCallerShown, string expression = "default")
  {
    if(!string.IsNullOrEmpty(phoneBg))
    {
      VideoCallViewer.Instance.SetBG(AssetsManager.LoadBG(phoneBg, string.Empty));
    }

    // Builds the caller's look from its call visual plus eye and mouth textures, using the body,
    // eyes and mouth ids from the character's saved data.
    Character caller = AssetsManager.CharacterList[callerId];
    CharaVisual callVisual = caller.GetCallVisual();

    Texture2D eyesCall = caller.GetEyesCall();

    Texture2D mouthCall = caller.GetMouthCall();

    VideoCallViewer.Instance.CallerSayBox.SetBodySprite(callVisual.Body, caller.Data.BodyId);
    VideoCallViewer.Instance.CallerSayBox.SetUpAtlas(eyesCall, mouthCall, callVisual.EyesPosition, callVisual.MouthPosition, caller.Data.EyesId, caller.Data.MouthId);
    VideoCallViewer.Instance.CallerSayBox.SetUpExpression(expression);

    if(isCallerShown)
    {
      VideoCallViewer.Instance.ShowCaller();
    }
    else
    {
      VideoCallViewer.Instance.HideCaller();
    }

    // Marking video as ready lets WaitLoading continue.
    _isVideoLoaded = true;
  }
}
