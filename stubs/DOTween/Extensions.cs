// Stand-in for DG.Tweening shortcut and settings extensions (DOMove, DOFade, SetEase, OnComplete, Kill ...): working replacement.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Tweens on transforms, and killing by target.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>Moves the world position to endValue.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Make(target, duration, () =>
            {
                Vector3 a = target.position;
                return t => target.position = new Vector3(
                    TweenFactory.Lerp(a.x, endValue.x, t, snapping),
                    TweenFactory.Lerp(a.y, endValue.y, t, snapping),
                    TweenFactory.Lerp(a.z, endValue.z, t, snapping));
            });
        }

        /// <summary>Turns the world rotation to the Euler angles endValue along the shortest way.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return TweenFactory.Make(target, duration, () =>
            {
                Quaternion a = target.rotation;
                Quaternion b = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
                return t => target.rotation = Quaternion.Slerp(a, b, t);
            });
        }

        /// <summary>Turns the local rotation to the Euler angles endValue along the shortest way.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return TweenFactory.Make(target, duration, () =>
            {
                Quaternion a = target.localRotation;
                Quaternion b = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
                return t => target.localRotation = Quaternion.Slerp(a, b, t);
            });
        }

        /// <summary>Scales the local scale to endValue.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenFactory.Make(target, duration, () =>
            {
                Vector3 a = target.localScale;
                return t => target.localScale = new Vector3(
                    TweenFactory.Lerp(a.x, endValue.x, t, false),
                    TweenFactory.Lerp(a.y, endValue.y, t, false),
                    TweenFactory.Lerp(a.z, endValue.z, t, false));
            });
        }

        /// <summary>Scales the local scale to (endValue, endValue, endValue).</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Kills every tween started on this component; with complete they jump to their end first.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenRunner.KillTarget(target, complete);
        }
    }

    /// <summary>Tweens on UI elements.</summary>
    public static class DOTweenModuleUI
    {
        /// <summary>Moves the anchored position to endValue.</summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Make(target, duration, () =>
            {
                Vector2 a = target.anchoredPosition;
                return t => target.anchoredPosition = new Vector2(
                    TweenFactory.Lerp(a.x, endValue.x, t, snapping),
                    TweenFactory.Lerp(a.y, endValue.y, t, snapping));
            });
        }

        /// <summary>Moves only the y of the anchored position to endValue.</summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Make(target, duration, () =>
            {
                float a = target.anchoredPosition.y;
                return t =>
                {
                    Vector2 p = target.anchoredPosition;
                    p.y = TweenFactory.Lerp(a, endValue, t, snapping);
                    target.anchoredPosition = p;
                };
            });
        }

        /// <summary>Fades the group's alpha to endValue.</summary>
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenFactory.Make(target, duration, () =>
            {
                float a = target.alpha;
                return t => target.alpha = TweenFactory.Lerp(a, endValue, t, false);
            });
        }

        /// <summary>Fades the image colour's alpha to endValue.</summary>
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return TweenFactory.Make(target, duration, () =>
            {
                float a = target.color.a;
                return t =>
                {
                    Color c = target.color;
                    c.a = TweenFactory.Lerp(a, endValue, t, false);
                    target.color = c;
                };
            });
        }
    }

    /// <summary>Chained settings.</summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>Sets the ease curve.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        /// <summary>Sets the callback fired once when the tween reaches its end (not when killed without completing).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    /// <summary>Control of a single tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete it jumps to its end and fires OnComplete first.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.KillNow(complete);
        }
    }
}
