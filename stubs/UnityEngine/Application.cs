// Stand-in for the Unity engine, written from the project's own calls, not from Unity's source.
namespace UnityEngine
{
    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public static class Application
    {
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

        public static bool isPlaying
        {
            get { return true; }
        }
    }
}
