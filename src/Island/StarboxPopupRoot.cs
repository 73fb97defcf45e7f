/*
 * Holds the inspector references of the star box screen, grouped by the headers below, for its
 * controller to read and drive. Nothing here runs logic of its own. Each field is filled in the
 * scene, so a missing assignment stays null until the controller uses it. The two collections
 * start empty, so code walking them finds no entries rather than a null reference when none are
 * set.
 */
using System.Collections.Generic;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// The star box screen: the star box and the mastery box with their lids, counters and glows,
    /// the buttons to open them, and the slots the drawn cards land in.
    /// </summary>
    public class StarboxPopupRoot : FullScreenPopupSceneRoot<StarboxPopupRoot, StarboxPopupController>
    {
        [Header("Texts")]
        public TextMeshProUGUI HeadlineStar;
        public TextMeshProUGUI HeadlineMastery;
        public TextMeshProUGUI ButtonLabel_Collect;
        public TextMeshProUGUI ButtonLabel_OpenStar;
        public TextMeshProUGUI ButtonLabel_OpenMastery;
        public TextMeshProUGUI ButtonLabel_GetMore;

        [Header("Animators")]
        public Animator ScreenAnimator;
        public Animator CardContainerAnimator;

        [Header("Buttons")]
        public Button OpenStarboxButton;
        public Button OpenMasteryboxButton;
        public Button GetMoreButton;
        public CanvasGroup GetMoreButtonCanvasGroup;
        public Button DoneButton;
        public Button CloseButton;
        /// <summary>
        /// The boxes themselves take pointer-up events through these listeners, separately from the
        /// open buttons above.
        /// </summary>
        public PointerUpListener StarBoxButton;
        public PointerUpListener MasteryBoxButton;

        [Header("Boxes")]
        public RectTransform StarBoxLid;
        public RectTransform MasteryBoxLid;
        public StarboxCornerLabel StarBoxCornerLabel;
        public StarboxCornerLabel MasteryBoxCornerLabel;
        public TextMeshProUGUI StarBoxCounterLabel;
        public TextMeshProUGUI MasteryBoxCounterLabel;
        public Transform StarBoxGlow;
        public Transform MasteryBoxGlow;
        /// <summary>
        /// Initialised to an empty list, so a loop over the flare renderers does nothing when none
        /// are assigned.
        /// </summary>
        public List<ParticleSystemRenderer> FlareParticles = new List<ParticleSystemRenderer>();

        [Header("Cards")]
        public SpawnPool cardPool;
        /// <summary>
        /// Initialised to an empty array, so code counting the slots sees zero rather than null
        /// before any are assigned.
        /// </summary>
        public Transform[] CardSlots = new Transform[0];
    }
}
