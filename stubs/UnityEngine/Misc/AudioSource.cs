// Stand-in for UnityEngine.AudioSource (Unity engine): plain; nothing is heard, but playback runs on game time for the clip's length.
namespace UnityEngine
{
    /// <summary>
    /// Play/PlayDelayed with a clip make isPlaying true until Stop, or until the clip's length has passed in
    /// game time (Time.time) when not looping. Without a clip nothing plays.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool playing;
        private bool paused;
        private float startTime;
        private float pauseTime;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;

        private float Now { get { return paused ? pauseTime : Time.time; } }

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clip == null) return false;
                return loop || Now - startTime < clip.length;
            }
        }

        /// <summary>Playback position in seconds.</summary>
        public float time
        {
            get
            {
                if (!playing || clip == null || clip.length <= 0f) return 0f;
                float t = Now - startTime;
                if (t < 0f) return 0f;
                return loop ? t % clip.length : Mathf.Min(t, clip.length);
            }
            set { startTime = Now - value; }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            paused = false;
            playing = clip != null;
            startTime = Time.time + delay;
        }

        public void Stop() { playing = false; paused = false; }
    }
}
