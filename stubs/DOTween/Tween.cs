// Stand-in for DG.Tweening (DOTween tween engine): working replacement; tweens, callbacks and the ease enum.
using System;

namespace DG.Tweening
{
    /// <summary>Called when a tween ends.</summary>
    public delegate void TweenCallback();

    /// <summary>Called with a value (DOVirtual.Float passes the tweened value).</summary>
    public delegate void TweenCallback<in T>(T value);

    /// <summary>Reads the current value for DOTween.To.</summary>
    public delegate T DOGetter<out T>();

    /// <summary>Writes a new value for DOTween.To.</summary>
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Ease curves (the standard Penner set). Unset uses the default OutQuad.</summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    /// <summary>How DORotate reaches the end angles. Fast takes the shortest way.</summary>
    public enum RotateMode
    {
        Fast
    }

    /// <summary>
    /// One running tween. It starts on the first frame after it was made (the start value is read
    /// then), advances by Time.deltaTime each frame, writes the eased value and fires OnComplete
    /// once at the end. A tween whose target object is destroyed is dropped silently.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.Unset;
        internal TweenCallback onComplete;
        internal bool killed;
        // Built on the first step: reads the start value and returns the writer for a 0..1 position.
        internal Func<Action<float>> setup;
        private Action<float> apply;

        internal Tween() { }

        /// <summary>Advances by dt seconds. Returns false once the tween is over.</summary>
        internal bool Step(float dt)
        {
            if (killed) return false;
            if (TargetDestroyed())
            {
                killed = true;
                return false;
            }
            if (apply == null)
                apply = setup();
            elapsed += dt;
            float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
            apply(EaseMath.Evaluate(ease, t));
            if (t >= 1f)
            {
                Finish();
                return false;
            }
            return true;
        }

        /// <summary>Stops the tween; with complete it first jumps to the end and fires OnComplete.</summary>
        internal void KillNow(bool complete)
        {
            if (killed) return;
            if (complete && !TargetDestroyed())
            {
                if (apply == null) apply = setup();
                apply(EaseMath.Evaluate(ease, 1f));
                Finish();
            }
            killed = true;
        }

        private void Finish()
        {
            killed = true;
            TweenCallback callback = onComplete;
            onComplete = null;
            if (callback != null) callback();
        }

        private bool TargetDestroyed()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            return target != null && unityTarget == null;
        }
    }

    /// <summary>A tween of one value (the only kind used here).</summary>
    public class Tweener : Tween
    {
        internal Tweener() { }
    }
}
