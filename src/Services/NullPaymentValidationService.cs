/*
 * Answers every receipt check with a rejection: each call logs a warning and passes
 * PaymentValidationResult.Failure to the completion callback.
 */
using System.Collections.Generic;
using Alsanor.Services.Payment;
using Promises;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// For platforms without a receipt check: no receipt counts as paid.
    /// </summary>
    public class NullPaymentValidationService : IPaymentValidationService
    {
        private readonly NLog.Log Log = NLog.Log.Logger<NullPaymentValidationService>();

        public void Validate(string receipt, Dictionary<string, object> trackingDict, Promise<PaymentValidationResult>.Fulfilled onValidationComplete, Promise<PaymentValidationResult>.Failed onValidationFailed)
        {
            Log.Warn("no payment validation on this platform, the receipt is not accepted");
            // The rejection comes through the fulfilled callback, not the failed one, so callers
            // must check the result; onValidationFailed is never called here.
            onValidationComplete(PaymentValidationResult.Failure);
        }
    }
}
