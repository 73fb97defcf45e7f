/*
 * Describes one overlay touch target by a rect and a pivot, and records presses from the Unity
 * Button it is bound to. Press sets IsPressed and then unbinds. Once pressed, a config stays
 * pressed, and Dispose can safely be called again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelTouchOverlayButton : IDisposable
    {
        public readonly Rect Rect;
        public readonly Vector2 Pivot;
        public bool IsPressed { get; private set; }

        private Button button;

        public FunnelTouchOverlayButton(Rect rect, Vector2 pivot)
        {
            Rect = rect;
            Pivot = pivot;
        }

        public void Init(Button buttonComponent)
        {
            button = buttonComponent;
            button.onClick.AddListener(() => {
                Press();
            });
        }

        public void Press()
        {
            IsPressed = true;
            Dispose();
        }

        public void Dispose()
        {
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
                button = null;
            }
        }
    }
}
