// Stand-in for the Unity engine's audio: UnityEngine.AudioListener and AudioClip. No sound is played; the values are kept.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioClip : Object { }
}
