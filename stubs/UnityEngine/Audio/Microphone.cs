// Stand-in for Unity's UnityEngine.Microphone: this machine has no microphone (no devices, Start gives null).
namespace UnityEngine
{
    public static class Microphone
    {
        public static string[] devices => new string[0];

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            Debug.LogWarning("Microphone.Start: no microphone on this machine");
            return null;
        }

        public static void End(string deviceName) { }
    }
}
