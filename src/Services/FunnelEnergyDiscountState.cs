namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Progress of the energy discount tutorial.
    /// </summary>
    public enum FunnelEnergyDiscountState
    {
        None,
        NewSession,
        HasSeenTutorial,
        TutorialSeen
    }
}
