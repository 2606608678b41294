// Stand-in for Unity's UI components: their state and events, with no drawing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        float fill = 1f;

        /// <summary>
        /// Kept within 0..1, as the engine keeps it.
        /// </summary>
        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp(value, 0f, 1f);
        }
    }

    public class Button : Component
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    // A toggle, slider, scroll view or dropdown tells its handlers of each change, whoever makes it.
    public class Toggle : Component
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on;

        public bool isOn
        {
            get => on;
            set => onValueChanged.Change(ref on, value);
        }
    }

    public class Slider : Component
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        /// <summary>
        /// Clamped to 0..1.
        /// </summary>
        public float value
        {
            get => current;
            set => onValueChanged.Change(ref current, Mathf.Clamp(value, 0f, 1f));
        }
    }

    public class ScrollRect : Component
    {
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
        Vector2 position;

        public float verticalNormalizedPosition
        {
            get => position.y;
            set => onValueChanged.Change(ref position, new Vector2(position.x, value));
        }
    }

    public class InputField : Component
    {
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public class Dropdown : Component
    {
        public readonly List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int selected;

        /// <summary>
        /// As in the engine, the value asked for is compared with the current one before it is
        /// clamped to the options, so -1 on the first option still tells the first option.
        /// </summary>
        public int value
        {
            get => selected;
            set
            {
                if (value != selected && options.Count > 0)
                {
                    selected = Math.Clamp(value, 0, options.Count - 1);
                    onValueChanged.Invoke(selected);
                }
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
        }

        public void AddOptions(List<OptionData> list) => options.AddRange(list);

        public class OptionData
        {
            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }

            public string text { get; set; }

            public Sprite image { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }
    }
}
