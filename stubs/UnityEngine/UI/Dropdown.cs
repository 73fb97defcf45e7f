// Stand-in for UnityEngine.UI.Dropdown: keeps its options and selected index, shows the option in the caption and tells onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        private int _value;

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        /// <summary>
        /// Setting the list here leaves the caption as it was; Unity's setter calls
        /// RefreshShownValue.
        /// </summary>
        public List<OptionData> options { get; set; } = new List<OptionData>();

        public Text captionText { get; set; }

        /// <summary>Clamped to the options; a change refreshes the caption and tells onValueChanged.</summary>
        public int value
        {
            get { return _value; }
            set
            {
                if (value == _value || options.Count == 0)
                {
                    return;
                }

                _value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> texts)
        {
            foreach (var text in texts)
            {
                options.Add(new OptionData(text));
            }

            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = options.Count == 0 ? "" : options[Mathf.Clamp(_value, 0, options.Count - 1)].text ?? "";
            }
        }
    }
}
