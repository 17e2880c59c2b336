// Stand-in for Unity's UnityEngine.Screen: the screen size as settable statics (1280 x 720 unless set).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
