/*
 * Two action nodes that play an audio clip on an AudioSource on the node's own GameObject.
 * PlayAudio loads its clip from ClipPath in Awake and starts playback 0.1 seconds after OnEnter.
 * While IsWait is set, OnRun reports RUNNING until the source stops playing. PlayAudioByEvent
 * plays the same way and also walks AudioEventList during OnRun, sending each event's message to
 * NodeManager once playback time reaches its TimePoint. OnStop on either node stops the source and
 * sets the state to COMPLETE.
 */
using UnityEngine;
namespace SELBETO.Flow
{
    [NodeClass("PlayAudio", NodeClassAttribute.NodeType.Leaf)]
    public class PlayAudio : ActionNode
    {
        /// <summary>
        /// 音源
        /// </summary>
        [NodeParameter("ClipPath")]
        public string ClipPath;
        [HideInInspector]
        public AudioClip Clip;
        /// <summary>
        /// 音频播放器
        /// </summary>
        private AudioSource AudioS;

        string mLogContent = null;

        protected override void Awake()
        {
            base.Awake();
            // Looks in AudioManager first and falls back to Resources; an empty ClipPath gives
            // null and leads only to the warning below.
            Clip = NodeUtil.GetAudioClip(ClipPath);
            if (AudioS == null)
            {
                // AudioS is private and not serialized, so it is null here and each PlayAudio adds
                // its own new AudioSource; playOnAwake is cleared so nothing sounds until OnEnter.
                AudioS = gameObject.AddComponent<AudioSource>();
                AudioS.playOnAwake = false;
            }
            if (Clip != null)
            {
                AudioS.clip = Clip;
            }
            else
            {
                Debug.LogWarning("音频剪辑为空！");
            }
        }
        public override void OnEnter()
        {
            base.OnEnter();
            if (AudioS == null)
            {
                Debug.LogError("音频源为空！");
            }
            AudioS.PlayDelayed(0.1f);
        }
        public override NodeState OnRun()
        {
            if (IsWait)
            {
                // The node stays RUNNING while the clip plays and completes on the first OnRun
                // call after it ends; with IsWait off it completes at once and the clip keeps
                // playing.
                if (AudioS.isPlaying)
                {
                    nodeState = NodeState.RUNNING;
                }
                else
                {
                    nodeState = NodeState.COMPLETE;
                }
            }
            else
            {
                nodeState = NodeState.COMPLETE;
            }
            return nodeState;
        }

        public override void OnStop()
        {
            base.OnStop();
            if (AudioS != null)
            {
                AudioS.Stop();
            }
            nodeState = NodeState.COMPLETE;

        }
    }

    /// <summary>
    /// One timed message for PlayAudioByEvent: when playback time in seconds reaches TimePoint,
    /// AreaCode, MessageCode and MessageValue are passed to NodeManager.SendMessage.
    /// </summary>
    [System.Serializable]
    public class AudioEvent
    {
        /// <summary>
        /// 播放到这个时间点去触发
        /// </summary>
        public float TimePoint;
        /// <summary>
        /// 区域码
        /// </summary>
        public int AreaCode;

        public string MessageCode;
        /// <summary>
        /// 音频数据
        /// </summary>
        public string MessageValue;

        [HideInInspector]
        public bool State;

    }


    public class PlayAudioByEvent : ActionNode
    {
        /// <summary>
        /// 音源
        /// </summary>
        [NodeParameter("ClipPath")]
        public string ClipPath;
        public AudioClip Clip;
        /// <summary>
        /// 音频播放器
        /// </summary>
        private AudioSource AudioS;


        [SerializeField]
        public AudioEvent[] AudioEventList;
        [NodeParameter("AudioEventListValue")]
        private string AudioEventListValue;

        string mLogContent = null;

        protected override void Awake()
        {
            base.Awake();
            if (AudioS == null)
            {
                // Reuses an AudioSource already on the GameObject, so several nodes on one object
                // can share a source; a new one is added only when none exists.
                AudioS = gameObject.GetComponent<AudioSource>();
            }
            if (AudioS == null)
            {
                AudioS = gameObject.AddComponent<AudioSource>();
                AudioS.playOnAwake = false;
            }
            if (Clip != null)
            {
                AudioS.clip = Clip;
            }
            else
            {
                Debug.LogWarning("音频剪辑为空！");
            }
        }
        public override void OnEnter()
        {
            base.OnEnter();
            if (AudioS == null)
            {
                Debug.LogError("音频源为空！");
            }
            // Rewinds the event cursor so every re-entry fires the event list again from its first
            // entry.
            eventNumber = 0;
            AudioS.PlayDelayed(0.1f);
        }

        int eventNumber = 0;
        public override NodeState OnRun()
        {
            // Events are checked on every OnRun call, before the state is worked out, including
            // the call on which the node completes.
            TriggerEvent();
            if (IsWait)
            {
                if (AudioS.isPlaying)
                {
                    nodeState = NodeState.RUNNING;
                }
                else
                {
                    nodeState = NodeState.COMPLETE;
                }
            }
            else
            {
                nodeState = NodeState.COMPLETE;
            }
            return nodeState;
        }

        private void TriggerEvent()
        {
            // Fires at most one event per OnRun call and only in array order, so AudioEventList
            // must be sorted by TimePoint ascending. Example: with TimePoints {2, 1}, the second
            // event cannot fire until the first has fired at time 2, and then only on the next
            // call.
            if (eventNumber < AudioEventList.Length)
            {
                var e = AudioEventList[eventNumber];
                if (AudioS.time >= e.TimePoint)
                {
                    MonoSingleton<NodeManager>.Instance.SendMessage(e.AreaCode, e.MessageCode, e.MessageValue);
                    eventNumber++;
                }
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            if (AudioS != null)
            {
                AudioS.Stop();
            }
            nodeState = NodeState.COMPLETE;

        }

    }
}
