// Stand-in for Alsanor.Services.Core.Exceptions of the SBS client SDK: the failure a request ends with when the server can't be reached.
using System;

namespace Alsanor.Services.Core.Exceptions
{
    /// <summary>
    /// Thrown (or handed back) when a request to the server fails on the way: here, while the
    /// stand-in is set offline (Networking.Offline).
    /// </summary>
    public class SbsNetworkingRequestFailedException : Exception
    {
        public SbsNetworkingRequestFailedException(string request, string reason)
            : base(string.Format("SBS request {0} failed: {1}", request, reason))
        {
            Request = request;
        }

        /// <summary>
        /// What was asked of the server, e.g. "GET buckets/game_state".
        /// </summary>
        public string Request { get; private set; }
    }
}
