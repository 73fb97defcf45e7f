/*
 * Copies the three balances once at construction, so later changes to the state do not show here
 * and writing these fields does not change the state.
 */
namespace Alsanor.Adv5.Services
{
    public class CurrencyStateSnapshot
    {
        public int Coins;
        public int Diamonds;
        public int Compasses;

        public CurrencyStateSnapshot(CurrencyState currencyState)
        {
            Coins = currencyState.Coins;
            Diamonds = currencyState.Diamonds;
            Compasses = currencyState.Compasses;
        }
    }
}
