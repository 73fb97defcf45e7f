using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Keeps the list of items to find: each active item has one entry, and a found item's entry
    /// passes to the next item. Also shows and hides the UI and marks missed taps.
    /// </summary>
    public class HiddenObjectUIController : SceneController<HiddenObjectUIController, HiddenObjectUIRoot>
    {
        private readonly int ShowTrigger = Animator.StringToHash("show");
        private readonly int HideTrigger = Animator.StringToHash("hide");
        private readonly int MissedTouchTrigger = Animator.StringToHash("missed");

        [Inject]
        public ChestsSpriteLibraryController ChestsSpriteLibraryController { private get; set; }

        private List<ItemNameViewController> itemNameControllers;
        private JSONNode itemNames;

        public override IEnumerator Init()
        {
            ChestsSpriteLibraryController.Init(SceneRoot.ChestsSpriteLibrary);
            itemNameControllers = SceneRoot.ItemNames.Select(view => new ItemNameViewController(view)).ToList();
            SceneRoot.PauseButton.onClick.AddListener(OnPauseButton);
            return base.Init();
        }

        public override void Dispose()
        {
            SceneRoot.PauseButton.onClick.RemoveAllListeners();
            base.Dispose();
        }

        /// <summary>
        /// The scene's item names in the current language, by item name; without them the list
        /// shows the items' own names.
        /// </summary>
        public void SetItemNames(JSONNode itemNames)
        {
            this.itemNames = itemNames;
        }

        /// <summary>
        /// Each call takes the next free entry; a round starts with every entry free.
        /// </summary>
        public void DisplayItemName(SceneItem item)
        {
            var controller = itemNameControllers.FirstOrDefault(c => c.Item == null);
            if (controller != null)
            {
                controller.Display(item, GetItemName(item));
            }
        }

        /// <summary>
        /// The found item's entry shows the next item, or goes empty when there is none; every
        /// other entry counts one more item found past it.
        /// </summary>
        public void UpdateItemName(SceneItem foundItem, SceneItem nextItem)
        {
            foreach (var controller in itemNameControllers)
            {
                if (controller.Item != foundItem)
                {
                    if (controller.Item != null)
                    {
                        controller.CountOtherItemFound();
                    }

                    continue;
                }

                if (nextItem != null)
                {
                    controller.Display(nextItem, GetItemName(nextItem));
                }
                else
                {
                    controller.Clear();
                }
            }
        }

        /// <summary>
        /// Where a found item flies to: its entry in the list, or the list's middle when the item
        /// has none.
        /// </summary>
        public Vector3 GetItemNameWorldPosition(SceneItem item)
        {
            var controller = itemNameControllers.FirstOrDefault(c => c.Item == item);
            return controller != null ? controller.WorldPosition : SceneRoot.UIContainer.transform.position;
        }

        public List<ItemNameViewController> GetItmeNameViewControllers()
        {
            return itemNameControllers;
        }

        public void ShowMissedTouchIcon(Vector2 screenPosition)
        {
            Vector2 localPosition;
            var parent = SceneRoot.MissedTouchIcon.parent as RectTransform;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPosition, SceneRoot.Canvas.worldCamera, out localPosition);
            SceneRoot.MissedTouchIcon.anchoredPosition = localPosition;
            SceneRoot.MissedTouchIcon.gameObject.SetActive(true);
            SceneRoot.MissedTouchAnimator.SetTrigger(MissedTouchTrigger);
        }

        public void DisplayUI(bool animated)
        {
            SceneRoot.UIContainer.SetActive(true);
            if (animated)
            {
                SceneRoot.UIAnimator.SetTrigger(ShowTrigger);
            }
        }

        public void HideUI(bool animated)
        {
            if (animated)
            {
                SceneRoot.UIAnimator.SetTrigger(HideTrigger);
            }

            SceneRoot.UIContainer.SetActive(false);
        }

        /// <summary>
        /// Empties every entry before a round's items are listed.
        /// </summary>
        public void ClearItemNames()
        {
            foreach (var controller in itemNameControllers)
            {
                controller.Clear();
            }
        }

        private string GetItemName(SceneItem item)
        {
            return itemNames != null && itemNames.HasKey(item.name) ? itemNames[item.name].AsString() : item.name;
        }

        private void OnPauseButton()
        {
            InjectionFactory.Create<PauseHiddenObjectGameplayCommand>().Execute();
        }
    }
}
