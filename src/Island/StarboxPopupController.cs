/*
 * Runs the full-screen popup where the player opens star boxes and mastery boxes and collects the
 * reward cards that come out of them. Init hides the HUD and tooltips, resets the views, displays
 * the popup and then calls Start, which wires the buttons, hides the island and starts one looping
 * lid-shake coroutine per box type. A box click goes through OnBoxOpen into OpenBox, which
 * consumes a box through a command, builds card controllers into cardViews and chains animator
 * steps until every card is flipped, with HUD updates frozen in between. cardViews, isInTransition
 * and the screen animator's parameters are shared state that UpdateButtonState, the shake loops,
 * Refresh and Close all read. Close flips any cards left, resumes HUD updates, dissolves the
 * cards, restores the island UI and disposes the controller.
 */
namespace Alsanor.Adv5.Island
{
	using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using DG.Tweening;
    using Alsanor.Adv5.Core;
    using Alsanor.Adv5.Hud;
    using Alsanor.Adv5.Services;
    using Alsanor.Adv5.Store;
    using Alsanor.Coroutines;
    using Coroutines = Alsanor.Coroutines;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.SceneManagement;
    using CurrencyType = Alsanor.Adv5.Services.CurrencyType;

    public class StarboxPopupController : FullScreenPopupSceneController<StarboxPopupController, StarboxPopupRoot>
    {
        #region Constants

        /// <summary>
        /// Offsets added to the main canvas sorting order, so cards (7) draw above the labels (6),
        /// which draw above the box lids (5).
        /// </summary>
        private const int SubCanvasSortingCards = 7;
        private const int SubCanvasSortingLid = 5;
        private const int SubCanvasSortingLabel = 6;
        /// <summary>
        /// Pool name of the particle effect spawned once per card when cards are dissolved.
        /// </summary>
        private const string StarboxDissolveParticles = "starbox_dissolve_particles";

        #endregion

        #region Fields
        
        /// <summary>
        /// Handles of running coroutines, kept so each can be disposed before it is restarted and
        /// when the popup closes or is disposed.
        /// </summary>
        private Future starBoxShakeController;
        private Future masteryBoxShakeController;
        /// <summary>
        /// The running open-box sequence; it is disposed before a new box opens and at the start of
        /// Close.
        /// </summary>
        private Future openBoxSequence;

        /// <summary>
        /// Last value passed to UpdateButtonState. Refresh reuses it, so a store purchase made
        /// mid-sequence does not unlock the buttons early.
        /// </summary>
        private bool isInTransition;

        /// <summary>
        /// Shake strength for DOShakePosition: 20 units on the Y axis only, so the lids only wiggle
        /// vertically.
        /// </summary>
        private readonly Vector3 LidShakeDirection = new Vector3(0, 20, 0);
        /// <summary>
        /// Controllers for the cards of the latest opened box. An empty list counts as "all
        /// flipped" in AllCardsFlipped.
        /// </summary>
        private readonly List<StarBoxCardController> cardViews = new List<StarBoxCardController>();

        /// <summary>
        /// Animator parameter names are hashed once so the per-call SetBool, SetInteger and GetBool
        /// lookups avoid string hashing.
        /// </summary>
        private static readonly int CornerPositionParameter = Animator.StringToHash("corner_position");
        private static readonly int LidOpenParameter = Animator.StringToHash("lid_open");
        private static readonly int BoxTypeParameter = Animator.StringToHash("box_type");
        private static readonly int ClosePopupTrigger = Animator.StringToHash("close_popup");
        private static readonly int ClosingPopupParameter = Animator.StringToHash("closing");
        private static readonly int GetCardsFromBoxTrigger = Animator.StringToHash("open_box");
        private static readonly int CardContainerResetTrigger = 
            Animator.StringToHash("reset");

        private static readonly int FromCornerParameter = Animator.StringToHash("from_corner");
        #endregion

        #region Services

        /// <summary>
        /// Services are injected through their setters and can only be read inside this class.
        /// </summary>
        [Inject]
        public StarBoxStateService StarBoxStateService { private get; set; }

        [Inject]
        public IslandUIController IslandUIController { private get; set; }

        [Inject]
        public HudController HudController { private get; set; }

