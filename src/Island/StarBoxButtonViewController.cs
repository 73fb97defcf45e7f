using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Side button of the star boxes; its badge counts the boxes of both kinds waiting to be
    /// opened.
    /// </summary>
    public class StarBoxButtonViewController : NotificationButtonViewController
    {
        [Inject]
        public StarBoxStateService StarBoxStateService { private get; set; }

        public override void Init(NotificationButtonView view)
        {
            base.Init(view);
            Refresh();
        }

        public void Refresh()
        {
            int boxes = StarBoxStateService.GetAmount(BoxType.StarBox) + StarBoxStateService.GetAmount(BoxType.MasteryBox);
            notificationBadgeController.Display(boxes, true);
        }

        protected override void OnButtonClicked()
        {
            InjectionFactory.Create<OpenStarBoxPopupCommand>(ButtonTransform).Execute();
        }
    }
}
