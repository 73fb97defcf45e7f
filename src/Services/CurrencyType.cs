namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The currencies a cost or reward is paid in; the config names them in lower case.
    /// </summary>
    public enum CurrencyType
    {
        None,
        Coins,
        Diamonds,
        Compasses
    }
}
