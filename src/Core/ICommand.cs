namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// A step that runs at once; built through InjectionFactory, so its [Inject] properties are set
    /// before Execute.
    /// </summary>
    public interface ICommand
    {
        void Execute();
    }
}
