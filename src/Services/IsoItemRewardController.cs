using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Coroutines;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// A building or decoration, put into the inventory; the reward's id is the item's id. Its
    /// picture is the shop image from the item's asset bundle.
    /// </summary>
    public class IsoItemRewardController : RewardController
    {
        [Inject]
        public IsoItemConfigService IsoItemConfigService { private get; set; }

        [Inject]
        public IsoItemStateService IsoItemStateService { private get; set; }

        [Inject]
        public InventoryStateService InventoryStateService { private get; set; }

        [Inject]
        public AssetBundleService AssetBundleService { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        public IsoItemRewardController(RewardConfig config) : base(config)
        {
        }

        /// <summary>
        /// Adds one item for each of the amount; an id without config adds nothing.
        /// </summary>
        public override void Claim()
        {
            var config = IsoItemConfigService.GetConfig(Id);
            if (config.HasNothing)
            {
                return;
            }

            for (int i = 0; i < Amount; i++)
            {
                InventoryStateService.AddItem(IsoItemStateService.CreateIsoItemFromConfig(config.Value, IntVector.Zero));
            }
        }

        /// <summary>
        /// Gives the shop image of the item's first level: the shop picture, else the first
        /// connectable piece of a connectable item, else the item itself. Null for an id without
        /// config.
        /// </summary>
        public override IEnumerator<Sprite> GetSprite(DownloadMonitor monitor = null)
        {
            var config = IsoItemConfigService.GetConfig(Id);
            if (config.HasNothing)
            {
                return Coroutines.Coroutines.Yield<Sprite>(null);
            }

            var isoItemConfig = config.Value;
            return AssetBundleService.LoadAssetBundle(isoItemConfig.AssetBundleName(1), monitor)
                .ContinueWith(bundle => ShopImage(isoItemConfig, bundle.LoadAllAssets<IsoItemViewConfig>()));
        }

        public override string GetTitleText()
        {
            return LocalisationService.GetText("reward.iso.title", "amount", Amount);
        }

        public override string GetSubtitleText()
        {
            return LocalisationService.GetIsoItemName(Id);
        }

        private static Sprite ShopImage(IsoItemConfig isoItemConfig, IsoItemViewConfig[] viewConfigs)
        {
            var viewConfig = viewConfigs.FirstOrDefault(view => view.Id == isoItemConfig.Id && view.Level == 1);
            if (viewConfig == null)
            {
                return null;
            }

            if (viewConfig.Shop != null)
            {
                return viewConfig.Shop;
            }

            if (isoItemConfig.Behaviour.IsConnectable && viewConfig.Connectables != null && viewConfig.Connectables.Length > 0)
            {
                return viewConfig.Connectables[0];
            }

            return viewConfig.Item;
        }
    }
}
