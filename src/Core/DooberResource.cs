namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// An amount of a resource shown as flying doobers or a floating number; negative for a loss.
    /// </summary>
    public class DooberResource
    {
        public ResourceType Type;
        public int Amount;
    }
}
