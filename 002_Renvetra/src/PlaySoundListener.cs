/*
 * Turns script audio commands into AudioManager calls and decides when the script moves on. Each
 * play command stores its data in a field for its kind and starts AssetsManager.LoadSound. The
 * load callback then plays the clip and advances either at once, when playback ends, or after a
 * wait; a null clip just advances. Stop commands fade out over their Duration, and may wait for
 * the fade before advancing. SetSkipEvent hooks handlers that advance without loading or playing
 * anything.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlaySoundListener : MonoBehaviour {
	private static PlaySoundListener _instance;

	public static PlaySoundListener Instance {
		get { return _instance; }
	}

    /// <summary>
    /// Each field holds the command whose clip is loading. A newer command of the same kind
    /// overwrites it before the earlier load calls back.
    /// </summary>
    private PlayBGM _data;
    private PlaySFX _dataSfx;
    private PlayAmbience _dataAmbience;

    private void Awake() {
        if (_instance == null) {
            _instance = this;
        }
        else {
            Destroy(this);
        }
    }
    private void OnDestroy() {
        if (_instance == this) {
            _instance = null;
        }
    }

    public void SetUpDelegate() {
		VisnovController.Instance.OnPlayBGMExecuted += UpdateBGM;
		VisnovController.Instance.OnPlaySFXExecuted += UpdateSFX;
		VisnovController.Instance.OnPlayAmbience += UpdateAmbience;
		VisnovController.Instance.OnStopBGMExecuted += StopBGM;
		VisnovController.Instance.OnStopAmbience += StopAmbience;
    }

	public void UnsetDelegate() {
		VisnovController.Instance.OnPlayBGMExecuted -= UpdateBGM;
		VisnovController.Instance.OnPlaySFXExecuted -= UpdateSFX;
		VisnovController.Instance.OnPlayAmbience -= UpdateAmbience;
		VisnovController.Instance.OnStopBGMExecuted -= StopBGM;
		VisnovController.Instance.OnStopAmbience -= StopAmbience;
	}

	public void SetSkipEvent() {
		VisnovController.Instance.OnPlayBGMExecuted += SkipBGM;
		VisnovController.Instance.OnPlaySFXExecuted += SkipSFX;
		VisnovController.Instance.OnPlayAmbience += SkipAmbience;
		VisnovController.Instance.OnStopBGMExecuted += SkipStopBGM;
		VisnovController.Instance.OnStopAmbience += SkipStopAmbience;
	}

	public void UnsetSkipEvent() {
		VisnovController.Instance.OnPlayBGMExecuted -= SkipBGM;
		VisnovController.Instance.OnPlaySFXExecuted -= SkipSFX;
		VisnovController.Instance.OnPlayAmbience -= SkipAmbience;
		VisnovController.Instance.OnStopBGMExecuted -= SkipStopBGM;
		VisnovController.Instance.OnStopAmbience -= SkipStopAmbience;
	}

	// BGM
	private void UpdateBGM(PlayBGM data) {
		this._data = data;
        // The coroutine runs on this MonoBehaviour, so by Unity rules it stops if this object is
        // disabled or destroyed before the load finishes.
        StartCoroutine(AssetsManager.LoadSound(
            data.SoundId, AssetsManager.SoundType.BGM, SuccessLoadBGM
		));
	}

    private void SuccessLoadBGM(AudioClip clip) {
        PlayBGM data = _data;
        if (clip != null) {
            // When WaitUntilFinished is set, AudioManager calls FinishPlayBGM at the end of
            // playback to advance. Otherwise the script advances as soon as playback starts.
            if (_data.WaitUntilFinished) {
                AudioManager.Instance.PlayBGM(
                    clip, _data.IsLoop, _data.FadeDuration, _data.StartTime,
                    FinishPlayBGM
                );
            }
            else {
                AudioManager.Instance.PlayBGM(
                    clip, _data.IsLoop, _data.FadeDuration, _data.StartTime
                );
                VisnovController.Instance.PlayNextCommand();
            }
        }
        else {
            // A clip that failed to load is not retried; the command is simply passed over.
            VisnovController.Instance.PlayNextCommand();
        }

        // Cleared after use, unless advancing the script has already brought the next music
        // command, whose clip is still loading.
        if (_data == data) {
            _data = null;
        }
    }

    private void FinishPlayBGM() {
        VisnovController.Instance.PlayNextCommand();
    }

	private void StopBGM(StopBGM data) {
        // Without waiting, the fade runs in the background while the script continues. With
        // waiting, the callback advances after Duration.
        if (!data.WaitUntilFinished) {
            AudioManager.Instance.StopBGM(data.Duration);
            VisnovController.Instance.PlayNextCommand();
        }
        else {
            AudioManager.Instance.StopBGM(data.Duration, FinishStopBGM);
        }
	}

    private void FinishStopBGM() {
        VisnovController.Instance.PlayNextCommand();
    }

    // SFX
	private void UpdateSFX(PlaySFX data) {
		this._dataSfx = data;
        StartCoroutine(AssetsManager.LoadSound(
            data.SoundId, AssetsManager.SoundType.SFX, SuccessLoadSFX
		));
	}

    private void SuccessLoadSFX(AudioClip clip) {
        if (clip == null) {
            VisnovController.Instance.PlayNextCommand();
            return;
        }

        // SFX reads the current _dataSfx, so its volume and wait flag come from the most recent
        // SFX command.
        AudioManager.Instance.PlaySFX(clip, _dataSfx.Volume);
        if (!_dataSfx.WaitUntilFinished) {
            VisnovController.Instance.PlayNextCommand();
        }
        else {
            // Runs on CoroutinePlayer, not on this object. WaitForSeconds uses scaled time, so a
            // clip of 2.5 seconds advances the script 2.5 scaled seconds later.
            CoroutinePlayer.Instance.PlayCoroutine(WaitForSFX(clip.length));
        }
    }

    private System.Collections.IEnumerator WaitForSFX(float clipLength) {
        yield return new WaitForSeconds(clipLength);
        VisnovController.Instance.PlayNextCommand();
    }

    // AMBIENCE
	private void UpdateAmbience(PlayAmbience data) {
		this._dataAmbience = data;
		StartCoroutine(AssetsManager.LoadSound(
			data.SoundId, AssetsManager.SoundType.Ambience, SuccessLoadAmbience
		));
	}

	private void SuccessLoadAmbience(AudioClip clip) {
		// Same pattern as BGM: the local copy lets the field be cleared only if no newer ambience
		// command replaced it during the load.
		PlayAmbience data = _dataAmbience;
		if (clip != null) {
			// Waiting hands the advance to AudioManager's completion callback; otherwise the
			// script advances right after playback starts.
			if (_dataAmbience.WaitUntilFinished) {
				AudioManager.Instance.PlayAmbience(
					clip, _dataAmbience.IsLoop, _dataAmbience.FadeDuration, _dataAmbience.StartTime,
					FinishPlayAmbience
				);
			}
			else {
				AudioManager.Instance.PlayAmbience(
					clip, _dataAmbience.IsLoop, _dataAmbience.FadeDuration, _dataAmbience.StartTime
				);
				VisnovController.Instance.PlayNextCommand();
			}
		}
		else {
			VisnovController.Instance.PlayNextCommand();
		}

		if (_dataAmbience == data) {
			_dataAmbience = null;
		}
	}

	private void FinishPlayAmbience() {
		VisnovController.Instance.PlayNextCommand();
	}

	private void StopAmbience(StopAmbience data) {
		// Mirrors StopBGM, using AudioManager's ambience channel and the same Duration fade.
		if (!data.WaitUntilFinished) {
			AudioManager.Instance.StopAmbience(data.Duration);
			VisnovController.Instance.PlayNextCommand();
		}
		else {
			AudioManager.Instance.StopAmbience(data.Duration, FinishStopBGM);
		}
	}

	private void FinishStopAmbience() {
		VisnovController.Instance.PlayNextCommand();
	}

    // SKIP

	private void SkipBGM(PlayBGM data) {
		VisnovController.Instance.PlayNextCommand();
	}

	private void SkipSFX(PlaySFX data) {
		VisnovController.Instance.PlayNextCommand();
	}

	private void SkipAmbience(PlayAmbience data) {
		VisnovController.Instance.PlayNextCommand();
	}

	private void SkipStopBGM(StopBGM data) {
		VisnovController.Instance.PlayNextCommand();
	}

    private void SkipStopAmbience(StopAmbience data) {
		VisnovController.Instance.PlayNextCommand();
	}
}
