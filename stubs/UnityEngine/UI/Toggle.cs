// Stand-in for UnityEngine.UI.Toggle: a toggle keeps isOn and tells onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps isOn and calls onValueChanged with the new value only when it changes.
    /// </summary>
    public class Toggle : Selectable
    {
        private bool _isOn;

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }

                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
