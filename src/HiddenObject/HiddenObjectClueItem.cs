
namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// A clue of the scene; its object is named after the clue id with the clue prefix, and at most
    /// one clue is shown per round.
    /// </summary>
    public class HiddenObjectClueItem : SceneItem
    {
    }
}
