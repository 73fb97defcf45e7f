namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// A popup covering the whole screen: it fades in and out without moving.
    /// </summary>
    public abstract class FullScreenPopupSceneController<TCtrl, TRoot> : PopupSceneController<TCtrl, TRoot>
        where TCtrl : ISceneController
        where TRoot : FullScreenPopupSceneRoot<TRoot, TCtrl>
    {
        protected override void AnimatePanel(float visibility, bool fromOrigin)
        {
        }
    }
}
