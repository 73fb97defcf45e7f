/*
 * Keeps the player's purchase history and answers queries about it. Init must supply the payment
 * state before any other call, because every method reads or appends to its History list. Each
 * purchase is recorded with its product id and the scheduler's current UTC time.
 */
using System.Linq;
using strange.extensions.injector.api;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	public class PaymentStateService
	{
		private PaymentState payments;
		
		[Inject]
		public IScheduler Scheduler { private get; set; }
		
		public void Init(PaymentState paymentState)
		{
			payments = paymentState;
		}
		
		public void AddToHistory(string productId)
		{
			var paymentDetails = new PaymentDetail
			{
				ProductId = productId,
				PurchaseDate = Scheduler.UtcNow
			};
			payments.History.Add(paymentDetails);
		}

		public string HighestPurchase(System.Collections.Generic.List<string> productIds)
		{
			// Only purchases whose product id is in the given list count; the ordering is left
			// entirely to the alphanumeric comparer.
			var highest = payments.History
				.Select(detail => detail.ProductId)
				.Where(productId => productIds.Contains(productId))
				.OrderByDescending(prod => prod, new AlphanumericComparer())
				.FirstOrDefault();
			// With no matching purchase the first id in the list is returned, and an empty list
			// gives null.
			return string.IsNullOrEmpty(highest) ? productIds.FirstOrDefault() : highest;
		}
		
		public bool IsBuyer()
		{
			return payments.History.Count > 0;
		}
		
		public bool Contains(string id)
		{
			return payments.History.Any(payment => payment.ProductId == id);
		}
	}
}