        [Inject]
        public IslandTooltipsController IslandTooltipsController { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        [Inject]
        public HudViewControllerService HudViewControllerService { private get; set; }

        #endregion

        #region Set Localisation

        /// <summary>
        /// Both open buttons share a single "button_open" text, which is fetched once and assigned
        /// to both.
        /// </summary>
        private void SetLocalisation()
        {
            SceneRoot.HeadlineStar.text = LocalisationService.GetText("popup.starbox.headline_star");
            SceneRoot.HeadlineMastery.text = LocalisationService.GetText("popup.starbox.headline_mastery");
            SceneRoot.ButtonLabel_Collect.text =
                LocalisationService.GetText("popup.starbox.button_collect");
            var open = LocalisationService.GetText("popup.starbox.button_open");
            SceneRoot.ButtonLabel_OpenStar.text = open;
            SceneRoot.ButtonLabel_OpenMastery.text = open;
            SceneRoot.ButtonLabel_GetMore.text =
                LocalisationService.GetText("popup.starbox.button_getmore");
        }

        #endregion

        #region Init

        /// <summary>
        /// Init has no yield, so it is not an iterator: the steps before the return run as soon as
        /// it is called, and only the chained sequence waits until the returned enumerator is run.
        /// UpdateButtonState(true) keeps every button locked during the intro, and Start unlocks
        /// them only after the HUD is hidden, the parameterless Init has run, tooltips are hidden,
        /// a tenth of a second has passed and Display(origin) has finished.
        /// </summary>
        public IEnumerator Init(RectTransform origin)
        {
            AudioService.PlaySFX(AudioId.starbox_open_popup);
            ResetViewsAndAnimators();
            UpdateButtonState(true);
            UpdateAmountLabel();
            SetChildCanvasSortingOrder();
            SetLocalisation();

            return HudController.Hide()
                .ContinueWith(() => Init())
                .ContinueWith(() => IslandTooltipsController.Hide())
                .ContinueWith(
                    () => Coroutines.Coroutines.Yield<WaitForSeconds>(
                        AwaitConstants.WaitTenthSecond))
                .ContinueWith(() => Display(origin))
                .ContinueWith(Start);
        }
        #endregion

        #region SetupCanvas
        /// <summary>
        /// Child canvases are sorted relative to the main canvas, so their offsets must be applied
        /// again whenever the base order changes. Without this they would keep orders computed from
        /// the old value.
        /// </summary>
        public override void SetupCanvas(int sortingOrder)
        {
            base.SetupCanvas(sortingOrder);
            SetChildCanvasSortingOrder();
        }
        #endregion

        #region ResetViewsAndAnimators

        /// <summary>
        /// Returns the screen to its centred, not-closing animator state. It also moves the three
        /// buttons to the end of their sibling list, which in Unity UI draws them on top.
        /// ChangeButtonSorting reverses this while a box is opening.
        /// </summary>
        private void ResetViewsAndAnimators()
        {
            SetFlareActive(false);

            SceneRoot.ScreenAnimator.SetBool(CornerPositionParameter, false);
            SceneRoot.ScreenAnimator.SetBool(ClosingPopupParameter, false);

            SceneRoot.OpenStarboxButton.gameObject.SetActive(true);
            SceneRoot.OpenMasteryboxButton.transform.SetAsLastSibling();
            SceneRoot.OpenStarboxButton.transform.SetAsLastSibling();
            SceneRoot.GetMoreButton.transform.SetAsLastSibling();
        }
        #endregion

        #region Start

        /// <summary>
        /// Runs at the end of the Init chain. It hides the island, unlocks the buttons and sets the
        /// box type to -1, so no box counts as opening and both shake loops may fire. Old shake
        /// loops are disposed before the new ones start, so calling Start again does not leave
        /// duplicate loops running.
        /// </summary>
        private void Start()
        {
            AddListeners();
            InjectionFactory.Create<SetIslandVisibleCommand>(false, true).Execute();
            UpdateButtonState(false);
            SceneRoot.ScreenAnimator.SetInteger(BoxTypeParameter, -1);

            starBoxShakeController.SafeDispose();
            masteryBoxShakeController.SafeDispose();

            starBoxShakeController = Coroutines.Coroutines.Start(
                ShakeBoxLidController(BoxType.StarBox));
            masteryBoxShakeController = Coroutines.Coroutines.Start(
                ShakeBoxLidController(BoxType.MasteryBox));

            Track(TrackingId.StarBox, 
                TrackingValues.StarBox.UI, 
                TrackingValues.StarBox.OpenScreen);

            SetFlareActive(true);
        }
        #endregion

        #region SetChildCanvasSortingOrder

        /// <summary>
        /// Example: with a main order of 10, the lids get 15, and the corner labels and mastery
        /// counter get 16. The glow particle renderers take 11, 12, 13 and so on, star glow first,
        /// because the captured local is pre-incremented once per renderer.
        /// </summary>
        private void SetChildCanvasSortingOrder()
        {
            int mainCanvasSortingOrder = SceneRoot.Canvas.sortingOrder;

            SceneRoot.StarBoxLid.GetComponent<Canvas>().sortingOrder = mainCanvasSortingOrder + SubCanvasSortingLid;
            SceneRoot.StarBoxCornerLabel.GetComponent<Canvas>().sortingOrder = mainCanvasSortingOrder + SubCanvasSortingLabel;
            SceneRoot.MasteryBoxLid.GetComponent<Canvas>().sortingOrder = mainCanvasSortingOrder + SubCanvasSortingLid;
            SceneRoot.MasteryBoxCornerLabel.GetComponent<Canvas>().sortingOrder = mainCanvasSortingOrder + SubCanvasSortingLabel;

            SceneRoot.MasteryBoxCounterLabel.transform.parent.GetComponent<Canvas>().sortingOrder = mainCanvasSortingOrder + SubCanvasSortingLabel;
            SceneRoot.StarBoxGlow.GetComponentsInChildren<ParticleSystemRenderer>().ForEach(p => p.sortingOrder = ++mainCanvasSortingOrder);
            SceneRoot.MasteryBoxGlow.GetComponentsInChildren<ParticleSystemRenderer>().ForEach(p => p.sortingOrder = ++mainCanvasSortingOrder);
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Stops both shake loops and forgets the card controllers before the base class tears the
        /// popup down.
        /// </summary>
        public override void Dispose()
        {
            cardViews.Clear();

            starBoxShakeController.SafeDispose();
            masteryBoxShakeController.SafeDispose();

            base.Dispose();
        }

        #endregion

        #region AddListeners

        /// <summary>
        /// Each box can be opened both by releasing the pointer on its artwork and by its own open
        /// button; all four routes end in OnBoxOpen. The artwork listeners use an obsolete event,
        /// so that compiler warning is suppressed around them.
        /// </summary>
        protected override void AddListeners()
        {
            SceneRoot.DoneButton.onClick.AddListener(OnAutoCollect);
            SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
            SceneRoot.GetMoreButton.onClick.AddListener(OnGetMoreAction);

            #pragma warning disable 618
            SceneRoot.StarBoxButton.onPointerUp.AddListener(e => OnOpenStarBoxButton());
            SceneRoot.MasteryBoxButton.onPointerUp.AddListener(e => OnOpenMasteryBoxButton());
            #pragma warning restore 618

            SceneRoot.OpenStarboxButton.onClick.AddListener(OnOpenStarBoxButton);
            SceneRoot.OpenMasteryboxButton.onClick.AddListener(OnOpenMasteryBoxButton);
        }
        #endregion

        #region OnBoxOpenClicked

        private void OnOpenStarBoxButton()
        {
            OnBoxOpen((BoxType.StarBox));
        }

        private void OnOpenMasteryBoxButton()
        {
            OnBoxOpen((BoxType.MasteryBox));
        }

        /// <summary>
        /// Clicks are ignored when no box of that type is left. Otherwise every button is locked,
        /// and any previous open sequence is disposed before the new one starts, so only one
        /// sequence drives the animators at a time.
        /// </summary>
        private void OnBoxOpen(BoxType boxType)
        {
            if (StarBoxStateService.GetAmount(boxType) > 0)
            {
                UpdateButtonState(true);
                openBoxSequence.SafeDispose();
                openBoxSequence = OpenBox(boxType).StartAndCatch();
            }
        }
        #endregion

        #region OpenBox

        /// <summary>
        /// OpenBox also has no yield, so everything before the return runs immediately on the
        /// click. The state it sets first is the animator setup, the HUD freeze and the call to
        /// DissolveCards.
        /// </summary>
        private IEnumerator OpenBox(BoxType type)
        {
            ErrorAnalyticsService.AddBreadcrumb("open " + type);

            // True once an earlier box in this popup has already moved the screen to the corner.
            // The card container animator uses it to start its animation from that position.
            var wasInCorner = SceneRoot.ScreenAnimator.GetBool(CornerPositionParameter);
            SceneRoot.ScreenAnimator.SetInteger(BoxTypeParameter, (int)type);
            SceneRoot.CardContainerAnimator.SetInteger(BoxTypeParameter, (int)type);
            SceneRoot.CardContainerAnimator.SetBool(FromCornerParameter, wasInCorner);

            AudioId audioId = type == BoxType.StarBox
                ? AudioId.starbox_open_star
                : AudioId.starbox_open_mastery;

            // HUD counters are frozen while cards are shown. Each card adds its own amount when it
            // flips (OnCardFlipped), and the full resync happens only at the end of the
            // sequence.
            HudViewControllerService.PreventUpdates();

            // DissolveCards has no yield either, so the previous box's cards are dissolved and
            // cardViews is cleared right here. This happens before the consume command returns and
            // InitCardViews adds the new cards. Only its one-second wait is discarded.
            Coroutines.Coroutines.Start(DissolveCards());

            // Chain order: consume the box and build the cards, open the lid and play the sound,
            // close the lid after a quarter second, then move to the corner and trigger the cards.
            // Next it shows the starbox HUD, drops the buttons behind the cards and waits for the
            // "cards_open" state. After that it refreshes the counts, detaches the cards and
            // unlocks the buttons. With unflipped cards, that unlock enables only Done and Close.
            // Finally it waits for all flips, unlocks again to enable the open buttons, and
            // resumes the HUD.
            return InjectionFactory.Create<ConsumeStarBoxCommand>(type)
                .Execute()
                .OnComplete(InitCardViews)
                .ContinueWith(
                    () => SceneRoot.ScreenAnimator.SetBool(LidOpenParameter, true))
                .ContinueWith(
                    () => AudioService.PlaySFX(audioId))
                .ContinueWith(
                    () => Coroutines.Coroutines.Yield<WaitForSeconds>(
                        AwaitConstants.WaitQuaterSecond))
                .ContinueWith(
                    () => SceneRoot.ScreenAnimator.SetBool(LidOpenParameter, false))
                .ContinueWith(
                    () => SceneRoot.ScreenAnimator.SetBool(CornerPositionParameter, true))
                .ContinueWith(
                    () => SceneRoot.CardContainerAnimator.SetTrigger(GetCardsFromBoxTrigger))
                .ContinueWith(() =>
                {
                    // The HUD group is only displayed if it is not already current, which happens
                    // from the second box opened in the same popup onwards.
                    return HudController.CurrentHudType() ==
                        HudGroupType.StarboxPopup
                        ? Coroutines.Coroutines.Empty()
                        : HudController.Display(HudGroupType.StarboxPopup)
                            .Await();
                })     
                .ContinueWith(
                    () => Coroutines.Coroutines.Yield<WaitForSeconds>(
                        AwaitConstants.WaitQuaterSecond))
                .ContinueWith(
                    ChangeButtonSorting)
                .ContinueWith(
                    () => SceneRoot.CardContainerAnimator.WaitForStateBecomeActive("cards_open"))
                .ContinueWith(
                    UpdateAmountLabel)
                .ContinueWith(
                    DetachCards)
                .ContinueWith(
                    () => UpdateButtonState(false))
                .ContinueWith(
                    () => SceneRoot.CardContainerAnimator.SetTrigger(CardContainerResetTrigger))
                .ContinueWith(
                    () => SceneRoot.ScreenAnimator.SetInteger(BoxTypeParameter, -1))
                .ContinueWith(WaitForAllCardsFlipped)
                .ContinueWith(
                    () => UpdateButtonState(false))
                .ContinueWith(
                    () => HudViewControllerService.ContinueUpdates())
                .ContinueWith(
                    () => HudViewControllerService.UpdateAllResources(true));
        }

        #endregion

        #region OnAutoCollect

        /// <summary>
        /// Done is disabled at once so a second tap cannot restart the flips. Flipping every card
        /// then lets WaitForAllCardsFlipped in the open sequence finish.
        /// </summary>
        private void OnAutoCollect()
        {
            SceneRoot.DoneButton.interactable = false;
            FlipCards();
        }

        #endregion

        #region ChangeButtonSorting

        /// <summary>
        /// Each SetAsFirstSibling puts its button at index 0, which makes it draw beneath the rest.
        /// The resulting order is GetMore, OpenStarbox, OpenMastery, all under the cards.
        /// </summary>
        private void ChangeButtonSorting()
        {
            SceneRoot.OpenMasteryboxButton.transform.SetAsFirstSibling();
            SceneRoot.OpenStarboxButton.transform.SetAsFirstSibling();
            SceneRoot.GetMoreButton.transform.SetAsFirstSibling();
        }

        #endregion

        #region InitCardViews

        /// <summary>
        /// Card i goes into CardSlots[i], so there must be at least as many slots as cards. Each
        /// card canvas is placed 7 above the main canvas, over the lids and labels, and the
        /// controller receives the flip and dissolve callbacks.
        /// </summary>
        private void InitCardViews(StarBoxCard[] cards)
        {
            SortMostValuableCardToMiddle(cards);

            for (var i = 0; i < cards.Length; i++)
            {
                var card = cards[i];
                StarBoxCardView view = GetStarBoxCardView(card.Rarity);
                view.canvas.sortingOrder = SceneRoot.Canvas.sortingOrder + SubCanvasSortingCards;

                view.transform.SetParent(SceneRoot.CardSlots[i], false);
                view.transform.localPosition = Vector3.zero;
                view.gameObject.SetActive(true);

                var controller = InjectionFactory.Create<StarBoxCardController>();
                controller.Init(view, card, OnCardFlipped, OnCardDissolved);

                cardViews.Add(controller);
            }
        }

        /// <summary>
        /// Swaps the first card with the highest rarity into index 1. A strict comparison means the
        /// earliest card wins a tie. Example: rarities [3,1,5] give index 2, and the swap yields
        /// [3,5,1]. If no rarity is above 0, the index stays 0 and cards 0 and 1 are swapped. At
        /// least two cards are required, or cards[1] throws.
        /// </summary>
        private void SortMostValuableCardToMiddle(StarBoxCard[] cards)
        {
            // sort most value Card to the middle
            var heighestRarityInt = 0;
            var heighestRarityIndex = 0;
            for (var j = 0; j < cards.Length; j++)
            {
                if (((int)cards[j].Rarity) > heighestRarityInt)
                {
                    heighestRarityIndex = j;
                    heighestRarityInt = ((int)cards[j].Rarity);
                }
            }

            StarBoxCard tempCard = cards[1];
            cards[1] = cards[heighestRarityIndex];
            cards[heighestRarityIndex] = tempCard;
        }

        /// <summary>
        /// The pool key is "card_" plus the lowercased rarity name, so every rarity needs a pooled
        /// prefab under that name.
        /// </summary>
        private StarBoxCardView GetStarBoxCardView(Rarity type)
        {
            var card = SceneRoot.cardPool.Spawn("card_" + type.ToString().ToLower());

            return card.GetComponent<StarBoxCardView>();
        }
        
        /// <summary>
        /// Returns both the card view and its dissolve particles to the pool, parented under the
        /// pool's own transform.
        /// </summary>
        private void OnCardDissolved(StarBoxCardView view, ParticlePlayground.PlaygroundParticlesC particles)
        {
            SceneRoot.cardPool.Despawn(particles.transform, SceneRoot.cardPool.transform);
            SceneRoot.cardPool.Despawn(view.transform, SceneRoot.cardPool.transform);
        }

        /// <summary>
        /// Maps a flipped reward to its HUD counter. Energy rewards go to the energy counter, and
        /// coin or diamond currency rewards go to the matching counter. Any other reward leaves
        /// hudViewController null and updates nothing. The amount is pushed into the counter
        /// directly, so the counter still changes while OpenBox has HUD updates frozen.
        /// </summary>
        private void OnCardFlipped(RewardController rewardController)
        {
            IHudViewController hudViewController = null;

            if(rewardController is EnergyRewardController)
                hudViewController = HudViewControllerService.GetController(ResourceType.Energy);
            if (rewardController is CurrencyRewardController)
            {
                var currencyReward = rewardController as CurrencyRewardController;

                switch (currencyReward.Type)
                {
                    case CurrencyType.Coins:
                        hudViewController = 
                            HudViewControllerService.GetController(ResourceType.Coin);
                        break;
                    case CurrencyType.Diamonds:
                        hudViewController = 
                            HudViewControllerService.GetController(ResourceType.Diamond);
                        break;
                }
            }

            if (hudViewController != null)
            {
                hudViewController.ForceUpdateResource(rewardController.Amount);
                hudViewController.FlashIcon(true);
                hudViewController.FlashIcon(false);
            }
        }

        #endregion

        #region UpdateAmountLabel

        /// <summary>
        /// The centre counter and the corner label of each box show the same count, and a box's
        /// glow is shown only while at least one box of that type is left.
        /// </summary>
        private void UpdateAmountLabel()
        {
            int masteryBox = StarBoxStateService.GetAmount(BoxType.MasteryBox);
            int starBox = StarBoxStateService.GetAmount(BoxType.StarBox);

            SceneRoot.StarBoxCounterLabel.text =
                SceneRoot.StarBoxCornerLabel.Text.text = starBox.ToString();
            SceneRoot.MasteryBoxCounterLabel.text =
                SceneRoot.MasteryBoxCornerLabel.Text.text = masteryBox.ToString();

            SceneRoot.StarBoxGlow.gameObject.SetActive(starBox > 0);
            SceneRoot.MasteryBoxGlow.gameObject.SetActive(masteryBox > 0);
        }
        #endregion

        #region DetachCards

        /// <summary>
        /// Runs after the card container reaches "cards_open" and before its reset trigger fires.
        /// </summary>
        private void DetachCards()
        {
            foreach (var card in cardViews)
            {
                card.ChangeParent();
            }
        }

        #endregion

        #region DissolveCards

        /// <summary>
        /// No yield here either: the cards are dissolved and the list is cleared when this is
        /// called. The returned one-second wait only delays whatever is chained after it. Each card
        /// gets its own spawned particle system, and an empty list returns an empty coroutine at
        /// once.
        /// </summary>
        private IEnumerator DissolveCards()
        {
            if (cardViews.Any())
            {
                for (var i = 0; i < cardViews.Count; i++)
                {
                    var card = cardViews[i];
                    var particleSystem = SceneRoot.cardPool.Spawn(StarboxDissolveParticles);
                    
                    card.Dissolve(particleSystem.GetComponent<ParticlePlayground.PlaygroundParticlesC>());
                }

                cardViews.Clear();

                return Coroutines.Coroutines
                    .Yield<WaitForSeconds>(AwaitConstants.WaitOneSecond);
            }
            
            return Coroutines.Coroutines.Empty();
        }
        #endregion

        #region FlipCards

        /// <summary>
        /// Flips only the unflipped cards, each delayed by 0.1 seconds times its list index. For
        /// example, cards 0, 1 and 2 start at 0, 0.1 and 0.2 seconds. The collect-all sound plays
        /// once if anything flipped. The result tells Close whether it must wait for the flips.
        /// </summary>
        private bool FlipCards()
        {
            var flippingStarted = false;
            for (var i = 0; i < cardViews.Count; i++)
            {
                if (!cardViews[i].FlippingComplete)
                {
                    flippingStarted = true;
                    cardViews[i].Flip(i * 0.1f);
                }
            }

            if (flippingStarted)
            {
                AudioService.PlaySFX(AudioId.starbox_card_collect_all);
            }
            return flippingStarted;
        }
        #endregion

        #region OnGetMoreAction

        /// <summary>
        /// Opens the store additively on its starbox category, passing the get-more button's rect
        /// and a close callback that refreshes this popup.
        /// </summary>
        private void OnGetMoreAction()
        {
            PopupLoader.Load<StorePopupRoot, StorePopupController>(
                LoadSceneMode.Additive, true,
                controller => controller.Init(
                    StoreCategory.Starbox,
                    SceneRoot.GetMoreButton.GetComponent<RectTransform>(),
                    OnStarboxStoreCloseAction, PopupSource.StarboxPopup),
                    false);
        }

        private void OnStarboxStoreCloseAction()
        {
            Refresh();
        }
        #endregion

        #region OnCloseAction
        protected override void OnCloseAction()
        {
            Close().StartAndCatch();
        }

        /// <summary>
        /// Everything is locked first, including the back button. If any flips started, Close waits
        /// one second so their amounts reach the HUD before it resumes and resyncs all resources.
        /// It then dissolves the cards, turns the flares off, hides the popup, restores the island
        /// and disposes.
        /// </summary>
        private IEnumerator Close()
        {
            // The running open sequence is stopped first, so it cannot re-enable buttons after
            // closing has begun. The HUD updates it froze are resumed once the cards flipped here
            // have added their amounts.
            openBoxSequence.SafeDispose();

            UpdateButtonState(true);

            var flippingActive = FlipCards();
            var flippingActiveCoroutines = !flippingActive
                ? Coroutines.Coroutines.Empty()
                : Coroutines.Coroutines
                    .Yield<WaitForSeconds>(AwaitConstants.WaitOneSecond);

            return flippingActiveCoroutines
                .ContinueWith(() =>
                {
                    HudViewControllerService.ContinueUpdates();
                    HudViewControllerService.UpdateAllResources(true);
                })
                .ContinueWith(DissolveCards)
                .ContinueWith(() =>
                {
                    SetFlareActive(false);
                    Hide();
                })
                .ContinueWith(UpdateIslandUI)
                .ContinueWith(Dispose);
        }

        /// <summary>
        /// Reverses what Start hid: island notifications, side UI, tooltips, the island HUD group
        /// and the island itself.
        /// </summary>
        private void UpdateIslandUI()
        {
            IslandUIController.UpdateStarboxNotifications();
            IslandUIController.UpdateShopNotifications();
            IslandUIController.UpdatePhotobookButton();
            IslandUIController.ShowSideUI();

            IslandTooltipsController.Display();
            HudController.Display(HudGroupType.Island);
            InjectionFactory.Create<SetIslandVisibleCommand>(true).Execute();
        }
        #endregion

        #region UpdateButtonState

        /// <summary>
        /// The ternaries parse as (isInTransition || count &lt;= 0) ? false : cardsFlipped.
        /// Example: not in transition, star count 2, mastery count 0, no unflipped cards: Done is
        /// off, OpenStar on, OpenMastery off, GetMore on. While cards are still face down, Done and
        /// Close are the only enabled buttons. GetMore depends only on the mastery count.
        /// </summary>
        private void UpdateButtonState(bool isInTransition)
        {
            this.isInTransition = isInTransition;

            int masteryBox = StarBoxStateService.GetAmount(BoxType.MasteryBox);
            int starBox = StarBoxStateService.GetAmount(BoxType.StarBox);

            var cardsFlipped = AllCardsFlipped();

            SceneRoot.DoneButton.interactable = 
                !isInTransition && (!cardsFlipped);

            SceneRoot.OpenStarboxButton.interactable = SceneRoot.StarBoxButton.enabled =
                isInTransition || (starBox <= 0) ? false : cardsFlipped;

            SceneRoot.OpenMasteryboxButton.interactable = SceneRoot.MasteryBoxButton.enabled =
                isInTransition || (masteryBox <= 0) ? false : cardsFlipped;

            SceneRoot.GetMoreButton.interactable =
                !isInTransition && masteryBox <= 0 ? cardsFlipped : false;

            SceneRoot.CloseButton.interactable = !isInTransition;

            UpdateButtonVisibility();
            isBackButtonActive = !isInTransition;
        }

        #region UpdateButtonVisibility

        /// <summary>
        /// GetMore and the mastery open button trade places. GetMore is visible and clickable only
        /// at a mastery count of 0, and the mastery button is shown only above 0.
        /// </summary>
        private void UpdateButtonVisibility()
        {
            int masteryBox = StarBoxStateService.GetAmount(BoxType.MasteryBox);

            SceneRoot.GetMoreButtonCanvasGroup.alpha = masteryBox != 0 ? 0 : 1;
            SceneRoot.GetMoreButtonCanvasGroup.blocksRaycasts = masteryBox==0;
            SceneRoot.OpenMasteryboxButton.gameObject.SetActive(masteryBox > 0);

        }
        #endregion

        #endregion

        #region SetFlareActive
        /// <summary>
        /// Only the renderers are switched, so the flare and glow systems are hidden or shown
        /// rather than stopped or restarted.
        /// </summary>
        private void SetFlareActive(bool value)
        {
            foreach (var flare in SceneRoot.FlareParticles)
                flare.enabled = value;

            SceneRoot.StarBoxGlow.GetComponentsInChildren<ParticleSystemRenderer>().ForEach(p => p.enabled = value);
            SceneRoot.MasteryBoxGlow.GetComponentsInChildren<ParticleSystemRenderer>().ForEach(p => p.enabled = value);
        }
        #endregion

        #region ShakeBoxLid

        /// <summary>
        /// The loop never ends by itself and stops only when its handle is disposed. Every 2 to 6
        /// seconds it shakes the lid if boxes remain, the scene root still exists, no lid is open
        /// and this box is not the one being opened.
        /// </summary>
        private IEnumerator ShakeBoxLidController(BoxType type)
        {
            while (true)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range
                    (2f, 6f));

                var amount = StarBoxStateService.GetAmount(type);
                if (amount > 0 && SceneRoot != null &&
                    !SceneRoot.ScreenAnimator.GetBool(LidOpenParameter) &&
                    SceneRoot.ScreenAnimator.GetInteger(BoxTypeParameter) != (int)type)
                {
                    ShakeBox(type);
                }
            }
        }

