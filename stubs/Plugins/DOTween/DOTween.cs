// Stand-in for DOTween (the plug-in is not on this machine): tweens run on a hidden runner object's frames
// (Time.deltaTime), move their value linearly whatever the ease, apply the end value after their duration
// and then call OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InOutCirc }

    public delegate void TweenCallback();

    public class Tweener
    {
        static readonly List<Tweener> Active = new List<Tweener>();
        static TweenRunner _runner;

        readonly Component _target;
        readonly float _duration;
        readonly Func<Action<float>> _startup;
        Action<float> _apply;
        float _elapsed;
        TweenCallback _onComplete;

        Tweener(Component target, float duration, Func<Action<float>> startup)
        {
            _target = target;
            _duration = duration;
            _startup = startup;
        }

        /// The start value is read on the tween's first step, as DOTween does; startup returns the setter for 0..1.
        internal static Tweener Start(Component target, float duration, Func<Action<float>> startup)
        {
            if (_runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<TweenRunner>();
            }
            var tween = new Tweener(target, duration, startup);
            Active.Add(tween);
            return tween;
        }

        /// The ease is not applied: values move linearly and land on the end value.
        public Tweener SetEase(Ease ease)
        {
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            _onComplete = action;
            return this;
        }

        void Apply(float t)
        {
            if (_apply == null)
            {
                _apply = _startup();
            }
            _apply(t);
        }

        void Complete()
        {
            Active.Remove(this);
            Apply(1f);
            if (_onComplete != null)
            {
                _onComplete();
            }
        }

        internal static void Step(float deltaTime)
        {
            foreach (var tween in Active.ToArray())
            {
                if (!Active.Contains(tween))
                {
                    continue;
                }
                if (tween._target == null)
                {
                    Active.Remove(tween);
                    continue;
                }
                tween._elapsed += deltaTime;
                if (tween._elapsed >= tween._duration)
                {
                    tween.Complete();
                }
                else
                {
                    tween.Apply(tween._elapsed / tween._duration);
                }
            }
        }

        internal static int ForTarget(Component target, bool complete)
        {
            var found = Active.FindAll(t => t._target == target);
            foreach (var tween in found)
            {
                if (complete)
                {
                    tween.Complete();
                }
                else
                {
                    Active.Remove(tween);
                }
            }
            return found.Count;
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            Tweener.Step(Time.deltaTime);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Tweener.Start(target, duration, () =>
            {
                float from = target.volume;
                return t => target.volume = Mathf.Lerp(from, endValue, t);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Start(target, duration, () =>
            {
                Vector3 from = target.position;
                return t => target.position = Vector3.Lerp(from, endValue, t);
            });
        }

        /// Shakes the camera's position around where it starts and puts it back there at the end.
        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            return Tweener.Start(target, duration, () =>
            {
                Vector3 from = target.transform.position;
                return t => target.transform.position = t >= 1f ? from
                    : from + strength * (Mathf.Sin(t * vibrato * 2f * Mathf.PI) * (fadeOut ? 1f - t : 1f));
            });
        }

        /// Completes the target's running tweens: end values applied, OnComplete called.
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return Tweener.ForTarget(target, true);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return Tweener.ForTarget(target, complete);
        }
    }
}
