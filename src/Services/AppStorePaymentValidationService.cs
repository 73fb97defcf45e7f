/*
 * Validates an App Store purchase receipt. It parses the receipt JSON, records the transaction id
 * in the caller's tracking data, and starts the server-side receipt check as a coroutine. The
 * result goes to onValidationComplete, and any error raised in the check goes to
 * onValidationFailed.
 */
using Alsanor.Services.Payment;
using System.Collections.Generic;
using Alsanor.Coroutines;
using Promises;

using WAppStore = Alsanor.Services.SBS.PaymentValidation;
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    public class AppStorePaymentValidationService : IPaymentValidationService
    {
        public AppStorePaymentValidationService(){}

        public void Validate(string receipt, Dictionary<string,object> trackingDict, Promise<PaymentValidationResult>.Fulfilled onValidationComplete, Promise<PaymentValidationResult>.Failed onValidationFailed)
        {
            AppStoreReceipt storeReceipt = JSON.Deserialize<AppStoreReceipt>(receipt);
            // This changes the caller's dictionary, and Dictionary.Add throws if the order id key
            // is already present.
            trackingDict.Add(TrackingKeys.Payment.OrderId, storeReceipt.TransactionId);
            Alsanor.Coroutines.Coroutines.Start(
                Alsanor.Coroutines.Coroutines.Catch(
                    Alsanor.Coroutines.Coroutines.OnComplete(
                        WAppStore.ValidateAppStoreReceipt(storeReceipt.ReceiptInBase64, trackingDict, storeReceipt.TransactionId, Application.identifier), 
                        result => onValidationComplete(result)
                    ),
                    error => onValidationFailed(error)
                )
            );
        }

    }
}
