// Stand-in for Unity's UnityEngine.AudioListener and AudioSettings: hold the global volume and output rate.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        public static float volume { get => s_Volume; set => s_Volume = value; }
    }

    public static class AudioSettings
    {
        public static int outputSampleRate => 48000;
    }
}
