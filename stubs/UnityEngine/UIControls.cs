// Stand-in for the game engine's UI controls (UnityEngine.UI): buttons, toggles, sliders, scrollbars and input fields without drawing.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool on;
        private ToggleGroup toggleGroup;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null)
                {
                    toggleGroup.toggles.Remove(this);
                }
                toggleGroup = value;
                if (value != null)
                {
                    value.toggles.Add(this);
                }
            }
        }

        // Turning one toggle of a group on turns the others off; the last one on in a group stays on.
        public bool isOn
        {
            // There is no allowSwitchOff setting here, so a group never lets its last toggle be
            // turned off, as a Unity group behaves with allowSwitchOff false.
            get { return on; }
            set
            {
                if (value == on || (!value && toggleGroup != null && !toggleGroup.OthersOn(this)))
                {
                    return;
                }
                on = value;
                if (value && toggleGroup != null)
                {
                    foreach (Toggle other in toggleGroup.ActiveToggles())
                    {
                        if (other != this)
                        {
                            other.isOn = false;
                        }
                    }
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        internal List<Toggle> toggles = new List<Toggle>();

        public IEnumerable<Toggle> ActiveToggles()
        {
            return toggles.FindAll(t => t != null && t.isOn);
        }

        internal bool OthersOn(Toggle toggle)
        {
            return toggles.Exists(t => t != null && t != toggle && t.isOn);
        }
    }

    public class Slider : Selectable
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        /// <summary>
        /// Changing minValue or maxValue does not clamp the current value again, unlike Unity's
        /// Slider, whose setters re-apply the range.
        /// </summary>
        public float minValue = 0f;
        public float maxValue = 1f;
        private float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v != current)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public int numberOfSteps;
        private float current;

        // 0..1; with two steps or more it snaps to the nearest step.
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (numberOfSteps > 1)
                {
                    v = (float)Mathf.RoundToInt(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
                }
                if (v != current)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        // The child Text that shows what was typed.
        public Text textComponent;
        private string current = "";

        public string text
        {
            get { return current; }
            set
            {
                // No value-changed event is raised and no character limit is applied, unlike
                // Unity's InputField, whose text setter does both.
                current = value ?? "";
                if (textComponent != null)
                {
                    textComponent.text = current;
                }
            }
        }
    }
}
