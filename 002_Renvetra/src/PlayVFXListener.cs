/*
 * Bridges script VFX commands from VisnovController to ParticleEffectController and tells the
 * controller when to move on. SetUpDelegate subscribes normal playback, and SetSkipEvent
 * subscribes a handler that advances without showing anything. Each subscribe must be undone by
 * its Unset method, because subscribing twice would call PlayNextCommand twice per command.
 * Background effects and stops advance at once, while an event effect flagged WaitUntilFinished
 * holds the script until the particle controller reports its end.
 */
using UnityEngine;

public class PlayVFXListener : MonoBehaviour
{
    static PlayVFXListener _instance;
    public static PlayVFXListener Instance { get { return _instance; } }

    bool _isPlayingEvent = false;

    /// <summary>
    /// Keeps the first instance as the singleton; a later one destroys only this component, not its
    /// GameObject.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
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
        instance.OnPlayVFX += UpdateVFX;
        instance.OnStopVFX += StopVFX;
        instance.OnPlayEventVFX += UpdateEventVFX;
    }

    public void UnsetDelegate()
    {
        var instance = VisnovController.Instance;
        instance.OnPlayVFX -= UpdateVFX;
        instance.OnStopVFX -= StopVFX;
        instance.OnPlayEventVFX -= UpdateEventVFX;
    }

    public void SetSkipEvent()
    {
        var instance = VisnovController.Instance;
        instance.OnPlayVFX += SkipVFX;
        instance.OnStopVFX += StopVFX;
    }

    public void UnsetSkipEvent()
    {
        var instance = VisnovController.Instance;
        instance.OnPlayVFX -= SkipVFX;
        instance.OnStopVFX -= StopVFX;
    }

    void UpdateVFX(PlayVFX data)
    {
        // VFXType is cast straight to the enum, so its number must match the value of a
        // BG_PARTICLE member.
        ParticleEffectController.Instance.PlayBGParticle((ParticleEffectController.BG_PARTICLE)data.VFXType,data.IsCrossFade);
        VisnovController.Instance.PlayNextCommand();
    }

    void StopVFX(StopVFX data)
    {
        ParticleEffectController.Instance.StopBGParticle(false);
        VisnovController.Instance.PlayNextCommand();
    }

    void UpdateEventVFX(PlayEventVFX data)
    {
        ParticleEffectController.Instance.PlayEventParticle((ParticleEffectController.EVENT_PARTICLE)data.VFXType);
        if (data.WaitUntilFinished)
        {
            // Replaces any earlier finish callback; the script stays paused until FinishEvent
            // runs.
            _isPlayingEvent = true;
            ParticleEffectController.Instance.OnFinishEvent = FinishEvent;
        }
        else
        {
            VisnovController.Instance.PlayNextCommand();
        }
    }
    
    void FinishEvent()
    {
        // Reset to a no-op first so that a later finish signal cannot advance the script a second
        // time.
        ParticleEffectController.Instance.OnFinishEvent = () => { };
        VisnovController.Instance.PlayNextCommand();
        _isPlayingEvent = false;
    }

    void SkipVFX(PlayVFX data)
    {
        VisnovController.Instance.PlayNextCommand();
    }
    void SkipStopVFX(StopVFX data)
    {
        if (!_isPlayingEvent)
        {
            VisnovController.Instance.PlayNextCommand();
        }
    }
}
