/*
 * Shows the tap-to-start overlay with localised text and starts the scene when the start button or
 * the back button is used. AcceptTouches must run first to show the overlay and wire up the
 * button.
 */
using System.Collections;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.HiddenObject
{
    public class HiddenObjectTapToStartController : SceneController<HiddenObjectTapToStartController, HiddenObjectTapToStartRoot>, IBackButtonHandler
    {
        public override IEnumerator Init()
        {
            SceneRoot.DescriptionText.text = LocalisationService.GetText("ho.tap_to_start.body");
            return base.Init();
        }

        public void AcceptTouches()
        {
            SceneRoot.gameObject.SetActive(true);
            SceneRoot.StartButton.onClick.AddListener(OnStartButton);        
        }

        public void Hide()
        {
            SceneRoot.gameObject.SetActive(false);
        }

        public void OnBackButton()
        {
            // The back button starts the scene just as the start button does, and it does not
            // close anything.
            Start();
        }

        private void OnStartButton()
        {
            Start();
        }

        private void Start()
        {
            // The listener is removed before the scene starts, so extra taps can't send a second
            // start command. Removing it when it was never added does nothing.
            SceneRoot.StartButton.onClick.RemoveListener(OnStartButton);
            InjectionFactory.Create<StartSceneCommand>().Execute();
        }
    }
}
