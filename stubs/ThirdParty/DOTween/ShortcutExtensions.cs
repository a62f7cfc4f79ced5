// Stand-in for DOTween (third-party Unity asset, namespace DG.Tweening): the shortcut methods the game
// calls on engine objects; each one starts a tween that sets the object's value every frame.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Run(new Tweener(), target, duration,
                () => start = target.localPosition,
                t =>
                {
                    Vector3 value = start + (endValue - start) * t;
                    if (snapping)
                    {
                        value = new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z));
                    }
                    target.localPosition = value;
                });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Run(new Tweener(), target, duration,
                () => start = target.position,
                t =>
                {
                    Vector3 value = start + (endValue - start) * t;
                    if (snapping)
                    {
                        value = new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z));
                    }
                    target.position = value;
                });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion start = Quaternion.identity;
            Quaternion end = Quaternion.Euler(endValue);
            return DOTween.Run(new Tweener(), target, duration,
                () => start = target.localRotation,
                t => target.localRotation = Quaternion.SlerpUnclamped(start, end, t));
        }

        // Shakes the scale around its start value with `vibrato` swings that fade out, ending at the start value.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato)
        {
            Vector3 start = Vector3.one;
            Tweener tween = DOTween.Run(new Tweener(), target, duration,
                () => start = target.localScale,
                t => target.localScale = start + punch * ((float)Math.Sin(t * Math.PI * Math.Max(vibrato, 1)) * (1f - t)));
            tween.Ease = Ease.Linear;
            return tween;
        }

        // Kills every tween started on this object, without completing it.
        public static void DOKill(this Component target)
        {
            DOTween.KillTarget(target, false);
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            float start = 0f;
            return DOTween.Run(new Tweener(), target, duration,
                () => start = target.fieldOfView,
                t => target.fieldOfView = start + (endValue - start) * t);
        }

        public static Tweener DOColor(this Light target, Color endValue, float duration)
        {
            Color start = default(Color);
            return DOTween.Run(new Tweener(), target, duration,
                () => start = target.color,
                t => target.color = start + (endValue - start) * t);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            Color start = default(Color);
            return DOTween.Run(new Tweener(), target, duration,
                () => start = target.color,
                t => target.color = start + (endValue - start) * t);
        }

        // Material.color is the "_Color" property; other property names only run the timing.
        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            if (property == "_Color")
            {
                return target.DOColor(endValue, duration);
            }
            // Real DOTween tweens whatever color property is named. Here, any property other than
            // _Color keeps its value while the tween runs.
            return DOTween.Run(new Tweener(), target, duration, null, null);
        }
    }
}
