/*
 * Shows the star or mastery reward box popup and returns a coroutine that ends only once the
 * player claims it. Show clears the claim flag and wires the button. The display animation is then
 * followed by a per-frame wait, which ends when OnCloseAction sets the flag and hides the popup.
 */
using System.Collections;
using UnityEngine;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    public class RewardBoxPopupController : Alsanor.Adv5.Core.PopupSceneController<RewardBoxPopupController, RewardBoxPopupRoot>
    {
        private bool hasClaimed;

        /// <summary>
        /// Not an iterator: button, image and sound are set up when Show is called, before the
        /// returned coroutine is stepped.
        /// </summary>
        public IEnumerator Show(RectTransform origin, bool isMasteryBox)
        {
            hasClaimed = false;
            InitButton();
            InitImage(isMasteryBox);
            var audioId = isMasteryBox ? AudioId.mastery_box_earned : AudioId.star_box_earned;
            AudioService.PlaySFX(audioId);

            return Display(origin).ContinueWith(() => WaitForClaim());
        }

        private void InitButton()
        {
            AddListeners();
            SceneRoot.ButtonText.text = LocalisationService.GetText("popup.highscore.claim_button");
            SceneRoot.ClaimButton.onClick.AddListener(OnCloseAction);
        }

        private void InitImage(bool isMasteryBox)
        {
            SceneRoot.MasteryboxImage.gameObject.SetActive(isMasteryBox);
            SceneRoot.StarboxImage.gameObject.SetActive(!isMasteryBox);
        }

        /// <summary>
        /// Polls once per frame, so the caller resumes on the frame after the claim.
        /// </summary>
        private IEnumerator WaitForClaim()
        {
            while (!hasClaimed)
            {
                yield return null;
            }
        }

        protected override void OnCloseAction()
        {
            hasClaimed = true;
            Hide();
        }
    }
}
