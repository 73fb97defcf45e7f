/*
 * Runs a drag-and-drop jigsaw on a view. Init puts the texture on the piece material, picks a
 * template with the requested piece count, clones one piece view per template piece at shuffled
 * start positions, gives each piece its own container, and shows the board shrunk at the preview
 * area. StartPuzzle blurs the background, grows the board to full size and hooks the drag
 * handlers. Dragging moves the container under the pointer, and releasing it tests its pieces
 * against their connected neighbours, merging containers on a match. When one container remains,
 * the completion sequence raises OnPuzzleComplete and shows the reward canvas; InitCompleteMode
 * instead shows an already finished photo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Debug = UnityEngine.Debug;

namespace Alsanor.Adv5.Puzzle
{
    public class PuzzleController : IDisposable
    {
        /// <summary>
        /// Largest distance, in world units, between where a neighbour is and where it should sit
        /// relative to the released piece for the two to snap together; see IsMatch.
        /// </summary>
        private const float MatchingThreshold = 50f;
        private const float TweenDuration = 0.3f;
        /// <summary>
        /// Board scale in preview mode, used both when ShowPreviewPosition places the board at once
        /// and when AnimateToPreviewPosition tweens it there.
        /// </summary>
        private const float PreviewScaleFactor = 0.45f;
        /// <summary>
        /// With CompletePhotoRotation, gives the finished photo an enlarged, tilted look in
        /// preview; AnimateToPuzzlePosition tweens both back to scale one and no rotation.
        /// </summary>
        private const float CompletePhotoScale = 1.3f;
        public static readonly int PuzzleSortingOrderOffset = 20;

        private readonly Vector3 CompletePhotoRotation = new Vector3(0f, 0f, 4f);
        /// <summary>
        /// Fully transparent white, so BlurBackground can fade the blurred background in from
        /// nothing to the configured tint.
        /// </summary>
        private readonly Color blurStartColor = new Color(1f, 1f, 1f, 0f);
        /// <summary>
        /// Opaque grey that the background fades to when the puzzle is completed.
        /// </summary>
        private readonly Color completeColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        /// <summary>
        /// Both events start as empty delegates so they can be raised without a null check; Dispose
        /// resets them, which drops every outside subscriber.
        /// </summary>
        public event Action<string> OnPuzzleComplete = delegate { };
        public event Action Close = delegate { };

        private string puzzleId;
        private PuzzleTemplate template;
        /// <summary>
        /// Maps each cloned piece view to its controller, so the renderer hit in OnBeginDrag can be
        /// turned into the piece to drag.
        /// </summary>
        private Dictionary<PuzzlePieceView, PuzzlePieceViewController> pieceViewControllerLookup;
        /// <summary>
        /// Containers in draw order, lowest first, so the last entry is drawn on top. ApplySorting
        /// drops empty containers, so a count of one means every piece has been joined.
        /// </summary>
        private List<PuzzlePieceContainerController> sortedPieceContainers;
        
        /// <summary>
        /// Set in OnBeginDrag only when a piece was hit and cleared in OnDragEnd; while null, drag
        /// moves and releases are ignored.
        /// </summary>
        private PuzzlePieceViewController selectedPiece;
        private readonly PuzzleView puzzleView;
        /// <summary>
        /// Fetched or added lazily by BlurBackground and disposed when leaving puzzle mode or on
        /// Dispose.
        /// </summary>
        private BlurredRawImage backgroundImage;

        /// <summary>
        /// Makes the pieces' scatter animation play once per Init; InitCompleteMode sets it so no
        /// scatter runs at all.
        /// </summary>
        private bool InitialPushDone = false;

        public PuzzleController(PuzzleView view)
        {
            pieceViewControllerLookup = new Dictionary<PuzzlePieceView, PuzzlePieceViewController>();
            sortedPieceContainers = new List<PuzzlePieceContainerController>();
            puzzleView = view;
        }

        [Inject]
        public EventSystemService EventSystemService { private get; set;}

        [Inject]
        public InjectionFactory InjectionFactory { get; set; }

        [Inject]
        public AudioService AudioService { private get; set; }

        /// <summary>
        /// Must run before StartPuzzle. Dispose's RemoveAllListeners is what removes the close
        /// listener added here.
        /// </summary>
        public void Init(Texture2D texture, string puzzleId, int pieceCount)
        {
            this.puzzleId = puzzleId;

            InitialPushDone = false;
            puzzleView.gameObject.SetActive(true);
            puzzleView.PuzzleBoard.localScale = Vector3.one;
            puzzleView.PuzzleBoard.localPosition = Vector3.zero;
            puzzleView.CompletedPhoto.gameObject.SetActive(false);
            puzzleView.RewardViewCanvas.gameObject.SetActive(false);
            puzzleView.CompletedPhoto.gameObject.SetActive(false);
            puzzleView.TouchInteractionReceiver.gameObject.SetActive(false);
            puzzleView.BlurredBackground.enabled = false;
            puzzleView.CloseButton.onClick.AddListener(OnClose);
            
            // Order matters: the texture is set on the template view before pieces are cloned from
            // it, the template decides how many pieces and start positions are created, and the
            // board is placed only after the pieces exist.
            InitPuzzleImage(texture);
            InitPuzzleTemplate(pieceCount);
            InitPuzzlePieceControllers();
            ShowPreviewPosition();
        }

        /// <summary>
        /// Shows a finished photo instead of playable pieces: drag handlers are removed, and a
        /// click on the touch receiver closes the view once ShowCompletePuzzle activates it. The
        /// photo fades in from transparent to white over 0.2 seconds at its native size.
        /// </summary>
        public void InitCompleteMode(Sprite sprite)
        {
            InitialPushDone = true;
            RemovePuzzleListeners();
            puzzleView.PuzzleBoard.gameObject.SetActive(true);
            puzzleView.CloseButton.gameObject.SetActive(false);
            puzzleView.RewardViewCanvas.gameObject.SetActive(false);
            puzzleView.TouchInteractionReceiver.gameObject.SetActive(false);
            puzzleView.TouchInteractionReceiver.OnPointerClickAction += CloseFromCompleteMode;
            puzzleView.CloseButton.onClick.AddListener(OnClose);
            puzzleView.CompletedPhoto.gameObject.SetActive(true);
            puzzleView.CompletedPhoto.sprite = sprite;
            puzzleView.CompletedPhoto.SetNativeSize();
            puzzleView.CompletedPhoto.Alpha(0f);
            puzzleView.CompletedPhoto.DOColor(Color.white, 0.2f);
            ShowPreviewPosition();
        }

        private void CloseFromCompleteMode(PointerEventData pointerEventData)
        {
            Close();
        }

        private void OnClose()
        {
            Close();
        }

        /// <summary>
        /// Lowers the drag threshold factor to 0.01 so drags begin after very little pointer
        /// movement; Dispose restores it with ResetDragThreshold.
        /// </summary>
        public void StartPuzzle()
        {
            puzzleView.PuzzleBoard.gameObject.SetActive(false);
            BlurBackground();
            puzzleView.PuzzleBoard.gameObject.SetActive(true);
            EnterPuzzleMode();
            EventSystemService.SetDragThresholdFactor(0.01f);
            AddPuzzleListeners();
        }

        /// <summary>
        /// Complete-mode counterpart of StartPuzzle; turning off raycastTarget stops the photo from
        /// catching pointer events, and EnterPreviewMode turns it back on.
        /// </summary>
        public void ShowCompletePuzzle()
        {
            puzzleView.TouchInteractionReceiver.gameObject.SetActive(true);
            puzzleView.CompletedPhoto.raycastTarget = false;
            puzzleView.CompletedPhoto.gameObject.SetActive(false);
            BlurBackground();
            puzzleView.CompletedPhoto.gameObject.SetActive(true);
            EnterPuzzleMode();
        }

        private void EnterPuzzleMode()
        {
            puzzleView.CloseButton.gameObject.SetActive(true);
            // From() makes the close button's parent grow from scale 0.2 up to its current scale
            // over 0.2 seconds.
            puzzleView.CloseButton.transform.parent.DOScale(0.2f, 0.2f).From();
            puzzleView.TouchInteractionReceiver.gameObject.SetActive(true);
            AnimateToPuzzlePosition();
        }

        /// <summary>
        /// Leaves puzzle mode without removing pieces or containers, so the same puzzle can be
        /// entered again with StartPuzzle.
        /// </summary>
        public void EnterPreviewMode()
        {
            RemovePuzzleListeners();
            puzzleView.CloseButton.gameObject.SetActive(false);
            puzzleView.PuzzleCompleteEffect.gameObject.SetActive(false);
            puzzleView.RewardViewCanvas.gameObject.SetActive(false);
            puzzleView.CompletedPhoto.raycastTarget = true;
            puzzleView.TouchInteractionReceiver.gameObject.SetActive(false);
            backgroundImage.SafeDispose();
        }

        /// <summary>
        /// Reuses a BlurredRawImage already on the background object and only adds one when none
        /// exists; only an added one gets Init with the view's blur settings.
        /// </summary>
        private void BlurBackground()
        {
            if (backgroundImage == null)
            {
                backgroundImage = puzzleView.BlurredBackground.gameObject.GetComponent<BlurredRawImage>();
                if (backgroundImage == null)
                {
                    backgroundImage = puzzleView.BlurredBackground.gameObject.AddComponent<BlurredRawImage>();
                    backgroundImage.Init(puzzleView.BlurredBackgroundSettings);
                }
            }

            backgroundImage.Blur();
            puzzleView.BlurredBackground.color = blurStartColor;
            // The background starts transparent and reaches the configured tint over 0.2 seconds.
            puzzleView.BlurredBackground.DOColor(puzzleView.BlurredBackgroundSettings.TintColor, 0.2f);
        }

        /// <summary>
        /// Unhooks every listener this class added, disposes the containers and the blur, and hides
        /// the view. EventSystemService must already be injected, as it is used first.
        /// </summary>
        public void Dispose()
        {
            EventSystemService.ResetDragThreshold();
            puzzleView.PuzzleCompleteListener.onClick.RemoveAllListeners();
            puzzleView.TouchInteractionReceiver.OnPointerClickAction -= CloseFromCompleteMode;
            puzzleView.CloseButton.onClick.RemoveAllListeners();
            RemovePuzzleListeners();
            ClearPieceContainers();
            pieceViewControllerLookup.Clear();
            sortedPieceContainers.Clear();
            puzzleView.gameObject.SetActive(false);
            backgroundImage.SafeDispose();
            OnPuzzleComplete = delegate { };
            Close = delegate { };
        }

        private void InitPuzzleImage(Texture2D texture)
        {
            var material = puzzleView.PuzzlePieceView.Renderer.sharedMaterial;
            material.SetTexture("_MainTex", texture);
        }

        private void InitPuzzleTemplate(int pieceCount)
        {
            template = PickPuzzleTemplate(pieceCount);
        }

        private void InitPuzzlePieceControllers()
        {
            int startSortingOrder = puzzleView.Canvas.sortingOrder + 1;
            // Returns exactly template.PieceCount shuffled positions and the loop takes one per
            // piece, so the template cannot hold more pieces than its PieceCount.
            List<Transform> startPositions = PickStartPositions();

            Dictionary<PuzzlePiece, PuzzlePieceViewController> pieceControllers =
                new Dictionary<PuzzlePiece, PuzzlePieceViewController>();

            // Creates every controller and container first; connections are resolved in the second
            // loop because a piece may refer to pieces not yet created.
            foreach (PuzzlePiece piece in template.Pieces)
            {
                Vector3 position = startPositions.Pop().position;
                PuzzlePieceViewController controller = CreatePuzzlePiece(piece, position, startSortingOrder);
                pieceControllers.Add(piece, controller);
                CreatePuzzlePieceContainer(controller);
            }

            foreach (PuzzlePiece piece in template.Pieces)
            {
                // Turns a connection id into a controller through the template; the id must
                // resolve to a piece created in the first loop, or the dictionary lookup fails.
                PuzzlePieceViewController mapPieceId(int id) => pieceControllers[template.GetPuzzlePiece(id)];
                pieceControllers[piece].SetupConnectedPieces(piece.Connections.Select(mapPieceId));
            }

            ApplySorting();
        }

        /// <summary>
        /// startPosition is a Vector2, so the z of the start transform's position is dropped when
        /// it is passed in.
        /// </summary>
        private PuzzlePieceViewController CreatePuzzlePiece(PuzzlePiece piece, Vector2 startPosition,
            int sortingOrder)
        {
            PuzzlePieceViewController controller = InjectionFactory.Create<PuzzlePieceViewController>();

            PuzzlePieceView view = puzzleView.PuzzlePieceView.CloneInHierarchy();
            view.name = "piece_" + piece.Id;
            controller.Init(piece, view, startPosition, sortingOrder);
            // The cloned view is the key that OnBeginDrag later looks up from a raycast hit.
            pieceViewControllerLookup.Add(view, controller);

            return controller;
        }

        /// <summary>
        /// Every piece starts in a container of its own, attached at its start position; containers
        /// only merge later through matches.
        /// </summary>
        private void CreatePuzzlePieceContainer(PuzzlePieceViewController controller)
        {
            PuzzlePieceContainerController pieceContainer = InjectionFactory.Create<PuzzlePieceContainerController>();
            pieceContainer.Init(puzzleView.PuzzleBoard);
            pieceContainer.AttachPiece(controller, controller.StartPosition);
            sortedPieceContainers.Add(pieceContainer);
        }

        private void AddPuzzleListeners()
        {
            puzzleView.TouchInteractionReceiver.OnBeginDragAction += OnBeginDrag;
            puzzleView.TouchInteractionReceiver.OnDragAction += OnDrag;
            puzzleView.TouchInteractionReceiver.OnEndDragAction += OnDragEnd;
        }

        /// <summary>
        /// Removing handlers that were never added has no effect, so this is called freely from
        /// preview mode, complete mode, completion and Dispose.
        /// </summary>
        protected void RemovePuzzleListeners()
        {
            if (puzzleView != null)
            {
                puzzleView.TouchInteractionReceiver.OnBeginDragAction -= OnBeginDrag;
                puzzleView.TouchInteractionReceiver.OnDragAction -= OnDrag;
                puzzleView.TouchInteractionReceiver.OnEndDragAction -= OnDragEnd;
            }
        }

        private void OnBeginDrag(PointerEventData pointerEventData)
        {
            Camera cam = puzzleView.Canvas.worldCamera;
            Vector2 screenPosition = pointerEventData.position;

            // Collects every mesh renderer under the touch, highest sorting order first, and keeps
            // the first one carrying a PuzzlePieceView, so the topmost of overlapping pieces is
            // grabbed.
            MeshRenderer hit = cam.ComponentsAtTouch3D<MeshRenderer>(screenPosition)
                .OrderByDescending(renderer => renderer.sortingOrder)
                .FirstOrDefault(t => t.GetComponent<PuzzlePieceView>());
            if (hit != null)
            {
                PuzzlePieceView pieceView = hit.GetComponent<PuzzlePieceView>();
                selectedPiece = pieceViewControllerLookup[pieceView];
                Vector3 pos = ScreenToWorldPosition(screenPosition);
                // The grab point goes to the container, and SortToTop then lifts the whole
                // container above all others.
                selectedPiece.Container.SetOffset(pos);
                SortToTop(selectedPiece.Container);
            }
        }

        private void OnDrag(PointerEventData pointerEventData)
        {
            if (selectedPiece != null)
            {
                Vector3 pos = ScreenToWorldPosition(pointerEventData.position);
                // The piece's container is moved rather than the piece alone.
                selectedPiece.Container.SetWorldPosition(pos);
            }
        }

        private void OnDragEnd(PointerEventData pointerEventData)
        {
            if (selectedPiece != null)
            {
                CheckPieceContainerForMatch(selectedPiece.Container);
                // Cleared so a later drag that hits no piece leaves nothing selected.
                selectedPiece = null;
            }
        }

        private Vector3 ScreenToWorldPosition(Vector2 screenPos)
        {
            var ray = puzzleView.Canvas.worldCamera.ScreenPointToRay(screenPos);
            // Intersects the camera ray with the plane at the view's z: t = (viewZ − origin.z) /
            // direction.z. For origin z −10, direction z 1 and view z 0, t is 10, giving the point
            // ten direction lengths along the ray.
            return ray.origin + (puzzleView.transform.position.z - ray.origin.z) / ray.direction.z * ray.direction;
        }

        /// <summary>
        /// Tests each piece of the released container against each of its connected neighbours. On
        /// the first match the piece is attached to the neighbour's container, offset by
        /// deltaPosition, and that container is lifted to the top.
        /// </summary>
        private void CheckPieceContainerForMatch(PuzzlePieceContainerController container)
        {
            foreach (PuzzlePieceViewController pieceController in container.AttachedPieces)
            {
                foreach (PuzzlePieceViewController other in pieceController.Connections)
                {
                    if (IsMatch(pieceController, other, out var deltaPosition))
                    {
                        other.Container.AttachPiece(pieceController, deltaPosition);
                        SortToTop(other.Container);
                        AudioService.PlaySFX(AudioId.photobook_match_puzzle_pieces);
                        // Relies on SortToTop's ApplySorting having already removed the emptied
                        // container from the list.
                        if (IsPuzzleFinished())
                        {
                            AudioService.PlaySFX(AudioId.photobook_puzzle_done);
                            PuzzleComplete();
                        }
                        // Stops after the first merge, so one release joins at most one pair and
                        // the loops don't continue over containers that have just changed.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 is the one container left. Drag handlers are removed first so pieces can't move
        /// during the sequence: wait half a second, centre the container and wait for that tween,
        /// show the effect, wait one second, then show the reward canvas.
        /// </summary>
        private void PuzzleComplete()
        {
            PuzzlePieceContainerController lastPiece = sortedPieceContainers[0];

            RemovePuzzleListeners();
            OnPuzzleComplete(puzzleId);
            puzzleView.CloseButton.gameObject.SetActive(false);
            puzzleView.BlurredBackground.DOColor(completeColor, 0.5f);

            Coroutines.Coroutines.Empty()
                .ContinueWith(() => AwaitConstants.WaitHalfSecond)
                .ContinueWith(() => lastPiece.CenterOnScreen().WaitForCompletion())
                .ContinueWith(() => { puzzleView.PuzzleCompleteEffect.gameObject.SetActive(true); })
                .ContinueWith(() => AwaitConstants.WaitOneSecond)
                .ContinueWith(() => { puzzleView.RewardViewCanvas.gameObject.SetActive(true); })
                .StartAndCatch();
        }

        /// <summary>
        /// Pieces already sharing a container never match. Example: final positions (0,0) and
        /// (100,0) give a delta of (100,0); with the piece at (10,10) the neighbour belongs at
        /// (110,10). If it is at (120,30), deltaPosition is (10,20), length about 22.4, which is
        /// within 50, so it matches.
        /// </summary>
        private bool IsMatch(PuzzlePieceViewController controller, PuzzlePieceViewController other,
            out Vector2 deltaPosition)
        {
            if (controller.Container == other.Container)
            {
                deltaPosition = Vector2.zero;
                return false;
            }

            Vector2 finalPositionDelta = other.FinalPosition - controller.FinalPosition;
            Vector2 requestedPosition = controller.WorldPosition + finalPositionDelta;
            deltaPosition = other.WorldPosition - requestedPosition;

            return deltaPosition.magnitude <= MatchingThreshold;
        }

        private bool IsPuzzleFinished()
        {
            return sortedPieceContainers != null && (sortedPieceContainers.Count == 1);
        }

        /// <summary>
        /// Keeps templates with exactly pieceCount pieces. With several, the pick is seeded by
        /// puzzleId's hash; the last branch, drawing from all templates, is reached only if the
        /// assertion lets an empty list through.
        /// </summary>
        private PuzzleTemplate PickPuzzleTemplate(int pieceCount)
        {
            List<PuzzleTemplate> templates =
                puzzleView.TemplateLibrary.Templates.Where(t => t.PieceCount == pieceCount).ToList();
            Assert.That(templates.Count > 0, $"No puzzle template available with piece count {pieceCount}.");
            return templates.Count > 1
                ? templates.GetDeterministicRandom(puzzleId.GetHashCode())
                : (templates.Count == 1
                    ? templates.First()
                    : puzzleView.TemplateLibrary.Templates.GetDeterministicRandom(puzzleId.GetHashCode()));
        }

        /// <summary>
        /// Takes the first pieceCount configured positions and shuffles them with puzzleId's hash
        /// as seed, so the scatter layout depends on the puzzle id.
        /// </summary>
        private List<Transform> PickStartPositions()
        {
            int pieceCount = template.PieceCount;
            Assert.That(pieceCount <= puzzleView.StartPositions.Length,
                $"Not enough start positions configured for {pieceCount} puzzle pieces.");
            return puzzleView.StartPositions.Take(pieceCount).ToList()
                .Shuffle(puzzleId.GetHashCode());
        }

        /// <summary>
        /// Removing and re-adding moves the container to the end of the list, which ApplySorting
        /// renders topmost.
        /// </summary>
        private void SortToTop(PuzzlePieceContainerController pieceContainer)
        {
            sortedPieceContainers.RemoveAll(c => c == pieceContainer);
            sortedPieceContainers.Add(pieceContainer);
            ApplySorting();
        }

        /// <summary>
        /// With the photo shown it is untilted and scaled to one; otherwise the pieces scatter
        /// once, over 70% of TweenDuration, which is 0.21 seconds.
        /// </summary>
        private void AnimateToPuzzlePosition()
        {
            puzzleView.PuzzleBoard.DOScale(Vector3.one, TweenDuration);
            puzzleView.PuzzleBoard.DOLocalMove(Vector3.zero, TweenDuration);

            if (puzzleView.CompletedPhoto.gameObject.activeSelf)
            {
                puzzleView.CompletedPhoto.rectTransform.DOScale(Vector3.one, TweenDuration);
                puzzleView.CompletedPhoto.rectTransform.DORotate(Vector3.zero, TweenDuration);
            }
            else if (!InitialPushDone)
            {
                sortedPieceContainers.ForEach(container => container.InitialPush(TweenDuration * 0.7f));
                InitialPushDone = true;
            }
        }

        /// <summary>
        /// Instant version of AnimateToPreviewPosition, so the board is already in preview place
        /// after Init or InitCompleteMode.
        /// </summary>
        private void ShowPreviewPosition()
        {
            puzzleView.PuzzleBoard.localScale = Vector3.one * PreviewScaleFactor;
            puzzleView.PuzzleBoard.localPosition = puzzleView.PuzzlePreviewArea.transform.localPosition;
            if (puzzleView.CompletedPhoto.gameObject.activeSelf)
            {
                puzzleView.CompletedPhoto.rectTransform.localScale = Vector3.one * CompletePhotoScale;
                puzzleView.CompletedPhoto.rectTransform.localRotation = Quaternion.Euler(CompletePhotoRotation);
            }
        }

        public void AnimateToPreviewPosition()
        {
            puzzleView.PuzzleBoard.DOScale(Vector3.one * PreviewScaleFactor, TweenDuration);
            puzzleView.PuzzleBoard.DOLocalMove(puzzleView.PuzzlePreviewArea.transform.localPosition, TweenDuration);
            if (puzzleView.CompletedPhoto.gameObject.activeSelf)
            {
                puzzleView.CompletedPhoto.rectTransform.DOScale(Vector3.one * CompletePhotoScale, TweenDuration);
                puzzleView.CompletedPhoto.rectTransform.DORotate(CompletePhotoRotation, TweenDuration);
            }
        }

        /// <summary>
        /// Drops null and empty containers, then gives container i the order canvas + i + 1: with
        /// canvas order 10 and three containers they get 11, 12 and 13, the last drawn on top.
        /// </summary>
        private void ApplySorting()
        {
            sortedPieceContainers.RemoveAll(c => c == null || !c.AttachedPieces.Any());
            int startOrder = puzzleView.Canvas.sortingOrder;
            for (var i = 0; i < sortedPieceContainers.Count; i++)
            {
                sortedPieceContainers[i].SetZOrder(startOrder + i + 1);
            }
        }

        private void ClearPieceContainers()
        {
            foreach (PuzzlePieceContainerController container in sortedPieceContainers)
            {
                container.Dispose();
            }

            sortedPieceContainers.Clear();
        }
    }
}
