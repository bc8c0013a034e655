// Stand-in for Unity's Application, Screen, Resolution, Time and Debug. Time is the Runtime's virtual
// clock; persistentDataPath comes from GAME_DATA_PATH (default ~/.local/share/space-strategy).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "space-strategy");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Unity closes the player; this stub only sets Runtime.quitRequested.
        /// </summary>
        public static void Quit()
        {
            Runtime.quitRequested = true;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;

        internal Resolution(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public override string ToString() { return width + " x " + height; }
    }

    public static class Screen
    {
        private static readonly Resolution[] all = { new Resolution(1280, 720), new Resolution(1600, 900), new Resolution(1920, 1080) };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static Resolution[] resolutions { get { return (Resolution[])all.Clone(); } }

        public static Resolution currentResolution { get { return new Resolution(width, height); } }

        /// <summary>
        /// Unity applies a new resolution at the end of the frame; this stub changes width and
        /// height at once.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(1920, 1080, true);
        }
    }

    public static class Time
    {
        public const float Step = 1f / 30f;

        public static float time { get; internal set; }

        /// <summary>
        /// This stub always returns the fixed Step of 1/30 second, where Unity returns the last
        /// frame's measured time.
        /// </summary>
        public static float deltaTime { get { return Step; } }
    }

    public static class Debug
    {
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
