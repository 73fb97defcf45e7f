using System;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// Hears how far asset bundle downloads are: each report names the bundle and its progress
    /// from 0 to 1.
    /// </summary>
    public class DownloadMonitor
    {
        public event Action<string, float> OnProgress = (bundleName, progress) => { };

        /// <summary>
        /// The last progress reported, from 0 to 1.
        /// </summary>
        public float Progress { get; private set; }

        public virtual void ReportProgress(string bundleName, float progress)
        {
            Progress = progress;
            OnProgress(bundleName, progress);
        }
    }
}