        /// <summary>
        /// The lid is shaken for 1 second with 10 vibrations and a randomness of 50, and the star
        /// and mastery boxes each play their own wiggle sound.
        /// </summary>
        private void ShakeBox(BoxType type)
        {
            if (type == BoxType.StarBox)
            {
                AudioService.PlaySFX(AudioId.starbox_wiggle_starbox);
                SceneRoot.StarBoxLid.DOShakePosition(
                    1f, LidShakeDirection, 10, 50f);
            }
            else
            {
                AudioService.PlaySFX(AudioId.starbox_wiggle_five_starbox);
                SceneRoot.MasteryBoxLid.DOShakePosition(
                    1f, LidShakeDirection, 10, 50f);
            }
        }

        #endregion

        #region Tracking

        /// <summary>
        /// Each event carries the current star box and mastery box counts alongside the interaction
        /// type and user action.
        /// </summary>
        private void Track(string callId, string iType, string userAction)
        {
            var dict = new Dictionary<string, object>()
            {
                {TrackingKeys.StarBox.IType, iType},
                {TrackingKeys.StarBox.UserAction, userAction},
                {TrackingKeys.Purchase.E1, StarBoxStateService.GetAmount(BoxType.StarBox)},
                {TrackingKeys.Purchase.E2, StarBoxStateService.GetAmount(BoxType.MasteryBox)}
            };

            TrackingService.Track(callId, dict);
        }

        #endregion

        #region Wait for all Cards flipped

        /// <summary>
        /// Polls once per frame. It returns at once when cardViews is empty, because All is true
        /// for an empty list.
        /// </summary>
        private IEnumerator WaitForAllCardsFlipped()
        {
            while (!AllCardsFlipped())
                yield return null;
        }

        private bool AllCardsFlipped()
        {
            return cardViews.All(card => card.FlippingComplete);
        }
        #endregion

        #region ReOpen Popup

        /// <summary>
        /// Called when the store closes. It reuses the stored transition flag so a purchase cannot
        /// unlock the buttons mid-sequence. The starbox HUD is shown again only if the screen has
        /// already moved to the corner.
        /// </summary>
        public void Refresh()
        {
            UpdateAmountLabel();
            UpdateButtonState(isInTransition);

            if (SceneRoot.ScreenAnimator.GetBool(CornerPositionParameter))
            {
                HudController.Display(HudGroupType.StarboxPopup);
            }
        }

        #endregion
    }
}
