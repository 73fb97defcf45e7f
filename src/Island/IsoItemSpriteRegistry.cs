/*
 * Looks up the sprites, colliders and animation frames of island items from view configs loaded
 * out of asset bundles. Register indexes each config by item id and then by level. The getters
 * pick the level from the item state and return null, an empty array or a fallback sprite when
 * nothing is registered. Connectable items choose one of their sprites from a neighbour mask built
 * from the grid map and the current selection.
 */
using System.Collections.Generic;
using NLog;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class IsoItemSpriteRegistry
	{
		[Inject]
		public GridMap GridMap { private get; set; }

		[Inject]
		public SelectedIsoItemProvider SelectedIsoItemProvider { private get; set; }

		private readonly Log Log = Log.Logger<IsoItemSpriteRegistry>();

		private List<Sprite> fallbackSprites;
		/// <summary>
		/// Bundle names already read; Register skips any bundle listed here.
		/// </summary>
		private readonly HashSet<string> loadedAssetBundleNames = new HashSet<string>();
		/// <summary>
		/// Item id to level to config; a later config with the same id and level replaces the
		/// earlier one.
		/// </summary>
		private readonly Dictionary<string, Dictionary<int, IsoItemViewConfig>> viewConfigs =
			new Dictionary<string, Dictionary<int, IsoItemViewConfig>>();

		public void Init(List<Sprite> fallbackSprites)
		{
			this.fallbackSprites = fallbackSprites;
		}

		public void Register(AssetBundle bundle)
		{
			if (loadedAssetBundleNames.Contains(bundle.name))
			{
				return; // don't reload bundles
			}
			IsoItemViewConfig[] array = bundle.LoadAllAssets<IsoItemViewConfig>();
			foreach (IsoItemViewConfig current in array)
			{
				// GetOrCreateConfig does not store a new inner map, so the assignment two lines
				// below is what adds it.
				Dictionary<int, IsoItemViewConfig> configsByLevel = this.GetOrCreateConfig(current.Id);
				configsByLevel[current.Level] = current;
				viewConfigs[current.Id] = configsByLevel;
			}
			loadedAssetBundleNames.Add(bundle.name);
		}

		private Dictionary<int, IsoItemViewConfig> GetOrCreateConfig(string id)
		{
			Dictionary<int, IsoItemViewConfig> result;
			if (!viewConfigs.TryGetValue(id, out result))
			{
				result = new Dictionary<int, IsoItemViewConfig>();
			}
			return result;
		}

		/// <summary>
		/// Ground tiles are always read from level 1 of the ground tile config's id.
		/// </summary>
		public Sprite GetGroundTile(IsoItemState isoItem)
		{
			var spec = isoItem.GroundTileConfig.Id;
			if (Contains(spec, 1))
			{
				return viewConfigs[spec][1].Item;
			}
			return null;
		}

		public Sprite GetSprite(IsoItemState isoItem, bool useBaseConnectableSprite = false)
		{
			var assetBundleLevel = isoItem.AssetBundleLevel();
			return GetSprite(isoItem, useBaseConnectableSprite, assetBundleLevel);
		}

		public Sprite GetNextLevelSprite(IsoItemState isoItem)
		{
			var assetBundleLevel = isoItem.NextAssetBundleLevel();
			return GetSprite(isoItem, false, assetBundleLevel);
		}

		/// <summary>
		/// True only when the next level is registered and has at least one animation frame.
		/// </summary>
		public bool ContainsNextLevelAnimationFrame(IsoItemState isoItem)
		{
			var assetBundleLevel = isoItem.NextAssetBundleLevel();
			return Contains(isoItem.Id, assetBundleLevel) && viewConfigs[isoItem.Id][assetBundleLevel].Animations.Length > 0;
		}

		public Sprite GetNextLevelAnimationFrame(IsoItemState isoItem)
		{
			if (ContainsNextLevelAnimationFrame(isoItem))
			{
				var assetBundleLevel = isoItem.NextAssetBundleLevel();
				return viewConfigs[isoItem.Id][assetBundleLevel].Animations[0];
			}
			return null;
		}

		/// <summary>
		/// Uses level 1 and prefers the dedicated shop sprite, then the first connectable sprite
		/// for connectable items, then the plain item sprite.
		/// </summary>
		public Sprite GetShopImage(IsoItemConfig isoItem)
		{
			if (Contains(isoItem.Id, 1))
			{
				var config = viewConfigs[isoItem.Id][1];
				
				if (config.Shop != null)
				{
					return config.Shop;
				}
				
				if (isoItem.Behaviour.IsConnectable && config.Connectables != null && config.Connectables.Length > 0)
				{
					return config.Connectables[0];
				}
				
				return config.Item;
			}

			Log.Warn("No sprite found for: {0}, level {1}. Falling back to default asset.", isoItem.Id, 1);
			// Picks a fallback by size, capped at the last entry: size 3 with two fallbacks gives
			// index 1.
			int fallbackIndex = Mathf.Min(isoItem.Size - 1, fallbackSprites.Count - 1);
			return fallbackSprites[fallbackIndex];
		}

		public Collider2D GetCollider(IsoItemState isoItem)
		{
			int assetBundleLevel = isoItem.AssetBundleLevel();
			if (Contains(isoItem.Id, assetBundleLevel))
			{
				return viewConfigs[isoItem.Id][assetBundleLevel].Hit;
			}

			return null;
		}

		public Sprite[] GetAnimationFrames(IsoItemState isoItem)
		{
			int assetBundleLevel = isoItem.AssetBundleLevel();
			if (Contains(isoItem.Id, assetBundleLevel))
			{
				return viewConfigs[isoItem.Id][assetBundleLevel].Animations;
			}

			return new Sprite[0];
		}

		public Sprite GetShadowSprite(IsoItemState isoItem)
		{
			int assetBundleLevel = isoItem.AssetBundleLevel();
			if (Contains(isoItem.Id, assetBundleLevel) && !isoItem.Config.Behaviour.IsConnectable)
			{
				return viewConfigs[isoItem.Id][assetBundleLevel].Shadow;
			}

			return null;
		}

		/// <summary>
		/// Connectable items take the base sprite at index 0 when asked, otherwise the sprite
		/// chosen by the neighbour mask.
		/// </summary>
		private Sprite GetSprite(IsoItemState isoItem, bool useBaseConnectableSprite, int level)
		{
			if (Contains(isoItem.Id, level))
			{
				if (isoItem.Config.Behaviour.IsConnectable)
				{
					var index = 0;
					if (!useBaseConnectableSprite)
					{
						index = GetConnectableIndex(isoItem);
					}
					return viewConfigs[isoItem.Id][level].Connectables[index];
				}
				else
				{
					return viewConfigs[isoItem.Id][level].Item;
				}
			}

			Log.Warn("No sprite found for: {0}, level {1}. Falling back to default asset.", isoItem.Id, level);
			int fallbackIndex = Mathf.Min(isoItem.Config.Size - 1, fallbackSprites.Count - 1);
			return fallbackSprites[fallbackIndex];
		}

		private bool Contains(string isoItemId, int isoItemLevel)
		{
			return viewConfigs.ContainsKey(isoItemId) && viewConfigs[isoItemId].ContainsKey(isoItemLevel);
		}

		/// <summary>
		/// Builds a 4-bit mask, with north-west 1, north-east 2, south-east 4 and south-west 8,
		/// giving 0 to 15. For example, neighbours only to the north-east and south-west give 10,
		/// the index into Connectables.
		/// </summary>
		private int GetConnectableIndex(IsoItemState isoItem)
		{
			var selectedIsoItem = SelectedIsoItemProvider.SelectedIsoItem;

			var position = isoItem.Origin;

			var result = 0;

			if (GridMap.HasConnectedNeighbourAt(isoItem, position + IntVector.NorthWest, selectedIsoItem))
			{
				result++;
			}

			if (GridMap.HasConnectedNeighbourAt(isoItem, position + IntVector.NorthEast, selectedIsoItem))
			{
				result += 2;
			}

			if (GridMap.HasConnectedNeighbourAt(isoItem, position + IntVector.SouthEast, selectedIsoItem))
			{
				result += 4;
			}

			if (GridMap.HasConnectedNeighbourAt(isoItem, position + IntVector.SouthWest, selectedIsoItem))
			{
				result += 8;
			}

			return result;
		}
	}
}
