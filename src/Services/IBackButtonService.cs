namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Passes the device's back button to the topmost scene that handles it. While IsLocked,
    /// Enable and Disable only take effect when forced.
    /// </summary>
    public interface IBackButtonService : ILifeCycleUpdate
    {
        bool IsLocked { get; set; }

        void Enable(bool force = false);

        void Disable(bool force = false);
    }
}
