// Stand-in for Alsanor.Services.Payment of the SBS client SDK: the answers of a receipt validation.
namespace Alsanor.Services.Payment
{
    public enum PaymentValidationResult
    {
        Success,
        AlreadyValidated,
        Failure,
        Error
    }

    /// <summary>
    /// The payment validation the game extends with its own calls (ValidateFacebookReceipt).
    /// </summary>
    public class SbsPaymentValidation
    {
    }
}
