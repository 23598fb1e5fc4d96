// Stand-in for UnityEngine.Animation, AnimationClip, AnimationState, Animator and AnimatorStateInfo (Unity engine): plain; play state and times are kept and a playing state's time advances each frame, no pose is animated.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public float length { get; set; }
    }

    public class AnimationState
    {
        internal bool playing;

        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    /// <summary>
    /// Legacy animation player. Clips come from clip/AddClip; the indexer gives a clip's state, null for a name without a clip.
    /// Play(name) plays only a name that has a clip; isPlaying then stays true until Stop, until the code
    /// disables the state, or until the clip ends (it plays once).
    /// </summary>
    public class Animation : Behaviour
    {
        // Per-component states, kept outside the fields so that a clone made by Instantiate starts fresh.
        private static readonly ConditionalWeakTable<Animation, Dictionary<string, AnimationState>> stateTable =
            new ConditionalWeakTable<Animation, Dictionary<string, AnimationState>>();

        // Replaced, never changed in place, so a clone may share it.
        private Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        private AnimationClip defaultClip;

        public bool playAutomatically = true;

        private Dictionary<string, AnimationState> States { get { return stateTable.GetValue(this, a => new Dictionary<string, AnimationState>()); } }

        public AnimationClip clip
        {
            get { return defaultClip; }
            set
            {
                defaultClip = value;
                if (value != null && !clips.ContainsKey(value.name)) AddClip(value, value.name);
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            Dictionary<string, AnimationClip> copy = new Dictionary<string, AnimationClip>(clips);
            copy[newName] = clip;
            clips = copy;
            AnimationState s;
            if (States.TryGetValue(newName, out s)) s.clip = clip;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationClip c;
            clips.TryGetValue(name, out c);
            return c;
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!States.TryGetValue(name, out s))
                {
                    AnimationClip c = GetClip(name);
                    if (c == null) return null;
                    s = new AnimationState { name = name, clip = c };
                    States[name] = s;
                }
                return s;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States.Values) if (s.playing && s.enabled) return true;
                return false;
            }
        }

        public bool Play() { return defaultClip != null && Play(defaultClip.name); }

        public bool Play(string animation)
        {
            if (GetClip(animation) == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in States.Values) { other.playing = false; other.enabled = false; }
            AnimationState s = this[animation];
            s.playing = true;
            s.enabled = true;
            s.weight = 1f;
            return true;
        }

        /// <summary>Stops every state and rewinds it.</summary>
        public void Stop()
        {
            foreach (AnimationState s in States.Values) { s.playing = false; s.enabled = false; s.time = 0f; }
        }

        /// <summary>Does nothing: no pose is applied.</summary>
        public void Sample() { }

        // The engine's animation step, once a frame after Update and coroutines: each playing state of an enabled
        // Animation on an active object advances by deltaTime * speed; at the clip's end it stops and rewinds.
        internal static void Advance(float deltaTime)
        {
            foreach (KeyValuePair<Animation, Dictionary<string, AnimationState>> pair in stateTable)
            {
                Animation a = pair.Key;
                if (a.isDestroyed || !a.enabled || a.gameObject.isTemplate || !a.gameObject.activeInHierarchy) continue;
                foreach (AnimationState s in pair.Value.Values)
                {
                    if (!s.playing || !s.enabled) continue;
                    s.time += deltaTime * s.speed;
                    if (s.time >= s.length) { s.playing = false; s.enabled = false; s.time = 0f; }
                }
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;

        public float normalizedTime { get; internal set; }

        public bool IsName(string name) { return stateName != null && stateName == name; }
    }

    /// <summary>Plain animator without a controller: triggers are remembered, no state is ever entered.</summary>
    public class Animator : Behaviour
    {
        private readonly HashSet<string> triggers = new HashSet<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public bool GetBool(string name) { return triggers.Contains(name); }
        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
    }
}
