/*
 * Sets the process-wide Json.NET default settings. It then creates generic collections over common
 * primitive types and string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
	public class InitJsonNetSettingsCommand : ICommand
	{
		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

		public void Execute()
		{
			ErrorAnalyticsService.AddBreadcrumb("init json.net");
			InitJsonNet();
			AvoidCodeStrippingForTypes();
		}

		private static void InitJsonNet()
		{
			// DefaultSettings is a factory used by every JsonConvert call that passes no explicit
			// settings, and each such call gets a new settings object. Invariant culture keeps
			// number and date text independent of the device locale. Ignore leaves out members
			// equal to their default value when serializing.
			JsonConvert.DefaultSettings = () =>
			{
				var settings = new JsonSerializerSettings();
				settings.Culture = System.Globalization.CultureInfo.InvariantCulture;
				settings.DefaultValueHandling = DefaultValueHandling.Ignore;

				return settings;
			};
		}

		private void AvoidCodeStrippingForTypes()
		{
			AvoidCodeStrippingForType<bool>();
			AvoidCodeStrippingForType<byte>();
			AvoidCodeStrippingForType<short>();
			AvoidCodeStrippingForType<uint>();
			AvoidCodeStrippingForType<int>();
			AvoidCodeStrippingForType<long>();
			AvoidCodeStrippingForType<double>();
			AvoidCodeStrippingForType<float>();
			AvoidCodeStrippingForType<char>();
			AvoidCodeStrippingForType<string>();
		}

		/// <summary>
		/// Creates each collection once and drops it at once. The references keep these closed
		/// generic types in the build, so Json.NET can create them at runtime.
		/// </summary>
		private void AvoidCodeStrippingForType<T>()
		{
			new List<T>();
			new Queue<T>();
			new HashSet<T>();
			new Stack<T>();
			new SortedSet<T>();
		}
	}
}
