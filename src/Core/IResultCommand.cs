namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// A step that runs at once and hands back a result.
    /// </summary>
    public interface IResultCommand<T>
    {
        T Execute();
    }
}
