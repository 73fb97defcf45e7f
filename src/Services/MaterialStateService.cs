/*
 * Tracks material amounts in a GameStateDictionary keyed by material id and answers whether
 * requirements are met and what is missing. Amounts never go below 0 through Set, Add or Consume,
 * and entries are created on the first Set or Add. An optional secondaryLookup adds extra amounts
 * per id to what is held, for the checks that accept it; shortfall lists feed cost and rarity
 * queries through MaterialConfigService.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	public class MaterialStateService
	{
		[Inject]
		public MaterialConfigService MaterialConfigService { get; set; }


		private GameStateDictionary<string, MaterialState> materials;

		public IEnumerable<MaterialState> Materials
		{
			get { return materials.Values; }
		}

		public void Init(GameStateDictionary<string, MaterialState> materialState)
		{
			// Must run before any other member, since they all read materials.
			materials = materialState;
		}

		public int GetMaterialAmount(string id, Dictionary<string, int> secondaryLookup = null)
		{
			// Unknown ids count as 0; with 3 held and 2 in secondaryLookup the result is 5.
			var total = 0;
			if (materials.ContainsKey(id))
			{
				total += materials[id].Amount;
			}
			if (secondaryLookup != null && secondaryLookup.ContainsKey(id))
			{
				total += secondaryLookup[id];
			}
			return total;
		}

		public void SetMaterialAmount(string id, int amount)
		{
			MaterialState item;
			if (materials.ContainsKey(id))
			{
				item = materials[id];
			}
			else
			{
				item = new MaterialState {
					Id = id
				};
				materials.Add(item.Id, item);
			}
			item.Amount = Mathf.Max(0, amount);
		}

		public bool HasEnough(List<RequiredMaterialConfig> requirements)
		{
			// All returns true for an empty list; the single check below ignores any secondary
			// lookup.
			return requirements.All(requirement => HasEnough(requirement));
		}

		public bool HasEnough(RequiredMaterialConfig requirement)
		{
			return GetMaterialAmount(requirement.Id) >= requirement.Amount;
		}

		public void Add(RequiredMaterialConfig materialConfig)
		{
			MaterialState item;
			if (materials.ContainsKey(materialConfig.Id))
			{
				item = materials[materialConfig.Id];
			}
			else
			{
				item = new MaterialState {
					Id = materialConfig.Id
				};
				materials.Add(item.Id, item);
			}
			// A negative amount subtracts, with the result clamped at 0.
			item.Amount = Mathf.Max(0, item.Amount + materialConfig.Amount);
		}

		public void Consume(List<RequiredMaterialConfig> requirements)
		{
			foreach (RequiredMaterialConfig requirement in requirements)
			{
				Consume(requirement);
			}
		}

		private void Consume(RequiredMaterialConfig requirement)
		{
			// Ids never stored are skipped, and consuming more than is held leaves 0.
			if (materials.ContainsKey(requirement.Id))
			{
				MaterialState item = materials[requirement.Id];
				item.Amount = Mathf.Max(0, item.Amount - requirement.Amount);
			}
		}

		public CostConfig GetMissingMaterialsCost(List<RequiredMaterialConfig> requirements)
		{
			var missingRequirements = GetMissingMaterials(requirements);
			var cost = new CostConfig {
				CurrencyType = CurrencyType.Diamonds
			};
			foreach (var requirement in missingRequirements)
			{
				var material = MaterialConfigService.GetConfig(requirement.Id);
				// Each missing unit costs the material's configured Cost.Amount: 3 missing at 4
				// each adds 12.
				cost.Amount += requirement.Amount * material.Cost.Amount;
			}
			return cost;
		}

		public List<RequiredMaterialConfig> GetMissingMaterialsForUpgradesByRarity(IsoItemState isoItem, int upgradesCount, Rarity rarity, Dictionary<string, int> secondaryLookup = null)
		{
			var requirements = new Dictionary<string, RequiredMaterialConfig>();
			// Covers levels from the current one up to, but not including, the lower of Level +
			// upgradesCount and MaxLevel, reading LevelConfigs[i] for each: level 2, count 3 and
			// max 4 check levels 2 and 3.
			var lastLevel = Mathf.Min(isoItem.Level + upgradesCount, isoItem.Config.MaxLevel());
			for (var i = isoItem.Level; i < lastLevel; i++)
			{
				// if the item is currently upgrading don't add that level materials
				if (i == isoItem.Level && isoItem.IsUpgradeInProgress)
				{
					continue;
				}
				var currLevelMaterials = isoItem.Config.LevelConfigs[i].RequiredMaterials;
				// Merge materials
				foreach (var material in currLevelMaterials)
				{
					var materialConfig = MaterialConfigService.GetConfig(material.Id);
					if (materialConfig.Rarity == rarity)
					{
						if (!requirements.ContainsKey(material.Id))
						{
							requirements[material.Id] = new RequiredMaterialConfig {
								Id = material.Id
							};
						}
						// Amounts of the same material across levels are summed before comparing
						// with the inventory.
						requirements[material.Id].Amount += material.Amount;
					}
				}
			}
			return GetMissingMaterials(requirements.Values, secondaryLookup);
		}

		public List<RequiredMaterialConfig> GetMissingMaterialsForUpgradeByRarity(IsoItemConfig isoItem, int level, Rarity rarity, Dictionary<string, int> secondaryLookup = null)
		{
			// Checks one given level of a config, not of a placed item, so no in-progress upgrade
			// is skipped.
			var materialsForRarity = isoItem.LevelConfigs[level].RequiredMaterials.Where(requirement =>
				MaterialConfigService.GetConfig(requirement.Id).Rarity == rarity);
			return GetMissingMaterials(materialsForRarity, secondaryLookup);
		}

		private List<RequiredMaterialConfig> GetMissingMaterials(IEnumerable<RequiredMaterialConfig> requirements, Dictionary<string, int> secondaryLookup = null)
		{
			var missingRequirements = new List<RequiredMaterialConfig>();
			foreach (var requirement in requirements)
			{
				var amountInInventory = GetMaterialAmount(requirement.Id, secondaryLookup);
				if (amountInInventory < requirement.Amount)
				{
					// Only the shortfall is listed: 7 required with 5 held lists 2.
					var missingRequirement = new RequiredMaterialConfig {
						Id = requirement.Id,
						Amount = requirement.Amount - amountInInventory
					};
					missingRequirements.Add(missingRequirement);
				}
			}
			return missingRequirements;
		}

		public List<string> GetMaterialsWithLeastAmount(Rarity rarity, Dictionary<string, int> secondaryLookup = null)
		{
			// Groups ids by held amount in ascending key order, so the first group holds every
			// material tied at the lowest amount; with no materials of this rarity, the default
			// pair's Value is null.
			SortedList<int, List<string>> materialsByAmount = new SortedList<int, List<string>>();
			var rarityMaterials = MaterialConfigService.GetConfigsByRarity(rarity);
			foreach (var material in rarityMaterials)
			{
				var amountInInventory = GetMaterialAmount(material.Id, secondaryLookup);
				if (!materialsByAmount.ContainsKey(amountInInventory))
				{
					materialsByAmount.Add(amountInInventory, new List<string>());
				}
				materialsByAmount[amountInInventory].Add(material.Id);
			}
			return materialsByAmount.FirstOrDefault().Value;
		}
	}
}
