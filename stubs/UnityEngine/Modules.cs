// Stand-in for the Unity UI, Audio and Analytics modules (the engine is not on this machine): UI
// components keep their values and Button keeps its onClick listeners for whoever presses it; the mixer keeps
// nothing; Analytics.CustomEvent prints one line and records it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : Behaviour
    {
        private float _fillAmount = 1f;
        /// <summary>Clamped to 0..1 as in Unity.</summary>
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>No output, so the exposed parameter is not kept.</summary>
        public bool SetFloat(string name, float value) { return true; }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>Every event sent, as printed, oldest first.</summary>
        public static readonly List<string> Events = new List<string>();

        public static void CustomEvent(string customEventName) { CustomEvent(customEventName, null); }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string line = "[Analytics] " + customEventName;
            if (eventData != null) line += " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}";
            lock (Events) Events.Add(line);
            System.Console.WriteLine(line);
        }
    }
}
