// Stand-in for the Unity engine: Time, Input (fed by Host), Application, Screen, Debug and the
// inspector attributes the scripts carry.
namespace UnityEngine
{
    /// <summary>One fixed frame length of real time (Host.FrameLength) per frame, scaled by timeScale.</summary>
    public static class Time
    {
        internal static double now, real; // scaled and real seconds since the play started

        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime => deltaTime; // one physics step per frame
        public static float time => (float)now;
        public static float timeScale { get; set; } = 1;

        internal static void Reset()
        {
            now = real = 0;
            timeScale = 1;
            deltaTime = Host.FrameLength;
        }
    }

    public enum KeyCode { None = 0, Escape = 27, U = 117 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 acceleration { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            axes.Clear();
            acceleration = Vector3.zero;
        }
    }

    /// <summary>Links and quitting are reported to the host; the host sets the data folder and identifier.</summary>
    public static class Application
    {
        public static string persistentDataPath { get; set; } = "";
        public static string identifier { get; set; } = "";
        public static bool runInBackground { get; set; }
        public static void OpenURL(string url) => Host.Report("OpenURL " + url);
        public static void Quit() => Host.Report("Quit");

        internal static void Reset()
        {
            persistentDataPath = identifier = "";
            runInBackground = false;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
        internal static void Reset() => sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Report(message?.ToString() ?? "Null");
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class ExecuteInEditMode : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
}
