// Stand-in for NGUI's tweens (the plug-in is not on this machine): a tween runs while enabled, advancing
// each frame, reaches its end after its duration, applies the end value and calls its finish callbacks.
using System;
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float _factor;
    private int _direction = 1;
    private bool _started;
    private float _delayLeft;

    /// <summary>One-shot listener set by UIPlayTween for this play.</summary>
    internal Action playTweenFinished;

    /// <summary>Gets or adds the tween on the object, sets it to play forward from the start, enables it.</summary>
    protected static T Begin<T>(GameObject go, float duration, float delay) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.delay = delay;
        comp._factor = 0f;
        comp._direction = 1;
        comp._started = false;
        comp.onFinished.Clear();
        comp.playTweenFinished = null;
        comp.enabled = true;
        return comp;
    }

    public void SetOnFinished(EventDelegate.Callback callback)
    {
        onFinished.Clear();
        onFinished.Add(new EventDelegate(callback));
    }

    /// <summary>Plays from where the tween stands, towards its end (forward) or its start (reverse).</summary>
    public void Play(bool forward)
    {
        _direction = forward ? 1 : -1;
        _started = false;
        enabled = true;
    }

    private void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!_started)
        {
            _started = true;
            _delayLeft = delay;
        }
        if (_delayLeft > 0f)
        {
            _delayLeft -= delta;
            return;
        }

        _factor += (duration > 0f ? delta / duration : 1f) * _direction;
        if (_direction > 0 ? _factor < 1f : _factor > 0f)
        {
            OnUpdate(_factor, false);
            return;
        }

        _factor = Mathf.Clamp01(_factor);
        OnUpdate(_factor, true);
        enabled = false;
        Action once = playTweenFinished;
        playTweenFinished = null;
        EventDelegate.Execute(onFinished);
        if (once != null) once();
    }

    /// <summary>Applies the value at this factor (0 = from, 1 = to).</summary>
    protected virtual void OnUpdate(float factor, bool isFinished) { }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.alpha : 1f;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) widget.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration, delay);
        comp.from = comp.value;
        comp.to = alpha;
        return comp;
    }
}

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.height = (int)Math.Round(from + (to - from) * factor);
    }

    public static TweenHeight Begin(UIWidget widget, float duration, int height)
    {
        TweenHeight comp = Begin<TweenHeight>(widget.gameObject, duration, 0f);
        comp.from = widget.height;
        comp.to = height;
        return comp;
    }
}

public class UIPlayTween : MonoBehaviour
{
    /// <summary>The object whose tweens play; its own object when unset. Hidden, so that the engine
    /// stand-in's scene filler leaves it unset.</summary>
    [HideInInspector] public GameObject tweenTarget;
    public bool includeChildren;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private GameObject _target;
    private bool _forward;
    private int _active;

    /// <summary>Plays the target's tweens; when all have ended (at once if there are none) it applies
    /// disableWhenFinished and calls onFinished.</summary>
    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        if (!go.activeInHierarchy)
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
            go.SetActive(true);
        }

        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        _target = go;
        _forward = forward;
        _active = tweens.Length;
        if (_active == 0)
        {
            Finish();
            return;
        }
        foreach (UITweener tween in tweens)
        {
            tween.playTweenFinished = OnTweenFinished;
            tween.Play(forward);
        }
    }

    private void OnTweenFinished()
    {
        if (--_active == 0) Finish();
    }

    private void Finish()
    {
        if ((int)disableWhenFinished == (_forward ? 1 : -1)) _target.SetActive(false);
        EventDelegate.Execute(onFinished);
    }
}
