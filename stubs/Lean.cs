// Stand-ins for Lean Touch and Lean Localization. LeanTouch (one in each scene) turns the host's
// pointer into finger events: OnFingerDown at a press, OnFingerSet each frame while held,
// OnFingerTap at a quick release. LeanLocalization holds the current language's phrases.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 ScreenDelta;
        public bool StartedOverGui;
        internal Vector2 LastScreenPosition;
        internal float Age;

        public bool IsOverGui { get { return Host.PointerOverGui; } }
    }

    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerDown, OnFingerSet, OnFingerTap;
        public float TapThreshold = 0.2f;
        LeanFinger finger;

        /// <summary>
        /// Only the host's single pointer becomes a finger, so there is never more than one at a
        /// time; Lean Touch tracks each touch as its own finger.
        /// </summary>
        void Update()
        {
            if (Host.PointerDown)
            {
                if (finger == null)
                {
                    finger = new LeanFinger { StartedOverGui = Host.PointerOverGui, LastScreenPosition = Host.PointerPosition };
                    OnFingerDown?.Invoke(finger);
                }
                else
                {
                    finger.Age += Time.deltaTime;
                }
                finger.ScreenDelta = Host.PointerPosition - finger.LastScreenPosition;
                finger.LastScreenPosition = Host.PointerPosition;
                OnFingerSet?.Invoke(finger);
            }
            else if (finger != null)
            {
                if (finger.Age <= TapThreshold) OnFingerTap?.Invoke(finger);
                finger = null;
            }
        }
    }
}

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        public Dictionary<string, string> Phrases = new Dictionary<string, string>();
        static readonly List<LeanLocalization> instances = new List<LeanLocalization>();

        void OnEnable() { instances.Add(this); }

        void OnDisable() { instances.Remove(this); }

        public static string GetTranslationText(string phraseName)
        {
            foreach (var instance in instances)
            {
                if (instance.Phrases.TryGetValue(phraseName, out var text)) return text;
            }
            return null;
        }
    }
}
