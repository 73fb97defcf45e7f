/*
 * Holds the scene references that the update popup controller drives: text fields and buttons, the
 * blurred backdrop and its snapshot settings, the extra cameras and canvases layered beneath the
 * main canvas, the character mount and the particle renderer.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.ForceUpdate
{
    public class UpdatePopupRoot : SceneRoot<UpdatePopupRoot, UpdatePopupController>
    {
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public TextMeshProUGUI ConfirmText;
        public Button ConfirmButton;
        public Button CloseButton;

        public PointerListener Background;
        public BlurredRawImage Blur;

        public BlurCameraSnapshotSettings BlurSettings;

        public Canvas BackgroundCanvas;
        public Camera BackgroundCamera;
        public Canvas BlurCanvas;
        public Camera BlurCamera;
        public Camera CharacterCamera;
        public Transform CharacterContainer;
        public ParticleSystemRenderer ParticleRenderer;

        public TextMeshProUGUI SbsUserIdText;
    }
}
