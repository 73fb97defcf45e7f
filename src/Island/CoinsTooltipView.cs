namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Bubble over a building whose coins are ready to collect.
    /// </summary>
    public class CoinsTooltipView : TooltipView
    {
    }
}
