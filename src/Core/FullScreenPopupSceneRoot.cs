namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Root of a popup that covers the whole screen.
    /// </summary>
    public abstract class FullScreenPopupSceneRoot<TRoot, TCtrl> : PopupSceneRoot<TRoot, TCtrl>
        where TRoot : FullScreenPopupSceneRoot<TRoot, TCtrl>
        where TCtrl : ISceneController
    {
    }
}
