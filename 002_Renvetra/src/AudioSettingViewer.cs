/*
 * Restores the saved music and sound-effect mute choices at start-up, plays the matching toggle
 * tweens the first time the settings panel is shown, and flips each mute state when its button is
 * clicked.
 */
using UnityEngine;

public class AudioSettingViewer : MonoBehaviour {
    public GameObject Container;
    public UIPlayTween BGMTween;
    public UIPlayTween SFXTween;

    private bool _hasInit = false;
    private bool _isBGMOn = true;
    private bool _isSFXOn = true;

    void Start()
    {
        // A stored value of 0, or no stored value, means on; any other number means muted.
        bool bgmOn = LocalStorageRepository.GetInt("bgm_setting", 0) == 0;
        if (!bgmOn)
        {
            _isBGMOn = bgmOn;
            AudioManager.Instance.MuteBGM();
        }
        bool sfxOn = LocalStorageRepository.GetInt("sfx_setting", 0) == 0;
        if (!sfxOn)
        {
            _isSFXOn = sfxOn;
            AudioManager.Instance.MuteSFX();
        }
    }

    void Update()
    {
        // Runs only once, on the first frame the container is active, so the toggles match a muted
        // state loaded in Start.
        if (!_hasInit && Container.activeSelf)
        {
            if (!_isBGMOn)
            {
                BGMTween.Play(true);
            }
            if (!_isSFXOn)
            {
                SFXTween.Play(true);
            }
            _hasInit = true;
        }
    }

    public void OnClickBGM()
    {
        // The flag and the audio manager are changed together, so the next click always inverts
        // the current mute state.
        _isBGMOn = !_isBGMOn;
        if (_isBGMOn)
        {
            AudioManager.Instance.UnmuteBGM();
        }
        else
        {
            AudioManager.Instance.MuteBGM();
        }

    }

    public void OnClickSFX()
    {
        _isSFXOn = !_isSFXOn;
        if (_isSFXOn)
        {
            AudioManager.Instance.UnmuteSFX();
        }
        else
        {
            AudioManager.Instance.MuteSFX();
        }

    }
}
