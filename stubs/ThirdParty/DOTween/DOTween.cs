// Stand-in for DOTween (third-party Unity asset, namespace DG.Tweening): tweens that really run on the
// engine's player loop. A hidden runner object (DontDestroyOnLoad) advances every live tween by
// Time.deltaTime in its Update, applies the ease and calls OnPlay / OnComplete / OnKill.
// Written from the game's callers.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InOutQuad,
        InOutCubic,
        OutBounce,
        OutElastic
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract class Tween
    {
        internal object Target;
        internal float Duration;
        internal Ease Ease = Ease.Unset;
        internal int Loops = 1;
        internal LoopType LoopType = LoopType.Restart;
        internal TweenCallback OnCompleteAction;
        internal TweenCallback OnKillAction;
        internal TweenCallback OnPlayAction;
        // Begin reads the start values when the tween starts playing; Apply sets the value for an eased position.
        internal Action Begin;
        internal Action<float> Apply;
        internal bool Active = true;

        private bool started;
        private float elapsed;

        internal Tween()
        {
        }

        internal bool TargetDestroyed
        {
            get { return Target is UnityEngine.Object && (UnityEngine.Object)Target == null; }
        }

        internal void Step(float deltaTime)
        {
            if (!started)
            {
                StartPlaying();
                if (!Active)
                {
                    return;
                }
            }
            elapsed += deltaTime;
            if (Duration <= 0f || (Loops >= 0 && elapsed >= Duration * Math.Max(Loops, 1)))
            {
                Finish();
                return;
            }
            int loop = (int)(elapsed / Duration);
            float position = (elapsed - loop * Duration) / Duration;
            if (LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                position = 1f - position;
            }
            Goto(position);
        }

        internal void Kill(bool complete)
        {
            if (!Active)
            {
                return;
            }
            if (complete)
            {
                if (!started)
                {
                    StartPlaying();
                }
                Finish();
                return;
            }
            Active = false;
            TweenRunner.Remove(this);
            Call(OnKillAction);
        }

        internal void Deactivate()
        {
            Active = false;
            TweenRunner.Remove(this);
        }

        private void StartPlaying()
        {
            started = true;
            if (Begin != null)
            {
                Begin();
            }
            Call(OnPlayAction);
        }

        private void Finish()
        {
            // A Yoyo tween with an even number of loops ends where it started.
            float end = LoopType == LoopType.Yoyo && Loops > 0 && Loops % 2 == 0 ? 0f : 1f;
            Goto(end);
            Active = false;
            TweenRunner.Remove(this);
            Call(OnCompleteAction);
            Call(OnKillAction);
        }

        private void Goto(float position)
        {
            if (Apply != null)
            {
                Apply(Evaluate(Ease == Ease.Unset ? DOTween.defaultEaseType : Ease, position));
            }
        }

        private static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                default:
                    return t;
            }
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.Ease = ease;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null)
            {
                t.Loops = loops;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                t.Loops = loops;
                t.LoopType = loopType;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.OnCompleteAction = action;
            }
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.OnKillAction = action;
            }
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.OnPlayAction = action;
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween; with complete it first jumps to the end and calls OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.Kill(complete);
            }
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// Real DOTween starts with Ease.OutQuad as its default ease, but this stub uses InOutQuad,
        /// so a tween without SetEase follows a different curve here.
        /// </summary>
        public static Ease defaultEaseType = Ease.InOutQuad;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return Run(new Tweener(), null, duration,
                () => start = getter(),
                t => setter(start + (endValue - start) * t));
        }

        public static TweenerCore<Color, Color, ColorOptions> To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            Color start = default(Color);
            return Run(new TweenerCore<Color, Color, ColorOptions>(), null, duration,
                () => start = getter(),
                t => setter(start + (endValue - start) * t));
        }

        public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration)
        {
            float start = 0f;
            return Run(new Tweener(), null, duration,
                () => start = getter().a,
                t =>
                {
                    Color c = getter();
                    c.a = start + (endValue - start) * t;
                    setter(c);
                });
        }

        internal static T Run<T>(T tween, object target, float duration, Action begin, Action<float> apply) where T : Tween
        {
            tween.Target = target;
            tween.Duration = duration;
            tween.Begin = begin;
            tween.Apply = apply;
            TweenRunner.Add(tween);
            return tween;
        }

        internal static void KillTarget(object target, bool complete)
        {
            foreach (Tween tween in TweenRunner.Snapshot())
            {
                if (ReferenceEquals(tween.Target, target))
                {
                    tween.Kill(complete);
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore()
        {
        }
    }

    // The hidden object whose Update advances every live tween.
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private static readonly List<Tween> Tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                // First tween, or the engine was reset and the old runner destroyed: start afresh.
                Tweens.Clear();
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            Tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            Tweens.Remove(tween);
        }

        internal static Tween[] Snapshot()
        {
            return Tweens.ToArray();
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween tween in Tweens.ToArray())
            {
                if (!tween.Active)
                {
                    continue;
                }
                if (tween.TargetDestroyed)
                {
                    // The target is gone: the tween dies quietly.
                    tween.Deactivate();
                    continue;
                }
                try
                {
                    tween.Step(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.Deactivate();
                }
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct ColorOptions
    {
    }
}
