using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Loading
{
    /// <summary>
    /// The loading screen. It outlives the scenes loaded in place of others, so it can cover the
    /// switch from one to the next.
    /// </summary>
    [RequireComponent(typeof(DontDestroyOnLoad))]
    public class LoadingRoot : SceneRoot<LoadingRoot, LoadingController>
    {
        public CanvasGroup RootCanvasGroup;
        public GameObject ProgressContainer;
        public Image ProgressBar;
        public TextMeshProUGUI LoadingText;
        public TextMeshProUGUI SbsIdText;
    }
}
