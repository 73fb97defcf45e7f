using UnityEngine;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Shows the name of the item to find in one list entry; UntouchedCounter counts the other
    /// items found while this one stayed in the list.
    /// </summary>
    public class ItemNameViewController
    {
        private readonly int FoundTrigger = Animator.StringToHash("found");
        private readonly int DisplayTrigger = Animator.StringToHash("display");

        private readonly ItemNameView view;

        public ItemNameViewController(ItemNameView view)
        {
            this.view = view;
        }

        public SceneItem Item { get; private set; }

        public int UntouchedCounter { get; private set; }

        public Vector3 WorldPosition
        {
            get { return view.transform.position; }
        }

        public void Display(SceneItem item, string itemName)
        {
            Item = item;
            UntouchedCounter = 0;
            view.Text.text = itemName;
            view.gameObject.SetActive(true);
            view.Animator.SetTrigger(DisplayTrigger);
        }

        /// <summary>
        /// With nothing left to show, the entry stays empty.
        /// </summary>
        public void Clear()
        {
            Item = null;
            UntouchedCounter = 0;
            view.Text.text = string.Empty;
            view.Animator.SetTrigger(FoundTrigger);
        }

        public void CountOtherItemFound()
        {
            UntouchedCounter++;
        }
    }
}
