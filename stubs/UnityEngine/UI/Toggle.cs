// Stand-in for UnityEngine.UI.Toggle and ToggleGroup: a toggle keeps isOn and tells onValueChanged when it changes; a group keeps one toggle on.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        private bool _isOn;
        private ToggleGroup _group;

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
                if (value && _group != null)
                {
                    _group.NotifyToggleOn(this);
                }

                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : EventSystems.UIBehaviour
    {
        internal readonly List<Toggle> Toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in Toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }
    }
}
