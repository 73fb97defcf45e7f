/*
 * Settings button on the island HUD. A click hides the island side UI and the HUD, blurs the
 * isometry camera and additively loads the settings popup with the button transform. The unblur
 * action registered with the blur controller shows the side UI and the HUD again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Settings;
using Alsanor.Adv5.Shared;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    public class SettingsButtonViewController : HSNotificationButtonViewController
    {
        [Inject]
        public PopupLoader PopupLoader { private get; set; }

        [Inject]
        public BlurController BlurController { private get; set; }

        [Inject]
        public HudController HudController { private get; set; }

        protected override void OnButtonClicked()
        {
            InjectionFactory.Create<HideIslandSideUICommand>().Execute();
            HudController.Hide();
            BlurBackground();
            LoadSettingsPopup();
        }

        private void BlurBackground()
        {
            BlurController.Blur(BlurCamera.Isometry);
            // The unblur callback reverses the hiding done in OnButtonClicked. It is registered
            // before the popup loads.
            BlurController.SetUnblurAction(OnUnblurActions);
        }

        private void LoadSettingsPopup()
        {
            PopupLoader.Load<SettingsRoot, SettingsController>(LoadSceneMode.Additive, true,
                controller => controller.Init(ButtonTransform));
        }

        private void OnUnblurActions()
        {
            InjectionFactory.Create<ShowIslandSideUICommand>().Execute();
            HudController.Display();
        }
    }
}
