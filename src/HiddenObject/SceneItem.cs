using UnityEngine;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// One object of a hidden-object scene as the scene import builds it: the item sprite, the
    /// cover drawn over it, its cast shadow, the collider that takes the taps and the origin point
    /// hints point at.
    /// </summary>
    public class SceneItem : MonoBehaviour
    {
        [Header("Scene Item")]
        public GameObject Item;
        public GameObject Cover;
        public GameObject Cast;
        public GameObject Origin;
        public Collider2D Collider;

        public void Display()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void EnableCollider()
        {
            Collider.enabled = true;
        }

        public void DisableCollider()
        {
            Collider.enabled = false;
        }

        public bool IsClue()
        {
            return this is HiddenObjectClueItem;
        }
    }
}
