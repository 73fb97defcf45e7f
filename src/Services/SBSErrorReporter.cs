using System.Collections.Generic;
using Alsanor.Services.ErrorAnalytics;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Sends an error report to SBS error analytics, with the breadcrumbs gathered before it.
    /// </summary>
    public static class SBSErrorReporter
    {
        public static void Log(ErrorAnalytics.LogSeverity severity, string message, string stackTrace, Dictionary<string, object> metadata)
        {
            ErrorAnalytics.Log(severity, message, stackTrace, metadata);
        }
    }
}
