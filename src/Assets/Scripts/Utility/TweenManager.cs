using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Tweens of the game's moving objects, kept per target so that they can be cleared
    /// </summary>
    public static class TweenManager
    {
        private static readonly Dictionary<object, List<Tween>> _tweens = new Dictionary<object, List<Tween>>();

        /// <summary>
        /// Moves the transform to the world position in the given time and calls onComplete at the end
        /// </summary>
        public static Tween DoMove(Transform target, Vector3 position, float duration, Action onComplete = null, Ease ease = Ease.Unset)
        {
            Vector3 start = target.position;
            Tween tween = DOTween.To(() => 0f, t => target.position = Vector3.LerpUnclamped(start, position, t), 1f, duration);
            if (ease != Ease.Unset)
            {
                tween.SetEase(ease);
            }
            return Add(target, tween, onComplete);
        }

        /// <summary>
        /// Rotates the transform to the world rotation in the given time
        /// </summary>
        public static Tween DoRotate(Transform target, Quaternion rotation, float duration)
        {
            Quaternion start = target.rotation;
            Tween tween = DOTween.To(() => 0f, t => target.rotation = Quaternion.SlerpUnclamped(start, rotation, t), 1f, duration);
            return Add(target, tween, null);
        }

        /// <summary>
        /// Time left to reach the target when the whole way from start to target takes fullDuration
        /// </summary>
        public static float GetTweenDuration(float fullDuration, Vector3 startPosition, Vector3 targetPosition, Vector3 currentPosition)
        {
            float fullDistance = (targetPosition - startPosition).magnitude;
            if (fullDistance < 0.0001f)
            {
                return 0f;
            }
            float remainDistance = (targetPosition - currentPosition).magnitude;
            return fullDuration * Mathf.Clamp01(remainDistance / fullDistance);
        }

        /// <summary>
        /// Kills every tween started on the target, without completing it
        /// </summary>
        public static void ClearTweens(object target)
        {
            List<Tween> tweens;
            if (target == null || !_tweens.TryGetValue(target, out tweens))
            {
                return;
            }
            _tweens.Remove(target);
            foreach (Tween tween in tweens)
            {
                tween.Kill();
            }
        }

        private static Tween Add(object target, Tween tween, Action onComplete)
        {
            List<Tween> tweens;
            if (!_tweens.TryGetValue(target, out tweens))
            {
                tweens = new List<Tween>();
                _tweens[target] = tweens;
            }
            tweens.Add(tween);
            tween.OnComplete(() =>
            {
                tweens.Remove(tween);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
            return tween;
        }
    }
}
