// Stand-in for Unity's audio, written from the project's own calls (not Unity's source). Nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        // A one-shot neither changes clip nor isPlaying.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }
}
