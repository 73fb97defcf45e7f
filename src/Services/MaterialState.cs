/*
 * Holds one material's id and amount, each set through a property that calls Assert.InWriteMode
 * before storing; both backing fields are marked JsonIgnore.
 */
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	public class MaterialState
	{
		[Newtonsoft.Json.JsonIgnoreAttribute] 
		private string id;

		[Newtonsoft.Json.JsonIgnoreAttribute] 
		private int amount;

		[Newtonsoft.Json.JsonIgnore]
		public string Id
		{
			get { return id; }
			set
			{
				Assert.InWriteMode();
				id = value;
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public int Amount
		{
			get { return amount; }
			set
			{
				Assert.InWriteMode();
				amount = value;
			}
		}
	}
}
