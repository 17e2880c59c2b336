// Stand-in for Unity's UnityEngine.Microphone: the device of a machine with one microphone that hears silence.
// It names that one device, and Start hands back a blank (all-zero) clip of the asked length and rate.
namespace UnityEngine
{
    public static class Microphone
    {
        public static string[] devices => new[] { "Microphone" };

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            return AudioClip.Create(deviceName, lengthSec * frequency, 1, frequency, false);
        }

        public static void End(string deviceName) { }
    }
}
