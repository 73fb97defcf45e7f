using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HardReload;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Error
{
    /// <summary>
    /// The popup of the "Error" scene, shown by the global error handler once the game has stopped.
    /// A custom exception brings its own texts (e.g. "not connected"); any other error gets the
    /// "something went wrong" ones. Its button restarts the game through a hard reload.
    /// </summary>
    public class ErrorPopup : MonoBehaviour
    {
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Message;
        public TextMeshProUGUI ButtonText;
        public Button Button;

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        public void Show(Exception exception)
        {
            var customException = exception as CustomException ?? new CustomException(exception);
            Title.text = LocalisationService.GetText(customException.ExceptionTitleLocaKey);
            Message.text = LocalisationService.GetText(customException.ExceptionMessageLocaKey);
            ButtonText.text = LocalisationService.GetText(customException.ExceptionButtonLocaKey);
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(Restart);
            gameObject.SetActive(true);
        }

        private void Restart()
        {
            Button.onClick.RemoveAllListeners();
            SceneLoader.Load<HardReloadController>(typeof(HardReloadRoot), LoadSceneMode.Single).StartAndCatch();
        }
    }
}
