namespace Alsanor.Adv5.Store
{
    /// <summary>
    /// Which popup opened the store.
    /// </summary>
    public enum PopupSource
    {
        None,
        StarboxPopup
    }
}
