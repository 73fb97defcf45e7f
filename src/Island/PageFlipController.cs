using System;
using System.Collections;
using UnityEngine;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Plays the page turn of the photobook; the coroutine ends when the page has turned.
    /// </summary>
    public class PageFlipController : IDisposable
    {
        public enum FlipDirection
        {
            IndexToDetail,
            DetailToIndex,
            IndexToIndexForward,
            IndexToIndexBackwards
        }

        private readonly PageFlipView view;

        public PageFlipController(PageFlipView view)
        {
            this.view = view;
        }

        public IEnumerator PlayPageAnimation(FlipDirection direction)
        {
            view.gameObject.SetActive(true);
            view.Animator.SetTrigger(GetTrigger(direction));

            yield return new WaitForSeconds(view.FlipDuration);

            view.gameObject.SetActive(false);
        }

        public void Dispose()
        {
            view.gameObject.SetActive(false);
        }

        /// <summary>
        /// Turning forward (to the detail page or the next index page) turns the page to the
        /// left; going back turns it to the right.
        /// </summary>
        private static string GetTrigger(FlipDirection direction)
        {
            switch (direction)
            {
                case FlipDirection.IndexToDetail:
                case FlipDirection.IndexToIndexForward:
                    return "flip_left";
                default:
                    return "flip_right";
            }
        }
    }
}
