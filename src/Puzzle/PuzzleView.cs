using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Puzzle
{
    /// <summary>
    /// The jigsaw of a photobook photo: the board the pieces lie on, where they start, the solved
    /// photo, the blurred backdrop and the reward shown when it is done.
    /// </summary>
    public class PuzzleView : MonoBehaviour
    {
        public Canvas Canvas;
        public Transform PuzzleBoard;
        public RectTransform PuzzlePreviewArea;
        public Transform[] StartPositions = new Transform[0];
        public PuzzleTemplateLibrary TemplateLibrary;
        public PuzzlePieceView PuzzlePieceView;
        public TouchInteractionReceiver TouchInteractionReceiver;

        public Image CompletedPhoto;
        public PointerListener PuzzleCompleteListener;
        public ParticleSystem PuzzleCompleteEffect;
        public Button CloseButton;

        public RawImage BlurredBackground;
        public BlurCameraSnapshotSettings BlurredBackgroundSettings = new BlurCameraSnapshotSettings();

        public Canvas RewardViewCanvas;
        public Button ClaimRewardButton;
    }
}
