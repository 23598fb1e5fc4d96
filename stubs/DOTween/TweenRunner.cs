// Stand-in for DG.Tweening (DOTween's update loop): working replacement; a hidden object steps every tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Hidden component on a "[DOTween]" object made with the first tween (kept across scene loads).
    /// Each Update steps every live tween by Time.deltaTime; a tween whose setter or callback
    /// throws is logged and dropped.
    /// </summary>
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>Registers a new tween, making the runner if there is none (or it was destroyed).</summary>
        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                // A destroyed runner (after a host reset) leaves stale tweens behind: drop them.
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
        }

        /// <summary>Kills every live tween whose target is the given object. Returns how many.</summary>
        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed && ReferenceEquals(tween.target, target))
                {
                    tween.KillNow(complete);
                    count++;
                }
            }
            tweens.RemoveAll(t => t.killed);
            return count;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            // Callbacks may start or kill tweens, so step a copy.
            foreach (Tween tween in tweens.ToArray())
            {
                try
                {
                    tween.Step(dt);
                }
                catch (System.Exception e)
                {
                    // A failing setter or callback ends only its own tween.
                    tween.killed = true;
                    Debug.LogError("[DOTween] tween stopped by an exception: " + e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                tweens.Clear();
            }
        }
    }
}
