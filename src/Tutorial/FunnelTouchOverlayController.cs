/*
 * Runs the overlay scene, which turns tutorial touch targets into pooled Unity buttons and waits
 * for one of them to be pressed. Each wait spawns one view per config, initializes the scene, and
 * polls the configs once per step. When a config reports a press, it despawns all pooled views and
 * disposes the configs, which removes their click listeners. Close despawns everything and hides
 * the overlay without waiting.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Shared;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelTouchOverlayController : SceneController<FunnelTouchOverlayController, FunnelTouchOverlayRoot>
    {
        /// <summary>
        /// Looked up in the global pool manager when the controller is constructed, so a pool named
        /// TouchOverlay must already exist then.
        /// </summary>
        private readonly SpawnPool ButtonPool = PathologicalGames.PoolManager.Pools["TouchOverlay"];

        public IEnumerator InitAndAwaitTouch(Rect rect, Vector2 pivot)
        {
            var buttonConfig = new FunnelTouchOverlayButton(rect, pivot);
            InitButtonView(buttonConfig);
            var buttonList = new List<FunnelTouchOverlayButton>() { buttonConfig };

            // The single-rect overload discards which button was pressed and only disposes the
            // list once the wait finishes.
            return Init().ContinueWith(() => WaitForTouch(buttonList))
                .OnComplete((pressedButton) => DisposeButtons(buttonList));
        }

        public IEnumerator<FunnelTouchOverlayButton> InitAndAwaitTouch(List<FunnelTouchOverlayButton> buttons)
        {
            foreach (var button in buttons)
            {
                InitButtonView(button);
            }

            return Init().ContinueWith(() => WaitForTouch(buttons))
                .ContinueWith((pressedButton) => {
                    DisposeButtons(buttons);
                    return pressedButton;
                });
        }

        /// <summary>
        /// Polls instead of subscribing: each step scans the list and yields null until a config
        /// reports IsPressed, then yields that config and ends. If several are pressed, the first
        /// in list order wins; with an empty list the loop never ends.
        /// </summary>
        private IEnumerator<FunnelTouchOverlayButton> WaitForTouch(List<FunnelTouchOverlayButton> buttons)
        {
            var pressedButton = default(FunnelTouchOverlayButton);
            while (pressedButton == null)
            {
                foreach (var b in buttons)
                {
                    if (b.IsPressed)
                    {
                        // Every pooled view is despawned as soon as any single one has been
                        // pressed.
                        ButtonPool.DespawnAll();
                        pressedButton = b;
                        break;
                    }
                }
                yield return pressedButton;
            }
        }

        private void DisposeButtons(List<FunnelTouchOverlayButton> buttons)
        {
            buttons.ForEach((button) => button.Dispose());
        }

        public override IEnumerator Init()
        {
            // The root is activated before base initialization because Close deactivates it.
            SceneRoot.gameObject.SetActive(true);
            return base.Init();
        }

        public void Close()
        {
            ButtonPool.DespawnAll();
            SceneRoot.gameObject.SetActive(false);
        }

        private void InitButtonView(FunnelTouchOverlayButton buttonConfig)
        {
            // The pivot doubles as both anchors, so Rect.position is an offset from that point of
            // the parent; e.g. pivot (0.5,0) with position (0,90) puts the button's bottom center
            // 90 units above the parent's bottom center.
            Transform buttonTransform = ButtonPool.Spawn(SceneRoot.ButtonTemplate);
            Button button = buttonTransform.GetComponent<Button>();
            RectTransform rectTransform = (RectTransform)buttonTransform;
            rectTransform.pivot = buttonConfig.Pivot;
            rectTransform.anchorMin = buttonConfig.Pivot;
            rectTransform.anchorMax = buttonConfig.Pivot;
            rectTransform.anchoredPosition = buttonConfig.Rect.position;
            rectTransform.sizeDelta = buttonConfig.Rect.size;
            // Only the local z is reset; x and y keep the values set by the anchored position.
            rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y, 0);
            buttonConfig.Init(button);

            buttonTransform.gameObject.SetActive(true);
        }
    }
}
