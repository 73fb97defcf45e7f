/*
 * Validates a Google Play receipt. The raw receipt text is passed through FixJSONFormat and
 * parsed, and its order id is added to the caller's tracking data. Its base64 receipt data and
 * signature are then validated in a started coroutine, with the outcome delivered through one of
 * the two callbacks.
 */
using System.Collections.Generic;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;
using Alsanor.Services.Payment;
using Promises;

using WSBSPaymentValidation = Alsanor.Services.SBS.PaymentValidation;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Has a Google Play receipt, as Unity IAP gives it, checked by SBS.
    /// </summary>
    public class GooglePlayPaymentValidationService : IPaymentValidationService
    {
        public void Validate(string receipt, Dictionary<string, object> trackingDict, Promise<PaymentValidationResult>.Fulfilled onValidationComplete, Promise<PaymentValidationResult>.Failed onValidationFailed)
        {
            // The receipt is run through FixJSONFormat before JSON.Deserialize sees it.
            GooglePlayReceipt storeReceipt = JSON.Deserialize<GooglePlayReceipt>(GooglePlayReceipt.FixJSONFormat(receipt));
            // As with Facebook receipts, Dictionary.Add throws if the tracking data already holds
            // an order id.
            trackingDict.Add(TrackingKeys.Payment.OrderId, storeReceipt.OrderId);
            // Catch around OnComplete routes a validation error to onValidationFailed instead of
            // the completion callback.
            Alsanor.Coroutines.Coroutines.Start(
                Alsanor.Coroutines.Coroutines.Catch(
                    Alsanor.Coroutines.Coroutines.OnComplete(
                        WSBSPaymentValidation.ValidateGooglePlayReceipt(storeReceipt.ReceiptInBase64, storeReceipt.Signature, trackingDict),
                        result => onValidationComplete(result)
                    ),
                    error => onValidationFailed(error)
                )
            );
        }
    }
}
