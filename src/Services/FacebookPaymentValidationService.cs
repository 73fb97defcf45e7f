/*
 * Parses the Facebook receipt JSON and records its payment id in the caller's tracking data. It
 * then starts a coroutine that validates the receipt's signed request. The result goes to
 * onValidationComplete and any error to onValidationFailed, so the method itself returns nothing.
 */
using System.Collections.Generic;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;
using Alsanor.Services.Payment;
using Promises;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Has a Facebook canvas receipt, as FacebookLiteStore hands it on, checked by SBS through its
    /// signed request.
    /// </summary>
    public class FacebookPaymentValidationService : IPaymentValidationService
    {
        public void Validate(string receipt, Dictionary<string, object> trackingDict, Promise<PaymentValidationResult>.Fulfilled onValidationComplete, Promise<PaymentValidationResult>.Failed onValidationFailed)
        {
            FacebookReceipt storeReceipt = JSON.Deserialize<FacebookReceipt>(receipt);
            // This changes the caller's dictionary, and Dictionary.Add throws if OrderId is
            // already a key. A tracking dictionary that already holds an order id cannot be passed
            // in.
            trackingDict.Add(TrackingKeys.Payment.OrderId, storeReceipt.PaymentId);
            // Catch wraps OnComplete, so an error raised during validation reaches
            // onValidationFailed instead of the completion callback.
            Alsanor.Coroutines.Coroutines.Start(
                Alsanor.Coroutines.Coroutines.Catch(
                    Alsanor.Coroutines.Coroutines.OnComplete(
                        new SbsPaymentValidation().ValidateFacebookReceipt(storeReceipt.SignedRequest, trackingDict),
                        result => onValidationComplete(result)
                    ),
                    error => onValidationFailed(error)
                )
            );
        }
    }
}
