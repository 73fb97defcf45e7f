/*
 * Extension helpers for CurrencyType: a lowercase name, and a mapping to Core.ResourceType.
 */
using System;
using UnityEngine;

namespace Alsanor.Adv5.Services
{
    public static class CurrencyTypeExtensions
    {
        public static string AsString(this CurrencyType type)
        {
            // Diamonds becomes "diamonds", the same spelling as the keys CostConfigConverter looks
            // for.
            return type.ToString().ToLower();
        }

        public static Core.ResourceType ToResourceType (this CurrencyType type)
        {
            switch (type) {
                case CurrencyType.Coins:
                    return Core.ResourceType.Coin;

                case CurrencyType.Diamonds:
                    return Core.ResourceType.Diamond;

                case CurrencyType.Compasses:
                    return Core.ResourceType.Compass;

                // Any other value, including None, is logged to the Unity console and then thrown,
                // so callers must not pass an unset currency.
                default:
                    Exception exception = new Exception (string.Format ("Could not convert CurrencyType of {0} to ResourceType!", type));
                    Debug.LogException (exception);
                    throw exception;

            }
        }
    }
}
