/*
 * Builds the feedback played when a hidden-object item is found: a label at the tap position and a
 * tween that flies the item to its name in the UI. CreateTween first spawns the label, showing
 * clue text for clues and a counting points number otherwise. It then moves the item to the effect
 * overlay camera, disables its cover, cast and collider, and returns the item sequence for the
 * caller to play. The label destroys itself when its animator state finishes. Move timing and
 * easing come from the CollectItemAnimationData on the scene root.
 */
using System;
using DG.Tweening;
using NLog;
using TMPro;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject 
{
    public class CollectItemAnimation
    {
        /// <summary>
        /// Injected properties are filled after construction, so the constructor only stores the
        /// item, its point value and the tap position in screen space.
        /// </summary>
        public CollectItemAnimation(SceneItem item, int points, Vector2 clickPosition) 
        {
            this.item = item;
            this.points = points;
            this.clickPosition = clickPosition;
        }

        [Inject]
        public HiddenObjectUIController HiddenObjectUIController { get; set; }

        [Inject]
        public HiddenObjectSceneController HiddenObjectSceneController { get; set; }

        [Inject]
        public SceneEffectOverlayController SceneEffectOverlayController { get; set; }
        
        [Inject]
        public LocalisationService LocalisationService { get; set; }

        private readonly Log Log = Log.Logger<CollectItemAnimation>();
        private readonly SceneItem item;
        private readonly int points;
        private readonly Vector2 clickPosition;
        private const string ItemTextAnimationState = "hidden_object_item_points";
        private const float InPunchScaleDuration = 0.2f;
        /// <summary>
        /// Punch size is this value divided by the item's larger bound, capped at InMaxPunchScale.
        /// </summary>
        private const float InPunchScaleInPixels = 300;
        private const float InMaxPunchScale = 1.3f;
        private TextMeshProUGUI itemText;
        private Transform itemTextAnimation;

        public Tween CreateTween() 
        {
            CreateItemTextAnimation();
            RenderItemInEffectOverlayAndDeactivateChildren();
            return CreateItemTweenSequence();
        }

        private void CreateItemTextAnimation()
        {
            CreateItemText();

            if (item.IsClue())
            {
                UpdateItemText(LocalisationService.GetText("clue.hoscene.clue_found"));
            }
            else 
            {
                CreateAndPlayPointsTweenSequence();
            }

            MoveTextToClickPosition();
            DestroyTextOnAnimatorStateComplete();
        }

        private void RenderItemInEffectOverlayAndDeactivateChildren()
        {
            SceneEffectOverlayController.RenderWithEffectOverlayCamera(item.Item);
            item.Cover.SetActive(false);
            item.Cast.SetActive(false);
            // The collider is disabled so the item no longer receives hits while it animates.
            item.Collider.enabled = false;
        }

        private Sequence CreateItemTweenSequence()
        {
            // The target is the item's name in the UI. It is projected to screen space with the
            // canvas camera, then back into world space with the scene camera, because the UI and
            // the scene render through different cameras.
            Vector2 targetScreenPosition = RectTransformUtility.WorldToScreenPoint(HiddenObjectUIController.SceneRoot.Canvas.worldCamera, HiddenObjectUIController.GetItemNameWorldPosition(item));
            Vector2 targetWorldPosition = HiddenObjectSceneController.SceneRoot.Camera.ScreenToWorldPoint(targetScreenPosition);
            CollectItemAnimationData data = HiddenObjectSceneController.SceneRoot.CollectItemAnimationData;
        
            float itemScaleFactor = GetItemScaleFactor(data.MaxHiddenObjectSize);
            Vector2 itemBounds = item.Item.GetComponent<SpriteRenderer>().bounds.size;
            float maxItemBounds = Mathf.Max(itemBounds.x, itemBounds.y);
            // Example: a larger bound of 500 gives 300 / 500 = 0.6, while a bound of 100 gives 3,
            // which is capped to 1.3.
            float punchScale = Mathf.Min(InPunchScaleInPixels / maxItemBounds, InMaxPunchScale);
            
            var sequence = DOTween.Sequence();
            sequence.Append(item.Item.transform.DOPunchScale(Vector2.one * punchScale, InPunchScaleDuration, 1, 0));
            sequence.Append(item.Item.transform.DOMoveX(targetWorldPosition.x, data.MoveDuration).SetEase(data.MoveXEaseType));
            sequence.Join(item.Item.transform.DOMoveY(targetWorldPosition.y, data.MoveDuration).SetEase(data.MoveYEaseType));
            sequence.Join(item.Item.transform.DOScale(new Vector3(itemScaleFactor, itemScaleFactor, 1), data.MoveDuration).SetEase(data.MoveScaleEaseType));
            // Insert uses absolute time, so the shrink starts when the move ends. With the
            // defaults that is 0.2 + 0.4 = 0.6 s, and the sequence lasts 0.8 s.
            sequence.Insert(InPunchScaleDuration + data.MoveDuration, item.Item.transform.DOScale(Vector3.zero, data.OutScaleDuration).SetEase(Ease.InBack));
            return sequence;
        }

        private float GetItemScaleFactor(float maxItemSize)
        {
            var spriteRenderer = item.Item.GetComponent<SpriteRenderer>();
            Vector3 itemBounds = spriteRenderer.bounds.size;
            float itemSize = Mathf.Max(itemBounds.x, itemBounds.y);
            // The item can only shrink, never grow. With MaxHiddenObjectSize 200, an item of size
            // 400 scales to 0.5 and one of size 100 stays at 1.
            return Mathf.Min(1, maxItemSize / itemSize);
        }

        private void CreateItemText()
        {
            itemTextAnimation = HiddenObjectUIController.SceneRoot.CollectedItemTextPrototype.CloneInHierarchy(true, true);
            itemTextAnimation.SetParent(HiddenObjectUIController.SceneRoot.CollectedItemTextContainer);
            itemText = itemTextAnimation.GetComponentInChildren<TextMeshProUGUI>();
        }

        private void CreateAndPlayPointsTweenSequence()
        {
            var pointsSequence = DOTween.Sequence();
            // Tweens a float from 0 to points over 1 second and shows it truncated to an int. It
            // plays on its own and is not part of the returned sequence.
            pointsSequence.Append(DOTween.To(f => UpdateItemText(((int)f).ToString()), 0, points, 1));
            pointsSequence.Play();
        }

        private void UpdateItemText(string text)
        {
            itemText.text = text;
        }

        private void MoveTextToClickPosition()
        {
            Vector2 position;
            RectTransform rectTransform = itemTextAnimation.GetComponent<RectTransform>();
            RectTransform targetRect = rectTransform.parent.GetComponent<RectTransform>();
            // The tap point is converted into the parent's local space with the canvas camera,
            // because anchoredPosition is relative to that parent.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(targetRect, clickPosition, HiddenObjectUIController.SceneRoot.Canvas.worldCamera, out position);
            rectTransform.anchoredPosition = position;
        }

        private void DestroyTextOnAnimatorStateComplete()
        {
            var itemAnimator = itemTextAnimation.GetComponent<Animator>();
            itemAnimator.WaitForStateComplete(ItemTextAnimationState).ContinueWith(() =>
            {
                // Unity's overloaded equality makes an already destroyed label compare as null, so
                // this guards against destroying it twice.
                if (itemTextAnimation != null)
                {
                    UnityEngine.Object.Destroy(itemTextAnimation.gameObject);
                }

            }).Catch(exception =>
            {
                // A failed wait is only logged as a warning, and the label is then left in place.
                Log.Warn(exception.ToString());
            }).Start();
        }
    }
    
    /// <summary>
    /// Inspector-editable tuning for the collect animation; durations are in seconds.
    /// </summary>
    [Serializable]
    public class CollectItemAnimationData 
    {
        public Material CollectedMaterial;
        public Ease MoveXEaseType = Ease.InCubic;
        public Ease MoveYEaseType = Ease.InCubic;
        public Ease MoveScaleEaseType = Ease.InQuint;
        public float MoveDuration = 0.4f;
        public float OutScaleDuration = 0.2f;
        public float OutOutlineAlphaDuration = 0.2f;
        public int MaxHiddenObjectSize = 200;
    }
}
