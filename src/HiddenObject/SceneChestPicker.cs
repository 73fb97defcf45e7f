using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Draws the chests hidden in a round: for each chest a rarity from the rarity weights, then a
    /// chest of that rarity from its weights. While disabled a round has no chests.
    /// </summary>
    public class SceneChestPicker
    {
        public const int ChestsPerScene = 2;

        [Inject]
        public SceneChestConfigService SceneChestConfigService { private get; set; }

        private bool isEnabled = true;

        public void Enable()
        {
            isEnabled = true;
        }

        public void Disable()
        {
            isEnabled = false;
        }

        public List<SceneChestConfig> Pick()
        {
            var chests = new List<SceneChestConfig>();
            if (!isEnabled)
            {
                return chests;
            }

            var rarityRandom = new WeightedRandom<Rarity>(SceneChestConfigService.RarityDropTable);
            for (var i = 0; i < ChestsPerScene; i++)
            {
                var rarity = rarityRandom.Next();
                chests.Add(new WeightedRandom<SceneChestConfig>(SceneChestConfigService.ChestDropTable(rarity)).Next());
            }

            return chests;
        }
    }
}
