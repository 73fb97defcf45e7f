/*
 * Reads and changes the balances in a CurrencyState and prices costs in diamonds. Init must hand
 * over the state before any other call, since every balance method uses it. Writes go through
 * CurrencyState setters, so AddCurrency and RemoveCurrency need an open write bracket such as a
 * GameStateService.Save call. GetUsersAmountOfType maps a CostConfig's currency type to a balance.
 */
using System;
using UnityEngine;

namespace Alsanor.Adv5.Services
{
	public class CurrencyStateService
	{
        private CurrencyState currencyState;

		public CurrencyStateService()
		{
        }

        [Inject]
        public ConstantsService ConstantsService { private get; set; }

        /// <summary>
        /// Keeps the reference rather than a copy, so changes made here show up in the game state
        /// that is later saved.
        /// </summary>
        public void Init(CurrencyState currencyState)
        {
            this.currencyState = currencyState;
        }

        public void AddCurrency(CostConfig costConfig)
        {
            // A type without a case here, such as CurrencyType.None, changes nothing.
            switch (costConfig.CurrencyType)
            {
                case CurrencyType.Coins:
                    currencyState.Coins += costConfig.Amount;
                    break;
                case CurrencyType.Diamonds:
                    currencyState.Diamonds += costConfig.Amount;
                    break;
                case CurrencyType.Compasses:
                    currencyState.Compasses += costConfig.Amount;
                    break;
            }
        }

        /// <summary>
        /// Subtracts without checking the balance; CanBuy performs that check.
        /// </summary>
        public void RemoveCurrency(CostConfig costConfig)
        {
            switch (costConfig.CurrencyType)
            {
                case CurrencyType.Coins:
                    currencyState.Coins -= costConfig.Amount;
                    break;
                case CurrencyType.Diamonds:
                    currencyState.Diamonds -= costConfig.Amount;
                    break;
                case CurrencyType.Compasses:
                    currencyState.Compasses -= costConfig.Amount;
                    break;
            }
        }

        public bool CanBuy(CostConfig costConfig)
        {
            // A cost of type None is free, and returning here also avoids GetUsersAmountOfType,
            // which throws for None.
            if (costConfig.CurrencyType == CurrencyType.None)
                return true;

            return GetUsersAmountOfType(costConfig.CurrencyType) >= costConfig.Amount;
        }

        public CostConfig GetMissingCurrency(CostConfig costConfig)
        {
            int usersCurrencyAmount = GetUsersAmountOfType(costConfig.CurrencyType);
            // Example: a cost of 50 diamonds with 30 held gives 20 missing; with 60 held the
            // amount comes out as -10.
            int missingCurrencyAmount = costConfig.Amount - usersCurrencyAmount;

            return new CostConfig
            {
                Amount = missingCurrencyAmount,
                CurrencyType = costConfig.CurrencyType
            };
        }

        public CostConfig ConvertAmountToDiamondCostConfig(CostConfig costConfig)
        {
            int diamondAmount = 0;

            // Example: 7 compasses at a CompassesToDiamonds rate of 0.5 give 3.5, floored to 3
            // diamonds. Types without a case leave the amount at 0.
            switch (costConfig.CurrencyType)
            {
                case CurrencyType.Compasses:
                    diamondAmount = Mathf.FloorToInt(costConfig.Amount * ConstantsService.CurrencyContantsConfig.CompassesToDiamonds);
                    break;
                case CurrencyType.Diamonds:
                    diamondAmount = costConfig.Amount;
                    break;
                case CurrencyType.Coins:
                    throw new NotImplementedException();
            };

            return new CostConfig
            {
                CurrencyType = CurrencyType.Diamonds,
                Amount = diamondAmount
            };
        }

        public int GetRegionUnlockDiamondCost(CostConfig config)
        {
            // Charges only the compasses still lacking: an amount of 10 with 4 held at a rate of 2
            // gives 12 diamonds, and the result is negative when more compasses are held than
            // asked for. The config's currency type is not read.
            return Mathf.FloorToInt((config.Amount - currencyState.Compasses) * ConstantsService.CurrencyContantsConfig.CompassesToDiamonds);
        }

        public int GetUsersAmountOfType(CurrencyType currencyType)
        {
            switch (currencyType)
            {
                case CurrencyType.Coins:
                    return currencyState.Coins;
                case CurrencyType.Diamonds:
                    return currencyState.Diamonds;
                case CurrencyType.Compasses:
                    return currencyState.Compasses;
                default:
                    throw new Exception("Couldn't get user amount of currency type '" + currencyType + "'");
            }
        }

        public CurrencyStateSnapshot GetCurrencyStateSnapshot()
        {
            return new CurrencyStateSnapshot(currencyState);
        }
    }
}
