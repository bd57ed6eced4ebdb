// Stand-in for DOTween (DG.Tweening): the tweens that src/ starts, each moving its value from where
// it is to the end over the duration in scaled time as the host runs the frames.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tweener
    {
        internal Tweener(float duration, Action<float> apply)
        {
            float elapsed = 0;
            Engine.tweens.Add(dt =>
            {
                elapsed += dt;
                float t = duration <= 0 ? 1 : Mathf.Clamp(elapsed / duration, 0, 1);
                apply(t);
                return t >= 1;
            });
        }
    }

    public static class Tweens
    {
        public static Tweener DOColor(this Image target, Color end, float duration)
        {
            Color start = target.color;
            return new Tweener(duration, t => target.color = Color.Lerp(start, end, t));
        }

        public static Tweener DOColor(this Text target, Color end, float duration)
        {
            Color start = target.color;
            return new Tweener(duration, t => target.color = Color.Lerp(start, end, t));
        }

        public static Tweener DOScale(this Transform target, Vector3 end, float duration)
        {
            Vector3 start = target.localScale;
            return new Tweener(duration, t => target.localScale = Vector3.Lerp(start, end, t));
        }

        /// <summary>Shakes the scale by punch, vibrato times, dying away, and ends where it started.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = target.localScale;
            return new Tweener(duration, t =>
                target.localScale = start + punch * ((1 - t) * Mathf.Sin(t * vibrato * (float)Math.PI)));
        }
    }
}
