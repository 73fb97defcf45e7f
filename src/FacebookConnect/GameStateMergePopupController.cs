/*
 * Asks which of two user ids to keep and ends the coroutine Init returns with the chosen id. Init
 * stores both ids and a new WaitForCompletion, fills the texts and saves the game state through
 * SocialStateService.IncreaseMergeDisplayedCount. It then chains the base init, Display and
 * AddListeners before awaiting the choice. A button press removes the listeners, hides the popup
 * and completes the choice only in Hide's callback, so the caller resumes once the popup is gone.
 */
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.FacebookConnect
{
    /// <summary>
    /// Lets the player keep the progress of this device or that of the Facebook profile's player;
    /// ends with the user id chosen. The popup cannot be closed without a choice.
    /// </summary>
    public class GameStateMergePopupController : PopupSceneController<GameStateMergePopupController, GameStateMergePopupRoot>
    {
        /// <summary>
        /// Created anew by each Init; Choose completes it, which ends the coroutine Init returns.
        /// </summary>
        private WaitForCompletion<string> choice;
        private string localUserId;
        private string remoteUserId;

        [Inject]
        public SocialStateService SocialStateService { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        public IEnumerator<string> Init(string localUserId, string remoteUserId)
        {
            this.localUserId = localUserId;
            this.remoteUserId = remoteUserId;
            choice = new WaitForCompletion<string>();
            InitTexts();
            // Runs as soon as Init is called, before the popup is displayed or any choice is made.
            GameStateService.Save(SocialStateService.IncreaseMergeDisplayedCount);

            // AddListeners runs after Display, so the buttons react only once the popup is shown.
            return base.Init()
                .ContinueWith(() => Display())
                .ContinueWith(() => AddListeners())
                .ContinueWith(() => choice.Await());
        }

        protected override void AddListeners()
        {
            // The lambdas read the id fields, which Init has already set by the time this runs.
            SceneRoot.LocalButton.onClick.AddListener(() => Choose(localUserId));
            SceneRoot.RemoteButton.onClick.AddListener(() => Choose(remoteUserId));
        }

        protected override void RemoveListeners()
        {
            SceneRoot.LocalButton.onClick.RemoveAllListeners();
            SceneRoot.RemoteButton.onClick.RemoveAllListeners();
            base.RemoveListeners();
        }

        /// <summary>
        /// The back button does not close the popup, so AddListeners leaves it off.
        /// </summary>
        protected override void OnCloseAction()
        {
        }

        private void InitTexts()
        {
            SceneRoot.TitleText.text = LocalisationService.GetText("popup.social.merge.title");
            SceneRoot.BodyText.text = LocalisationService.GetText("popup.social.merge.desc");
            SceneRoot.LocalButtonText.text = LocalisationService.GetText("popup.social.merge.keep_device");
            SceneRoot.RemoteButtonText.text = LocalisationService.GetText("popup.social.merge.keep_facebook");
        }

        private void Choose(string userId)
        {
            Log.Info("merge: keeping user {0}", userId);
            // Listeners go first, so a second tap during the hide cannot call Choose again.
            RemoveListeners();
            // The choice completes only after the hide has finished, so Init's coroutine ends with
            // the popup gone.
            Hide(false, () => choice.Complete(userId));
        }
    }
}
