using System.Collections.Generic;
using Alsanor.Services.Payment;
using Promises;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Has a store receipt checked by the server; the result or the failure comes back through
    /// the callbacks.
    /// </summary>
    public interface IPaymentValidationService
    {
        void Validate(string receipt, Dictionary<string, object> trackingDict, Promise<PaymentValidationResult>.Fulfilled onValidationComplete, Promise<PaymentValidationResult>.Failed onValidationFailed);
    }
}
