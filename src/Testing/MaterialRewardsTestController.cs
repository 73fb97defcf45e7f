/*
 * Init writes the material list into MaterialsText and hooks up the grant and close buttons.
 * Granting hands GameStateService.Save an action that adds GrantAmount of each listed material,
 * then rewrites the list. Closing unhooks both buttons before unloading the scene. Materials are
 * gathered one Rarity value at a time, in the enum's declared order, so the list and the grants
 * follow that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Testing
{
	/// <summary>
	/// Debug scene listing every material with the amount the player has; the grant button gives
	/// GrantAmount of each and saves.
	/// </summary>
	public class MaterialRewardsTestController : SceneController<MaterialRewardsTestController, MaterialRewardsTestRoot>
	{
		public const int GrantAmount = 10;

		[Inject] public MaterialConfigService MaterialConfigService { private get; set; }
		[Inject] public MaterialStateService MaterialStateService { private get; set; }
		[Inject] public IGameStateService GameStateService { private get; set; }

		public override IEnumerator Init()
		{
			ShowMaterials();
			SceneRoot.GrantButton.onClick.AddListener(OnGrant);
			SceneRoot.CloseButton.onClick.AddListener(Close);
			return base.Init();
		}

		private IEnumerable<MaterialConfig> GetMaterials()
		{
			return Enum.GetValues(typeof(Rarity)).Cast<Rarity>()
				.SelectMany(rarity => MaterialConfigService.GetConfigsByRarity(rarity));
		}

		private void ShowMaterials()
		{
			// Each material gets one line of id, rarity in brackets and current amount; an id X of
			// rarity R holding 3 shows as "X (R): 3".
			SceneRoot.MaterialsText.text = string.Join("\n", GetMaterials()
				.Select(config => string.Format("{0} ({1}): {2}", config.Id, config.Rarity, MaterialStateService.GetMaterialAmount(config.Id))));
		}

		private void OnGrant()
		{
			GameStateService.Save(() =>
			{
				foreach (var config in GetMaterials())
				{
					MaterialStateService.Add(new RequiredMaterialConfig { Id = config.Id, Amount = GrantAmount });
				}
			});
			ShowMaterials();
		}

		private void Close()
		{
			// The listeners are removed before the unload, so neither button keeps calling into
			// this controller once its scene is gone.
			SceneRoot.GrantButton.onClick.RemoveAllListeners();
			SceneRoot.CloseButton.onClick.RemoveAllListeners();
			SceneLoader.Unload(typeof(MaterialRewardsTestRoot));
		}
	}
}
