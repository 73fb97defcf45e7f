namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// For platforms without a back button: nothing to pass on.
    /// </summary>
    public class NullBackButtonService : IBackButtonService
    {
        public bool IsLocked { get; set; }

        public void Enable(bool force = false)
        {
        }

        public void Disable(bool force = false)
        {
        }

        public void OnUpdate()
        {
        }
    }
}
