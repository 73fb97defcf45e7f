// Stand-in for Alsanor.Services.Core.Exceptions of the SBS client SDK: the failure a request ends with when the server can't be reached.
using System;

namespace Alsanor.Services.Core.Exceptions
{
    /// <summary>
    /// Thrown (or handed back) when a request to the server fails on the way; the in-process
    /// stand-in server is always reached.
    /// </summary>
    public class SbsNetworkingRequestFailedException : Exception
    {
    }
}
