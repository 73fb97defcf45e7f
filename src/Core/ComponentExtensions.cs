using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Core
{
    public static class ComponentExtensions
    {
        /// <summary>
        /// Destroys the whole GameObject the component is on, at the end of the frame.
        /// </summary>
        public static void DestroyOwner(this Component component)
        {
            Object.Destroy(component.gameObject);
        }

        public static void DestroyOwnerImmediate(this Component component)
        {
            Object.DestroyImmediate(component.gameObject);
        }

        /// <summary>
        /// Clears the click listeners of every button under the component, inactive ones included.
        /// </summary>
        public static void RemoveAllButtonListeners(this Component component)
        {
            foreach (var button in component.GetComponentsInChildren<Button>(true))
            {
                button.onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Clears the listeners of every pointer listener under the component, inactive ones
        /// included.
        /// </summary>
        public static void RemoveAllPointerListeners(this Component component)
        {
            foreach (var listener in component.GetComponentsInChildren<PointerListener>(true))
            {
                listener.RemoveAllListeners();
            }
        }

        /// <summary>
        /// A copy of the component's GameObject beside the original, under the same parent.
        /// </summary>
        public static T CloneInHierarchy<T>(this T original, bool active = true, bool worldPositionStays = false) where T : Component
        {
            var clone = Object.Instantiate(original, original.transform.parent, worldPositionStays);
            clone.gameObject.SetActive(active);
            return clone;
        }
    }
}
