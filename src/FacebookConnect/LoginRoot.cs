using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.FacebookConnect
{
    /// <summary>
    /// The title screen that offers to play with Facebook or as a guest.
    /// </summary>
    public class LoginRoot : SceneRoot<LoginRoot, LoginController>
    {
        public GameObject Buttons;
        public Button FacebookButton;
        public TextMeshProUGUI FacebookButtonText;
        public Button PlayButton;
        public TextMeshProUGUI PlayButtonText;
    }
}
