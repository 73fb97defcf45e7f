// Stand-in for UnityEngine.UI.Selectable and Button: interactable UI controls; a Button's onClick is a real UnityEvent.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private Graphic _targetGraphic;

        public bool interactable { get; set; } = true;

        /// <summary>The graphic set as target, otherwise the Graphic beside it (as the editor sets it).</summary>
        public Graphic targetGraphic
        {
            get { return _targetGraphic != null ? _targetGraphic : GetComponent<Graphic>(); }
            set { _targetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public Animator animator
        {
            get { return GetComponent<Animator>(); }
        }

        internal override void Attach(GameObject owner)
        {
            base.Attach(owner);
            owner.UseRectTransform();
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
