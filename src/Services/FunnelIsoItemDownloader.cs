using Alsanor.Adv5.Island;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Downloads the island's item bundles while the tutorial runs, before the island scene and
    /// its own downloader exist, so the island later finds them in the cache.
    /// </summary>
    public class FunnelIsoItemDownloader : IsoItemDownloader
    {
    }
}
