using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Points the scene camera at the level and turns taps on the scene into PointerClickCommands,
    /// drags into camera moves and pinches into zoom.
    /// </summary>
    public class HiddenObjectSceneController : SceneController<HiddenObjectSceneController, HiddenObjectSceneRoot>
    {
        [Inject]
        public HiddenObjectSceneGestureController SceneGestureController { private get; set; }

        private readonly List<PointerClickCommand> clickCommands = new List<PointerClickCommand>();
        private TouchInteractionReceiver touchInteractionReceiver;

        /// <summary>
        /// A round starts zoomed fully out, on the scene's centre.
        /// </summary>
        public void SetupCamera()
        {
            var sceneCamera = SceneRoot.Camera;
            sceneCamera.ApplySceneCameraSettings();
            sceneCamera.transform.position = new Vector3(SceneConstants.SceneSize.x / 2f, SceneConstants.SceneSize.y / 2f, sceneCamera.transform.position.z);
        }

        /// <summary>
        /// The receiver sits on the collider spanning the scene, so every tap on the scene reaches
        /// it, whether or not an item is hit. Calling this again for a replayed round keeps the one
        /// receiver.
        /// </summary>
        public void SetupTouchInteraction()
        {
            if (touchInteractionReceiver != null)
            {
                return;
            }

            touchInteractionReceiver = SceneRoot.Collider.gameObject.AddComponent<TouchInteractionReceiver>();
            touchInteractionReceiver.OnPointerClickAction += OnPointerClick;
            touchInteractionReceiver.OnDragAction += SceneGestureController.OnDrag;
            touchInteractionReceiver.OnPinchAction += SceneGestureController.OnPinch;
        }

        public override void Dispose()
        {
            foreach (var command in clickCommands)
            {
                command.Dispose();
            }

            clickCommands.Clear();
            SceneGestureController.SafeDispose();
            base.Dispose();
        }

        /// <summary>
        /// Every collider under the tap is passed on, the one drawn in front first; the scene's own
        /// collider is left out.
        /// </summary>
        private void OnPointerClick(PointerEventData eventData)
        {
            Vector2 worldPosition = SceneRoot.Camera.ScreenToWorldPoint(eventData.position);
            List<Transform> hits = Physics2D.OverlapPointAll(worldPosition)
                .Where(hit => hit != SceneRoot.Collider && hit.transform.IsChildOf(SceneRoot.SceneParent))
                .OrderByDescending(hit => SortingOrder(hit))
                .Select(hit => hit.transform)
                .ToList();

            var command = InjectionFactory.Create<PointerClickCommand>(hits, eventData.position);
            clickCommands.Add(command);
            command.Execute();
        }

        private static int SortingOrder(Collider2D hit)
        {
            var item = hit.GetComponentInParent<SceneItem>();
            var spriteRenderer = item != null && item.Item != null ? item.Item.GetComponent<SpriteRenderer>() : null;
            return spriteRenderer != null ? spriteRenderer.sortingOrder : int.MinValue;
        }
    }
}
