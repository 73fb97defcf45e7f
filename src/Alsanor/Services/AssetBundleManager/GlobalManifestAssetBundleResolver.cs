using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Services.AssetBundleManager
{
	public class GlobalManifestAssetBundleResolver : BundleManifestResolver
	{
		private readonly string _originBaseUrl;
		private readonly string _cdnBaseUrl;

		public GlobalManifestAssetBundleResolver(string originBaseUrl, string cdnBaseUrl, BundleManifest manifest, IEnumerable<string> activeVariants = null) : base(manifest, activeVariants)
		{
			// enforce trailing slashes in base urls
			_cdnBaseUrl = !cdnBaseUrl.EndsWith("/") ? cdnBaseUrl + '/' : cdnBaseUrl;
			_originBaseUrl = !originBaseUrl.EndsWith("/") ? originBaseUrl + '/' : originBaseUrl;
		}

		public override string GetUrlForAsset(IBundleInfo bundleInfo, bool cached)
		{
			// Cached requests go to the CDN and uncached ones to the origin, both as base +
			// platform + file; e.g. bundle "ui" with variant "hd" becomes
			// <base><platform>/ui_<hash>.hd.
			return cached
				? (_cdnBaseUrl + Platform.GetPlatformName() + '/' + GetFilePath(bundleInfo))
				: (_originBaseUrl + Platform.GetPlatformName() + '/' + GetFilePath(bundleInfo));
		}
		
		public override string[] GetUrlsForAsset(IBundleInfo bundleInfo, bool cached)
		{
			// Only one candidate URL is ever returned.
			return new[] {GetUrlForAsset(bundleInfo, cached)};
		}

		private static string GetFilePath(IBundleInfo bundle)
		{
			// we need the file hash not the bundle hash, so we can not rely on the names set by unity
			var file = bundle.Name + "_" + bundle.Hash128;
			var bundleInfo = bundle as BundleInfo;
			// Only a concrete BundleInfo adds the variant suffix; other IBundleInfo types never
			// get one.
			if (bundleInfo != null && bundleInfo.HasVariant)
			{
				file += "." + bundleInfo.Variant;
			}

			return file;
		}

		private string GetFilePath(AssetBundleName bundleName)
		{
			// we need the file hash not the bundle hash, so we can not rely on the names set by unity
			var file = bundleName.BaseName + "_" + GetAssetBundleHash(bundleName);
			if (bundleName.HasVariant)
			{
				file += "." + bundleName.Variant;
			}

			return file;
		}

		private Hash128 GetAssetBundleHash(AssetBundleName bundleName)
		{
			return _bundles[bundleName].Hash128;
		}
	}
}
