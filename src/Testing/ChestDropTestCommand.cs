using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;

namespace Alsanor.Adv5.Testing
{
	/// <summary>
	/// Debug command that picks the chests of many scenes and logs how often each chest was drawn,
	/// to check the drop tables.
	/// </summary>
	public class ChestDropTestCommand : ICommand
	{
		private const int SceneCount = 1000;

		private readonly NLog.Log Log = NLog.Log.Logger<ChestDropTestCommand>();

		[Inject] public InjectionFactory InjectionFactory { private get; set; }

		public void Execute()
		{
			var picker = InjectionFactory.Create<SceneChestPicker>();
			var drops = new Dictionary<string, int>();
			var chestCount = 0;

			for (int i = 0; i < SceneCount; i++)
			{
				foreach (var chest in picker.Pick())
				{
					var key = string.Format("{0} ({1}): {2}x {3} {4}", chest.Id, chest.Rarity, chest.Reward.Amount, chest.Reward.Type, chest.Reward.Id);
					int count;
					drops.TryGetValue(key, out count);
					drops[key] = count + 1;
					chestCount++;
				}
			}

			Log.Info("[Chest] {0} chests in {1} scenes", chestCount, SceneCount);
			foreach (var drop in drops.OrderByDescending(pair => pair.Value))
			{
				Log.Info("[Chest] {0} - {1}x ({2:P1})", drop.Key, drop.Value, (float) drop.Value / chestCount);
			}
		}
	}
}
