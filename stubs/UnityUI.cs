// Stand-in for Unity's UI, events, TextMesh Pro, event system and XR settings (the host engine is not rebuilt):
// widgets keep their state and raise their events as the real ones do when they change.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        /// <summary>Calls each listener; an exception is logged and the next listener still runs.</summary>
        public void Invoke() { foreach (var c in calls.ToList()) Engine.Guard(() => c()); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg) { foreach (var c in calls.ToList()) Engine.Guard(() => c(arg)); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public Font font { get; set; }
    }

    public class Image : Graphic
    {
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get; set; } = 1;
        public Sprite sprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool on;
        ToggleGroup toggleGroup;
        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get => toggleGroup;
            // Joining a group only registers the toggle here; Unity also turns the group's other
            // toggles off when an active toggle that is already on joins.
            set { toggleGroup?.toggles.Remove(this); toggleGroup = value; value?.toggles.Add(this); }
        }

        /// <summary>Turning a grouped toggle on turns the others of its group off; the last one on stays on unless switches off are allowed.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value || !value && toggleGroup != null && !toggleGroup.allowSwitchOff && toggleGroup.ActiveToggles().All(t => t == this)) return;
                on = value;
                if (value && toggleGroup != null)
                {
                    foreach (var t in toggleGroup.toggles.Where(t => t != this && t.on).ToList()) { t.on = false; t.onValueChanged.Invoke(false); }
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn && t.gameObject.activeInHierarchy);
    }

    public class Slider : Selectable
    {
        float current;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_FontAsset : Object { }

    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36;
        public TMP_FontAsset font { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The host tells which touches start over a UI element.</summary>
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public HashSet<int> PointersOverUI { get; } = new HashSet<int>();
        public bool IsPointerOverGameObject(int pointerId) => PointersOverUI.Contains(pointerId);
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }
        public static string[] supportedDevices { get; set; } = { "cardboard", "None" };
        public static string loadedDeviceName { get; private set; } = "";
        /// <summary>
        /// The name is taken at once and enabled is left unchanged here, unlike Unity, which loads
        /// the device at the end of the frame.
        /// </summary>
        public static void LoadDeviceByName(string deviceName) => loadedDeviceName = deviceName;
    }

    public static class InputTracking
    {
        /// <summary>How many times the head tracking was recentred.</summary>
        public static int Recentered { get; private set; }
        /// <summary>
        /// Only counts the call here, unlike Unity, which resets the tracked head's origin to its
        /// current pose.
        /// </summary>
        public static void Recenter() => Recentered++;
    }
}
