// Stand-in for Unity's device classes (the engine is not on this machine): Screen, SystemInfo, Handheld and
// Input. The host presses the screen or a key for one frame through Input.Press/PressKey; the frame loop
// calls Input.EndFrame after each frame.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        F = 102,
        L = 108,
        X = 120,
        Z = 122
    }

    public enum TouchPhase
    {
        Began,
        Moved
    }

    public enum DeviceType
    {
        Handheld
    }

    public enum OperatingSystemFamily
    {
        Other
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class SystemInfo
    {
        /// <summary>Stable per machine: a hash of the machine name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var md5 = MD5.Create())
                {
                    var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                    return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
            }
        }

        public static string deviceModel { get { return "Stand-in Device"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
        public static OperatingSystemFamily operatingSystemFamily { get { return OperatingSystemFamily.Other; } }
        public static int systemMemorySize { get { return 4096; } }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("Vibrate"); }
    }

    public static class Input
    {
        private static bool _pressed;
        private static KeyCode? _key;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return _pressed ? 1 : 0; } }

        /// <summary>Host hook: mouse button 0 goes down, is held and goes up in the next frame, with one
        /// Began touch, at this position (pixels, origin bottom left).</summary>
        public static void Press(Vector3 position)
        {
            mousePosition = position;
            _pressed = true;
        }

        /// <summary>Host hook: the key is down in the next frame.</summary>
        public static void PressKey(KeyCode key) { _key = key; }

        /// <summary>Frame-loop hook: clears this frame's presses (the mouse position stays).</summary>
        public static void EndFrame()
        {
            _pressed = false;
            _key = null;
        }

        public static bool GetMouseButtonDown(int button) { return button == 0 && _pressed; }
        public static bool GetMouseButton(int button) { return button == 0 && _pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _pressed; }
        public static bool GetKeyDown(KeyCode key) { return _key == key; }
        public static float GetAxis(string axisName) { return 0f; }

        public static Touch GetTouch(int index)
        {
            if (!_pressed || index != 0) throw new ArgumentException("Index out of bounds.");
            return new Touch { phase = TouchPhase.Began };
        }
    }
}
