namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Progress of the energy discount tutorial. TutorialSeen is the name the scene browser reads
    /// for HasSeenTutorial.
    /// </summary>
    public enum FunnelEnergyDiscountState
    {
        None,
        NewSession,
        HasSeenTutorial,
        TutorialSeen = HasSeenTutorial
    }
}
