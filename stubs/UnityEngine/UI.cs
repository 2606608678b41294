// Stand-in for Unity's UI components: their state only, with no drawing.
using System;
using System.Collections.Generic;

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
        public float fillAmount = 1f;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Toggle : Component
    {
        public bool isOn;
    }

    public class Slider : Component
    {
        public float value;
    }

    public class ScrollRect : Component
    {
        public float verticalNormalizedPosition;
    }

    public class InputField : Component
    {
        public string text = "";
    }

    public class Dropdown : Component
    {
        public readonly List<OptionData> options = new List<OptionData>();
        public readonly DropdownEvent onValueChanged = new DropdownEvent();
        int selected;

        /// <summary>
        /// Clamped to the options; a change tells onValueChanged.
        /// </summary>
        public int value
        {
            get => selected;
            set
            {
                value = Math.Clamp(value, 0, Math.Max(options.Count - 1, 0));

                if (value != selected)
                {
                    selected = value;
                    onValueChanged.Invoke(value);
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

        public class DropdownEvent
        {
            Action<int> listeners;

            public void AddListener(Action<int> call) => listeners += call;

            public void Invoke(int value) => listeners?.Invoke(value);
        }
    }
}
