// Stand-in for UnityEngine.UI.Slider: keeps a value clamped to its range and tells onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float _value;
        /// <summary>
        /// Stays 0, because this stub has no minValue setter; Unity's Slider lets the lower bound
        /// be set.
        /// </summary>
        private float _minValue;
        private float _maxValue = 1f;

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                this.value = _value;
            }
        }

        public bool wholeNumbers { get; set; }

        public float value
        {
            get { return _value; }
            set
            {
                float clamped = Mathf.Clamp(value, _minValue, _maxValue);
                if (wholeNumbers)
                {
                    clamped = Mathf.Round(clamped);
                }

                if (clamped == _value)
                {
                    return;
                }

                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
