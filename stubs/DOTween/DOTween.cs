// Stand-in for DG.Tweening.DOTween / DOVirtual (generic tweens): working replacement.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Tweens of values reached through a getter and a setter.</summary>
    public static class DOTween
    {
        /// <summary>Tweens a float from its current value (read when the tween starts) to endValue.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenFactory.Make(null, duration, () =>
            {
                float start = getter();
                return t => setter(start + (endValue - start) * t);
            });
        }

        /// <summary>Tweens only the alpha of a colour to endValue; r, g, b keep the current values.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return TweenFactory.Make(null, duration, () =>
            {
                float start = getter().a;
                return t =>
                {
                    Color c = getter();
                    c.a = start + (endValue - start) * t;
                    setter(c);
                };
            });
        }
    }

    /// <summary>Tweens that only report a value.</summary>
    public static class DOVirtual
    {
        /// <summary>Runs from "from" to "to" over duration, passing each value to onVirtualUpdate.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return TweenFactory.Make(null, duration, () => t =>
            {
                if (onVirtualUpdate != null) onVirtualUpdate(from + (to - from) * t);
            });
        }
    }

    /// <summary>Makes and registers tweens.</summary>
    internal static class TweenFactory
    {
        internal static Tweener Make(object target, float duration, System.Func<System.Action<float>> setup)
        {
            Tweener tween = new Tweener { target = target, duration = duration, setup = setup };
            TweenRunner.Add(tween);
            return tween;
        }

        internal static float Lerp(float a, float b, float t, bool snapping)
        {
            float v = a + (b - a) * t;
            return snapping ? (float)System.Math.Round(v) : v;
        }
    }
}
