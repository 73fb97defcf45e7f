/*
 * Init must run before Dispose. It keeps the view, builds the badge controller through the
 * injected factory, and subscribes OnButtonClicked to the button. Dispose unsubscribes that same
 * handler.
 */
using System;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Base of the side buttons: wires the click to OnButtonClicked and owns the badge controller
    /// that subclasses fill.
    /// </summary>
    public abstract class NotificationButtonViewController : IDisposable
    {
        [Inject]
        public InjectionFactory InjectionFactory { protected get; set; }

        protected NotificationButtonView view;
        protected NotificationBadgeViewController notificationBadgeController;

        protected NotificationButtonView button
        {
            get { return view; }
        }

        protected RectTransform ButtonTransform
        {
            get { return view.ButtonTransform; }
        }

        public virtual void Init(NotificationButtonView view)
        {
            this.view = view;

            // InjectionFactory has to be injected before Init is called, since it is used here.
            notificationBadgeController = InjectionFactory.Create<NotificationBadgeViewController>();
            // The badge starts hidden until a subclass displays a count or mark.
            notificationBadgeController.Init(view.NotificationBadge);

            view.Button.onClick.AddListener(OnButtonClicked);
        }

        public virtual void Dispose()
        {
            // view is only set by Init, so Dispose relies on Init having run.
            view.Button.onClick.RemoveListener(OnButtonClicked);
        }

        protected abstract void OnButtonClicked();
    }
}
