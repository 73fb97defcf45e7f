using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Services.AssetBundleManager
{
	public class RemoteException : Exception
	{
		private string _statusText;

		public RemoteException() { }
		public RemoteException(string statusText) : base(statusText)
		{
			_statusText = statusText;
		}

		public override string Message
		{
			get
			{
				return "RemoteException " + _statusText;
			}
		}
	}

	class TimeoutRemoteException : RemoteException
	{
		public TimeoutRemoteException(string message) : base(message) { }
	}

	public static class DownloadHelper
	{
#if UNITY_WEBGL && !UNITY_EDITOR
		static public bool UseWWW = true;
#else
		static public bool UseWWW = false;
#endif

		static public IEnumerator<AssetBundle> DownloadAssetBundleUncached(string bundleName, string url, uint crc = 0, Action<float> reportProgress = null)
		{
			if(!url.StartsWith("jar:") && !url.Contains("?"))
				url += "?" + DateTime.Now.ToFileTimeUtc();
			if(UseWWW || url.StartsWith("jar:"))
				return WWWHelper.DownloadAssetBundleUncached(bundleName, url, crc, reportProgress);
			else
				return WebRequestHelper.DownloadAssetBundleUncached(bundleName, url, crc, reportProgress);
		}

		static public IEnumerator<AssetBundle> DownloadAssetBundleCached(string bundleName, string url, Hash128 hash, uint crc, Action<float> reportProgress = null)
		{
			if(UseWWW || url.StartsWith("jar:"))
				return WWWHelper.DownloadAssetBundleCached(bundleName, url, hash, crc, reportProgress);
			else
				return WebRequestHelper.DownloadAssetBundleCached(bundleName, url, hash, crc, reportProgress);
		}

		static public IEnumerator<AssetBundle> DownloadAssetBundleCached(string bundleName, string url, uint version, uint crc = 0, Action<float> reportProgress = null)
		{
			if(UseWWW || url.StartsWith("jar:"))
				return WWWHelper.DownloadAssetBundleCached(bundleName, url, version, crc, reportProgress);
			else
				return WebRequestHelper.DownloadAssetBundleCached(bundleName, url, version, crc, reportProgress);
		}

		static public IEnumerator<string> DownloadText(string url)
		{
			if (UseWWW)
				return WWWHelper.DownloadText(url);
			else
				return WebRequestHelper.DownloadText(url);
		}
	}
}
