// Stands in for Standard Assets' CrossPlatformInput: virtual buttons and axes fed by the host or a test.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, int> down = new Dictionary<string, int>(), up = new Dictionary<string, int>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // True during the one frame after the press (or release) was made.
        public static bool GetButtonDown(string name)
        {
            int frame;
            return down.TryGetValue(name, out frame) && frame == Time.frameCount - 1;
        }

        public static bool GetButtonUp(string name)
        {
            int frame;
            return up.TryGetValue(name, out frame) && frame == Time.frameCount - 1;
        }

        public static bool GetButton(string name)
        {
            return held.Contains(name);
        }

        public static float GetAxis(string name)
        {
            float value;
            axes.TryGetValue(name, out value);
            return value;
        }

        public static void SetButtonDown(string name)
        {
            down[name] = Time.frameCount;
            held.Add(name);
        }

        public static void SetButtonUp(string name)
        {
            up[name] = Time.frameCount;
            held.Remove(name);
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void SetAxisZero(string name)
        {
            axes[name] = 0f;
        }

        /// <summary>For tests and the host: forgets every button and axis.</summary>
        public static void Reset()
        {
            down.Clear();
            up.Clear();
            held.Clear();
            axes.Clear();
        }
    }

    public class ButtonHandler : MonoBehaviour
    {
        public string Name;
    }
}
