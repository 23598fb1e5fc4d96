// Stand-in for UnityEngine.Time (Unity engine): working clock that advances by Host.DeltaTime per frame.
namespace UnityEngine
{
    public static class Time
    {
        // Kept as doubles so long runs add up exactly; both clocks advance by the same fixed step.
        internal static double timeValue;
        internal static double realtimeValue;

        public static float time { get { return (float)timeValue; } }
        public static float deltaTime { get { return Host.DeltaTime; } }
        public static float realtimeSinceStartup { get { return (float)realtimeValue; } }
    }
}
