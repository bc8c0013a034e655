// Stand-in for UnityEngine.Input and KeyCode: reads the per-frame input state that the host or a test
// sets through Engine (keys are buttons named after the KeyCode, e.g. Engine.PressButton("W")).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        A = 97,
        D = 100,
        S = 115,
        W = 119
    }

    public static class Input
    {
        internal static HashSet<string> buttons = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> nextButtons = new HashSet<string>();
        internal static Dictionary<string, float> nextAxes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; internal set; } = new Vector3(960, 540, 0);

        /// <summary>
        /// This is true only in a frame the key was set for, since EndFrame clears the set; Unity's
        /// GetKey stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return buttons.Contains(key.ToString());
        }

        /// <summary>
        /// An unknown axis name gives 0 here, whereas Unity throws.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        internal static void BeginFrame()
        {
            HashSet<string> b = buttons;
            buttons = nextButtons;
            nextButtons = b;
            nextButtons.Clear();
            Dictionary<string, float> a = axes;
            axes = nextAxes;
            nextAxes = a;
            nextAxes.Clear();
        }

        internal static void EndFrame()
        {
            buttons.Clear();
            axes.Clear();
        }

        internal static void Reset()
        {
            buttons.Clear();
            axes.Clear();
            nextButtons.Clear();
            nextAxes.Clear();
            mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
    }
}
