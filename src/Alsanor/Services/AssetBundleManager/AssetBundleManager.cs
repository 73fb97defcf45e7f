using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Coroutines;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// Resolves bundle names through the resolver and loads them through the loader, each after the
    /// bundles it depends on.
    /// </summary>
    public class AssetBundleManager : IAssetBundleManager
    {
        private readonly NLog.Log Log = NLog.Log.Logger<AssetBundleManager>();
        private readonly IAssetBundleResolver _resolver;
        private readonly AssetBundleLoader _loader;

        public AssetBundleManager(IAssetBundleResolver resolver, AssetBundleLoader loader)
        {
            _resolver = resolver;
            _loader = loader;
        }

        public bool HasAssetBundle(string assetBundleName)
        {
            return _resolver.HasBundle(assetBundleName);
        }

        public IEnumerator<AssetBundle> LoadAssetBundle(string assetBundleName, Action<float> reportProgress = null)
        {
            // Errors, an unknown name among them, reach the caller through the enumerator.
            return Coroutines.Coroutines.Empty().ContinueWith(() => LoadResolved(assetBundleName, reportProgress));
        }

        private IEnumerator<AssetBundle> LoadResolved(string assetBundleName, Action<float> reportProgress)
        {
            // Unknown names, of the bundle or of a dependency, throw here, before anything loads.
            var bundleInfo = _resolver.GetBundleInfo(assetBundleName);
            var dependencies = GetDependencies(bundleInfo, new List<IBundleInfo>());
            if (dependencies.Count == 0)
            {
                return _loader.LoadAssetBundle(bundleInfo, reportProgress);
            }

            // The progress runs over all bundles: bundle i of n reports from i/n to (i+1)/n.
            int count = dependencies.Count + 1;
            IEnumerator chain = Coroutines.Coroutines.Empty();
            for (int i = 0; i < dependencies.Count; i++)
            {
                var dependency = dependencies[i];
                var progress = Scale(reportProgress, i, count);
                chain = chain.ContinueWith(() => (IEnumerator) _loader.LoadAssetBundle(dependency, progress));
            }

            return chain.ContinueWith(() => _loader.LoadAssetBundle(bundleInfo, Scale(reportProgress, count - 1, count)));
        }

        /// <summary>
        /// Stops the downloads under way and unloads every bundle with its assets.
        /// </summary>
        public void Dispose()
        {
            Log.Debug("dispose: unload all bundles");
            _loader.CancelAll();
            AssetBundleCache.Clear();
        }

        /// <summary>
        /// The dependencies in load order, each once: a dependency's own dependencies come before
        /// it.
        /// </summary>
        private List<IBundleInfo> GetDependencies(IBundleInfo bundleInfo, List<IBundleInfo> visiting)
        {
            var result = new List<IBundleInfo>();
            visiting.Add(bundleInfo);
            foreach (var dependencyName in bundleInfo.Dependencies)
            {
                var dependency = _resolver.GetBundleInfo(dependencyName);
                if (visiting.Contains(dependency) || result.Contains(dependency))
                {
                    continue;
                }

                result.AddRange(GetDependencies(dependency, visiting).Where(d => !result.Contains(d)));
                result.Add(dependency);
            }

            return result;
        }

        private static Action<float> Scale(Action<float> reportProgress, int index, int count)
        {
            if (reportProgress == null)
            {
                return null;
            }

            return progress => reportProgress((index + progress) / count);
        }
    }
}
