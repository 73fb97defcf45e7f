using System.Collections.Generic;
using System.Linq;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Follows a set of bundles as one download: the progress reported is the average over all of
    /// them, so 2 of 4 bundles done gives 0.5. A bundle outside the set joins it when it reports.
    /// </summary>
    public class AccumulatedDownloadMonitor : DownloadMonitor
    {
        private readonly Dictionary<string, float> progresses;

        public AccumulatedDownloadMonitor(IEnumerable<string> bundleNames)
        {
            progresses = bundleNames.Distinct().ToDictionary(name => name, name => 0f);
        }

        public override void ReportProgress(string bundleName, float progress)
        {
            progresses[bundleName] = progress;
            base.ReportProgress(bundleName, progresses.Values.Sum() / progresses.Count);
        }
    }
}
