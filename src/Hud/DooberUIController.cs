using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Makes the flying reward icons on the overlay, blocks input while they fly and plays the
    /// flourish where they land.
    /// </summary>
    public class DooberUIController : SceneController<DooberUIController, DooberUIRoot>
    {
        private int blockCount;

        public override IEnumerator Init()
        {
            SceneRoot.DooberPrefab.gameObject.SetActive(false);
            SceneRoot.InputBlocker.SetActive(false);
            return base.Init();
        }

        public Image SpawnDoober(Sprite sprite, Vector3 worldPosition)
        {
            Image doober = Object.Instantiate(SceneRoot.DooberPrefab, SceneRoot.Container, false);
            doober.sprite = sprite;
            doober.transform.position = worldPosition;
            doober.gameObject.SetActive(true);
            return doober;
        }

        /// <summary>
        /// The overlay draws just above the given sorting order.
        /// </summary>
        public void SetSortingOrder(int sortingOrder)
        {
            SceneRoot.DooberCanvas.sortingOrder = sortingOrder + 1;
        }

        /// <summary>
        /// Counted, so overlapping flights keep input blocked until the last one ends.
        /// </summary>
        public void BlockInput(bool block)
        {
            blockCount = Mathf.Max(0, blockCount + (block ? 1 : -1));
            SceneRoot.InputBlocker.SetActive(blockCount > 0);
        }

        public void PlayFlourish(Vector3 worldPosition)
        {
            SceneRoot.Flourish.transform.position = worldPosition;
            SceneRoot.Flourish.Play();
        }
    }
}
