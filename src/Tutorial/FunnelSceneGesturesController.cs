/*
 * Shows tap, drag and pinch hint overlays on a canvas, positioning them in canvas space. Init
 * records the camera used to project world targets and hides every hint instantly. ShowTap starts
 * a per-frame loop that follows a world transform through that camera. HideAll clears the shared
 * target field, which ends that loop, and fades all three hints out before deactivating them.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelSceneGesturesController : SceneController<FunnelSceneGesturesController, FunnelSceneGesturesRoot>
    {
        private readonly int ZoomIn = Animator.StringToHash("zoom_in");
        private readonly int ZoomOut = Animator.StringToHash("zoom_out");

        private const float FadeDuration = 0.3f;

        private Camera itemCamera;
        private Transform target;

        public IEnumerator Init(Camera itemCamera, int sortingOrder)
        {
            this.itemCamera = itemCamera;
            
            SceneRoot.Canvas.sortingOrder = sortingOrder;
            
            return HideAll(false);
        }

        public IEnumerator HideAll(bool animated = true)
        {
            target = null;
            
            // With animated false the three fades run with zero duration, so Init hides the hints
            // at once; OnComplete deactivates them only after all joined fades end.
            var seq = DOTween.Sequence().Join(SceneRoot.Tap.DOFade(0f, animated ? FadeDuration : 0f))
                .Join(SceneRoot.Drag.DOFade(0f, animated ? FadeDuration : 0f))
                .Join(SceneRoot.Pinch.DOFade(0f, animated ? FadeDuration : 0f))
                .OnComplete(() =>
                {
                    SceneRoot.Tap.gameObject.SetActive(false);
                    SceneRoot.Drag.gameObject.SetActive(false);
                    SceneRoot.Pinch.gameObject.SetActive(false);
                });

            return seq.Await();
        }

        public void ShowTap(Transform target)
        {
            this.target = target;
            
            SceneRoot.Tap.gameObject.SetActive(true);
            SceneRoot.Tap.DOFade(1f, FadeDuration);
            
            CoroutinesExtension.StartAndCatch(UpdateTapPosition());
        }
        
        private IEnumerator UpdateTapPosition() 
        {
            // The loop ends once HideAll clears target or the transform is destroyed, since Unity
            // treats a destroyed object as false.
            while (target)
            {
                Vector2 canvasPosition = SceneRoot.Canvas.WorldToCanvasWorldSpace(target.position, itemCamera);
                SceneRoot.TapRectTransform.anchoredPosition = canvasPosition;

                yield return null;
            }
        }

        public void ShowDrag(Vector2 fromCanvasPosition,  Vector2 toCanvasPosition)
        {
            SceneRoot.DragRectTransform.anchoredPosition = fromCanvasPosition;
            // The rect spans from the start point to the end point: from (100, 50) to (300, 150)
            // gives a size of (200, 100).
            SceneRoot.DragRectTransform.sizeDelta = toCanvasPosition - fromCanvasPosition;
            
            SceneRoot.Drag.gameObject.SetActive(true);
            SceneRoot.Drag.DOFade(1f, FadeDuration);
        }

        public IEnumerator ShowPinchToZoom(Vector2 fromCanvasPosition, bool zoomIn)
        {
            SceneRoot.PinchRectTransform.anchoredPosition = fromCanvasPosition;
            
            SceneRoot.Pinch.gameObject.SetActive(true);
            SceneRoot.PinchAnimator.SetTrigger(zoomIn ? ZoomIn : ZoomOut);
            return SceneRoot.Pinch.DOFade(1f, FadeDuration).WaitForCompletion().Yield();
        }
    }
}
