// Stand-in for the Unity engine, written from the project's own calls, not from Unity's source.
namespace UnityEngine
{
    public enum ThreadPriority
    {
        High = 4
    }

    public static class Application
    {
        public static ThreadPriority backgroundLoadingPriority;

        public static bool isPlaying
        {
            get { return true; }
        }
    }
}
