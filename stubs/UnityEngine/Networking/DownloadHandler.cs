// Stand-in for UnityEngine.Networking's download handlers: DownloadHandler keeps the fetched bytes (as text); DownloadHandlerBuffer is the plain one; DownloadHandlerAssetBundle gives the bundle read from them.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] _data;

        public virtual string text
        {
            get { return _data == null ? null : Encoding.UTF8.GetString(_data); }
        }

        internal virtual void Receive(byte[] received, string url, bool succeeded)
        {
            _data = received;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public AssetBundle assetBundle { get; private set; }

        public override string text
        {
            get { throw new NotSupportedException("Raw data access is not supported for asset bundles"); }
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            // A request whose handler is not a DownloadHandlerAssetBundle gives null here, unlike
            // Unity, which throws.
            var handler = www.downloadHandler as DownloadHandlerAssetBundle;
            return handler == null ? null : handler.assetBundle;
        }

        internal override void Receive(byte[] received, string url, bool succeeded)
        {
            base.Receive(received, url, succeeded);
            if (succeeded && received != null)
            {
                assetBundle = AssetBundle.FromBytes(AssetBundle.NameFromUrl(url), received);
            }
        }
    }
}
