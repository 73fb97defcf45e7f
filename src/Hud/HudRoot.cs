using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// The resource counters at the top of the screen.
    /// </summary>
    public class HudRoot : SceneRoot<HudRoot, HudController>
    {
        public ResourceHudView CoinsView;
        public ResourceHudView DiamondsView;
        public ResourceHudView CompassView;
        public ResourceHudView EnergyView;
        public FlowersHudView FlowersView;
    }
}
