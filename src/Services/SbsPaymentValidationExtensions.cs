/*
 * Sends a Facebook signed request and tracking fields to the payment validation endpoint under the
 * current user's context, and maps the HTTP response to a PaymentValidationResult. The body nests
 * the signed request under "payment" and adds each tracking pair at the top level.
 */
using System;
using System.Collections.Generic;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;
using Alsanor.Services.Authentication;
using Alsanor.Services.Core.Network;
using Alsanor.Services.ErrorAnalytics;
using Alsanor.Services.Payment;

using WSBS = Alsanor.Services.SBS;
using WSBSPaymentValidation = Alsanor.Services.SBS.PaymentValidation;

namespace Alsanor.Adv5.Services
{
    public static class SbsPaymentValidationExtensions
    {
		public static IEnumerator<PaymentValidationResult> ValidateFacebookReceipt(this SbsPaymentValidation validation, string receiptInBase64, Dictionary<string,object> trackingData)
		{
			Dictionary<string, object> body;
			Dictionary<string, object> combinedBody = new Dictionary<string, object>
			{
				{ 
					"payment",
					new Dictionary<string, object>
					{
						{ "signed_request", receiptInBase64 }
					}
				}
			};

			body = combinedBody;

			foreach (var pair in trackingData)
			{
				// Add throws if the tracking data has its own "payment" key.
				body.Add(pair.Key, pair.Value);
			}
			return Validate(body, WSBS.Authentication.GetUserContext());
		}

		private static IEnumerator<PaymentValidationResult> Validate(Dictionary<string, object> body, UserContext user)
		{
			SbsRequest request = WSBS.Networking.RequestFactory.CreatePaymentValidateRequest(user, body, "facebook");

			return WSBS.Networking.Send(request).ContinueWith(response =>
			{
				PaymentValidationResult result = PaymentValidationResult.Success;
				// A 400 response means AlreadyValidated if its body names an already-validated
				// payment or transaction, and Failure otherwise. Errors while reading the body are
				// logged and treated as Failure.
				if (response.StatusCode.Is(400))
				{
					try
					{
						if (PaymentAlreadyValidated(response))
						{
							return PaymentValidationResult.AlreadyValidated;
						}
					}
					catch (Exception e)
					{
						Log.Error("Error validating payment - " + e.Message, null, null);
					}

					result = PaymentValidationResult.Failure;
				}
				else if (response.HasError())
				{
					result = PaymentValidationResult.Error;
				}

				return result;
			});
		}

        private static bool PaymentAlreadyValidated(SbsResponse response)
        {
            string error = response.ParseBody().GetString("error", null);
            // Only these two exact error strings count as already validated.
            if (error == "payment_already_validated" || error == "transaction_id_already_validated")
            {
                return true;
            }
            return false;
        }
    }

}
