using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.OutOfCurrency
{
    /// <summary>
    /// Opens the popup for a purchase the player cannot afford; source names the action that
    /// needed the currency, and the cancel action runs when the player backs out.
    /// </summary>
    public class OpenOutOfCurrencyPopupCommand : ICommand
    {
        private readonly CostConfig missingCurrency;
        private readonly RectTransform origin;
        private readonly string source;
        private readonly Action onCancelAction;

        public OpenOutOfCurrencyPopupCommand(CostConfig missingCurrency, RectTransform origin, string source, Action onCancelAction)
        {
            this.missingCurrency = missingCurrency;
            this.origin = origin;
            this.source = source;
            this.onCancelAction = onCancelAction;
        }

        [Inject] public PopupLoader PopupLoader { private get; set; }

        public void Execute()
        {
            PopupLoader.Load<OutOfCurrencyPopupRoot, OutOfCurrencyPopupController>(LoadSceneMode.Additive, true,
                controller => controller.Init(missingCurrency, origin, source, onCancelAction));
        }
    }
}
