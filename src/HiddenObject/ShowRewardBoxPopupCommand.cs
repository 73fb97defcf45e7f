using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Shows the box earned with a new star, opening from the star; ends once the box is claimed.
    /// </summary>
    public class ShowRewardBoxPopupCommand : ICommandAsync
    {
        [Inject] public PopupLoader PopupLoader { private get; set; }

        private readonly RectTransform origin;
        private readonly bool isMasteryBox;

        public ShowRewardBoxPopupCommand(RectTransform origin, bool isMasteryBox)
        {
            this.origin = origin;
            this.isMasteryBox = isMasteryBox;
        }

        public IEnumerator Execute()
        {
            var claimed = new WaitForCompletion();
            PopupLoader.Load<RewardBoxPopupRoot, RewardBoxPopupController>(LoadSceneMode.Additive, false,
                controller => controller.Show(origin, isMasteryBox).ContinueWith(() => claimed.Complete()));
            return claimed.Await();
        }
    }
}
