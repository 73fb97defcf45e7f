namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// The set of HUD counters shown for a screen.
    /// </summary>
    public enum HudGroupType
    {
        Island,
        SceneBrowser,
        StarboxPopup,
        EndRound,
        Funnel
    }
}
