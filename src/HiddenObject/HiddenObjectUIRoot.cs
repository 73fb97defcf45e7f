using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The game UI over the scene: the list of items to find, the bonus bar, the hint and pause
    /// buttons, the chest drawer, the text that pops up at a find and the mark of a missed tap.
    /// </summary>
    public class HiddenObjectUIRoot : SceneRoot<HiddenObjectUIRoot, HiddenObjectUIController>
    {
        public GameObject UIContainer;
        public Animator UIAnimator;
        public ItemNameView[] ItemNames;
        public BonusBarView BonusBar;
        public HintButtonView HintButton;
        public Button PauseButton;
        public DrawerView Drawer;
        public Transform CollectedItemTextPrototype;
        public Transform CollectedItemTextContainer;
        public SpriteRenderer ChestPrefab;
        public SpriteLibrary ChestsSpriteLibrary;
        public RectTransform MissedTouchIcon;
        public Animator MissedTouchAnimator;
    }
}
