namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// A service that LifeCycleService.RegisterService has OnUpdate called on once every frame.
    /// </summary>
    public interface ILifeCycleUpdate
    {
        void OnUpdate();
    }
}
