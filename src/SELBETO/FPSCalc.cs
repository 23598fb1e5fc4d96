/*
 * Singleton that, once ShowFPS turns it on, counts frames in Update and turns them into a rate
 * every updateInterval seconds of real time. OnGUI draws that rate green above 30, yellow above 15
 * and red otherwise.
 */
using UnityEngine;

namespace SELBETO
{
    public class FPSCalc : MonoSingleton<FPSCalc>
    {

        public float updateInterval = 0.1f;

        private bool IsShowFPS = false;
        private float lastInterval;
        private int frames;
        private float fps;

        public void ShowFPS(bool visible=true)
        {
            IsShowFPS = visible;
        }


        void Start()
        {
            lastInterval = Time.realtimeSinceStartup;
            frames = 0;
        }

        void OnGUI()
        {
            if (IsShowFPS)
            {
                if (this.fps > 30)
                    GUI.color = Color.green;
                else if (this.fps > 15)
                    GUI.color = Color.yellow;
                else
                    GUI.color = Color.red;
                GUILayout.Label(fps.ToString("f1"));
            }
        }

        void Update()
        {
            if (IsShowFPS)
            {
                ++frames;

                float timeNow = Time.realtimeSinceStartup;
                if (timeNow > lastInterval + updateInterval)
                {
                    // The rate is frames over real seconds elapsed, so 7 frames across 0.12 s
                    // gives about 58.3. The first reading after ShowFPS also spans any time since
                    // the previous reading.
                    fps = frames / (timeNow - lastInterval);
                    frames = 0;
                    lastInterval = timeNow;
                }
            }
        }

    }
}
