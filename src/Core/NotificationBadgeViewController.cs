using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Shows a count on the badge, or a plain notification mark; a count of zero hides it. With
    /// animate set, a badge that was hidden pops in through its animator.
    /// </summary>
    public class NotificationBadgeViewController
    {
        private static readonly int ShowTrigger = Animator.StringToHash("show");
        private const string NotificationMark = "!";

        private NotificationBadgeView view;

        public void Init(NotificationBadgeView view)
        {
            this.view = view;
            view.Badge.SetActive(false);
        }

        public void Display(int count, bool animate = false)
        {
            if (count <= 0)
            {
                Hide(animate);
                return;
            }

            Show(count.ToString(), animate);
        }

        public void DisplayNotification(bool animate)
        {
            Show(NotificationMark, animate);
        }

        public void Hide(bool animate)
        {
            view.Badge.SetActive(false);
        }

        private void Show(string text, bool animate)
        {
            bool wasHidden = !view.Badge.activeSelf;
            view.AmountText.text = text;
            view.Badge.SetActive(true);

            if (animate && wasHidden && view.Animator != null)
            {
                view.Animator.SetTrigger(ShowTrigger);
            }
        }
    }
}
