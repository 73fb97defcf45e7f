using System.Collections.Generic;
using UnityEngine;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// One reward of a purchase, a chest or a star box card: what it is, how it looks, and
    /// Claim, which grants it. Claim changes the game state, so it runs inside
    /// GameStateService.Save.
    /// </summary>
    public abstract class RewardController
    {
        protected RewardController(RewardConfig config)
        {
            Config = config;
        }

        public RewardConfig Config { get; private set; }

        public string Id
        {
            get { return Config.Id; }
        }

        public virtual int Amount
        {
            get { return Config.Amount; }
        }

        public abstract void Claim();

        /// <summary>
        /// The reward's picture; rewards whose picture is downloaded report to the monitor, which
        /// may be null.
        /// </summary>
        public abstract IEnumerator<Sprite> GetSprite(DownloadMonitor monitor = null);

        public abstract string GetTitleText();

        public abstract string GetSubtitleText();
    }
}
