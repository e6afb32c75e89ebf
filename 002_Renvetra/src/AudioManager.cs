/*
 * Plays, crossfades and stops background music and ambience, plays one-shot effects and mutes
 * groups through an AudioMixer, as one shared instance reached through Instance. Music and
 * ambience each use a pair of AudioSources. PlayBGM and PlayAmbience hand their pair to PlayLoop,
 * which fades a new clip in on one source while the other fades out. The stop methods fade both
 * sources of a pair to silence. Every fade is a DOTween tween on the source, and each fade-out
 * stops its source and destroys its clip in the tween's OnComplete. Start restores the saved music
 * and effects mute settings from local storage.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Holds the first AudioManager to run Awake; Instance returns it, or null before any Awake has
    /// run or after that component is destroyed.
    /// </summary>
    private static AudioManager _instance;
    public AudioMixer MasterMixer;

    public AudioSource BGMSource;
    public AudioSource BGMSource2;
    public AudioSource AmbienceSource;
    public AudioSource AmbienceSource2;
    public AudioSource SFXSource;

    public static AudioManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // Destroy(this) removes only the duplicate component, so its GameObject and any
        // AudioSources on it stay in the scene.
        if (_instance == null)
        {
            _instance = this;
        }
        else // We already have an instance that is not this one, so destroy ourselves!
            Destroy(this);
    }

    private void OnDestroy()
    {
        // We are being destroyed, and if we arent the instance, nobody is :(  So remove it!
        if (_instance == this)
            _instance = null;
    }

    void Start()
    {
        // Stored 0 means on and any other value means off. Calling the mute methods here also
        // writes the same value back and sends an analytics event on every start, not only when
        // the player changes the setting.
        if (LocalStorageRepository.GetInt(Constant.BGM_SETTING, 0) == 0)
        {
            UnmuteBGM();
        }
        else
        {
            MuteBGM();
        }

        if (LocalStorageRepository.GetInt(Constant.SFX_SETTING, 0) == 0)
        {
            UnmuteSFX();
        }
        else
        {
            MuteSFX();
        }
    }

    #region MUTE / UNMUTE
    //Mute all sounds including BGM, SFX, Ambience
    public void MuteAll()
    {
        // Mixer levels are in decibels: -80 is the mixer's floor and is heard as silence, while 0
        // leaves the group at its own level. MuteAll and UnmuteAll neither save a setting nor send
        // analytics, unlike the BGM and SFX pairs.
        MasterMixer.SetFloat("masterVol", -80f);
    }

    public void MuteBGM()
    {
        MasterMixer.SetFloat("bgmVol", -80f);
        LocalStorageRepository.SetInt(Constant.BGM_SETTING, 1);
        MyAnalytics.SendIntData("Setting", "BGMOff");
    }

    public void MuteSFX()
    {
        MasterMixer.SetFloat("sfxVol", -80f);
        LocalStorageRepository.SetInt(Constant.SFX_SETTING, 1);
        MyAnalytics.SendIntData("Setting", "SFXOff");
    }

    public void UnmuteAll()
    {
        MasterMixer.SetFloat("masterVol", 0f);
    }

    public void UnmuteBGM()
    {
        MasterMixer.SetFloat("bgmVol", 0f);
        LocalStorageRepository.SetInt(Constant.BGM_SETTING, 0);
        MyAnalytics.SendIntData("Setting", "BGMOn");
    }

    public void UnmuteSFX()
    {
        MasterMixer.SetFloat("sfxVol", 0f);
        LocalStorageRepository.SetInt(Constant.SFX_SETTING, 0);
        MyAnalytics.SendIntData("Setting", "SFXOn");
    }
    #endregion

    #region PUBLIC METHODS
    //Stop All sounds from playing
    public void StopAll()
    {
        // Only the music and ambience pairs are faded; one-shot sounds on SFXSource keep playing.
        StopBGM(0.2f);
        StopAmbience(0.2f);
    }

    //Stop playing BGM
    public void StopBGM(float duration = 0.2f, UnityAction onCompleted = null)
    {
        // DOComplete runs first so that a fade already under way jumps to its end and fires its
        // OnComplete, such as the stop-and-destroy from a crossfade. DOKill then drops the tween,
        // and only after that does the new fade-out start.
        BGMSource2.DOComplete();
        BGMSource2.DOKill();
        // Each source fades from its current volume to 0, then stops, destroys its clip and clears
        // the field, so the next PlayLoop finds the pair empty and takes its fresh-start branch.
        BGMSource2.DOFade(0, duration).OnComplete(() =>
        {
            BGMSource2.Stop();
            if (BGMSource2.clip != null)
            {
                Destroy(BGMSource2.clip);
                BGMSource2.clip = null;
            }
        });

        BGMSource.DOComplete();
        BGMSource.DOKill();
        BGMSource.DOFade(0, duration).OnComplete(() =>
        {
            BGMSource.Stop();
            if (BGMSource.clip != null)
            {
                Destroy(BGMSource.clip);
                BGMSource.clip = null;
            }
        });

        if (onCompleted != null)
        {
            // The callback runs on its own timer of the same length, not from the fades'
            // OnComplete.
            StartCoroutine(WaitStopBGM(duration, onCompleted));
        }
    }

    //Delay callback calling
    IEnumerator WaitStopBGM(float duration, UnityAction onCompleted)
    {
        // WaitForSeconds counts scaled game time, so a Time.timeScale of 0 holds the callback
        // back.
        yield return new WaitForSeconds(duration);
        onCompleted();
    }

    //Stop playing Ambience
    public void StopAmbience(float duration = 0.2f, UnityAction onCompleted = null)
    {
        // Same sequence as StopBGM on the ambience pair: pending fades finish first, then both
        // sources fade out and lose their clips.
        AmbienceSource.DOComplete();
        AmbienceSource.DOKill();
        AmbienceSource.DOFade(0, duration).OnComplete(() =>
        {
            AmbienceSource.Stop();
            if (AmbienceSource.clip != null)
            {
                Destroy(AmbienceSource.clip);
                AmbienceSource.clip = null;
            }
        });

        AmbienceSource2.DOComplete();
        AmbienceSource2.DOKill();
        AmbienceSource2.DOFade(0, duration).OnComplete(() =>
        {
            AmbienceSource2.Stop();
            if (AmbienceSource2.clip != null)
            {
                Destroy(AmbienceSource2.clip);
                AmbienceSource2.clip = null;
            }
        });

        if (onCompleted != null)
        {
            StartCoroutine(WaitStopAmbience(duration, onCompleted));
        }
    }

    //Wait for fade out animation then call callback
    IEnumerator WaitStopAmbience(float duration, UnityAction onCompleted)
    {
        yield return new WaitForSeconds(duration);
        onCompleted();
    }

    public void PlayBGM(AudioClip musicClip, bool loop, float fadeDuration, float atTime, UnityAction onComplete = null)
    {
        // Music and ambience own separate pairs, so they crossfade independently; atTime is the
        // start offset into the clip in seconds.
        PlayLoop(BGMSource, BGMSource2, musicClip, loop, fadeDuration, atTime, onComplete);
    }

    public void PlayAmbience(AudioClip musicClip, bool loop, float fadeDuration, float atTime, UnityAction onComplete = null)
    {
        PlayLoop(AmbienceSource, AmbienceSource2, musicClip, loop, fadeDuration, atTime, onComplete);
    }
    #endregion

    #region PRIVATE METHODS
    //Play audio based on given params
    public void PlayLoop(AudioSource source, AudioSource source2, AudioClip musicClip, bool loop, float fadeDuration, float atTime, UnityAction onComplete = null)
    {
        //Don't fade the audio
        if (Mathf.Approximately(fadeDuration, 0f))
        {
            // With no fade, both old clips are destroyed at once, and a fade still running on
            // source is killed so that its end cannot stop the new clip. The new clip still fades
            // in over a fixed 0.5 s, so onComplete runs after about 0.5 s.
            source.DOKill();
            if (source.clip != null)
            {
                Destroy(source.clip);
            }
            if (source2.clip != null)
            {
                Destroy(source2.clip);
            }
            source2.Stop();
            source.volume = 0f;
            source.clip = musicClip;
            source.loop = loop;
            source.time = atTime;
            source.Play();

            source.DOFade(1f, 0.5f).OnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
        else if (source.clip != null) //Going from one audio clip to another audio clip
        {
            // Crossfade branch. Trace: PlayBGM(A) with both sources empty takes the last branch
            // and puts A on source. PlayBGM(B) lands here: B plays on source2 and A fades out and
            // is destroyed, leaving source empty. PlayBGM(C) then takes the last branch again,
            // with C on source while B fades out of source2. The two sources thus swap roles on
            // each change.
            source2.DOComplete();
            source2.DOKill();
            source2.volume = 0f;
            source2.clip = musicClip;
            source2.loop = loop;
            source2.time = atTime;
            source2.Play();
            // onComplete fires when this fade-in ends after fadeDuration seconds; the old clip's
            // fade-out runs alongside it and does not hold it back.
            source2.DOFade(1f, fadeDuration).OnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });

            // If an earlier crossfade's fade-out on source has not ended, DOComplete runs its
            // stop-and-destroy now instead of letting DOKill drop it.
            source.DOComplete();
            source.DOKill();
            source.DOFade(0f, fadeDuration).OnComplete(() =>
            {
                source.Stop();
                Destroy(source.clip);
                source.clip = null;
            });
        }
        else //starting to play from the fresh. This means source2 might still have sound from last scene which we need to fade it down also
        {
            // Fresh start: the new clip rises from 0 to 1 on source, and onComplete runs at the
            // end of that rise.
            source.DOComplete();
            source.DOKill();
            source.volume = 0f;
            source.clip = musicClip;
            source.loop = loop;
            source.time = atTime;
            source.Play();
            source.DOFade(1f, fadeDuration).OnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
            // source2 is faded only if it still holds a clip, such as the one left playing by an
            // earlier crossfade.
            if (source2.clip != null)
            {
                source2.DOComplete();
                source2.DOKill();
                source2.DOFade(0f, fadeDuration).OnComplete(() =>
                {
                    source2.Stop();
                    Destroy(source2.clip);
                    source2.clip = null;

                });
            }
        }
    }

    public void PlaySFX(AudioClip clip, float volume = 1f)
    {
        // PlayOneShot lets clips overlap on the one source and leaves its clip field unchanged;
        // volume scales only this play.
        SFXSource.PlayOneShot(clip, volume);
    }
    #endregion
}
