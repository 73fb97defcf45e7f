using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Root of a popup scene: the canvas group fades the whole popup, the panel is the box that
    /// grows out of the element the popup was opened from.
    /// </summary>
    public abstract class PopupSceneRoot<TRoot, TCtrl> : SceneRoot<TRoot, TCtrl>
        where TRoot : PopupSceneRoot<TRoot, TCtrl>
        where TCtrl : ISceneController
    {
        public CanvasGroup RootCanvasGroup;
        public RectTransform PopupPanel;
    }
}
