// Stand-in for Alsanor.Services.ErrorAnalytics of the SBS client SDK: error reports and the breadcrumbs before them, written to the log.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Alsanor.Services.ErrorAnalytics
{
    /// <summary>
    /// Error analytics: a report is written to the log with its metadata, the user and the last
    /// breadcrumbs (at most the number Init was given).
    /// </summary>
    public static class ErrorAnalytics
    {
        public enum LogSeverity
        {
            Warning,
            Error,
            Fatal
        }

        private static readonly List<string> breadcrumbs = new List<string>();
        private static int maxBreadcrumbs;
        private static string gameId;
        private static string sbsDeviceId;
        private static string sbsUserId;

        public static bool isInitialized { get; private set; }

        public static void Init(string gameId, int maxBreadcrumbs, bool reportLoggedErrors, GameObject host, bool verbose)
        {
            ErrorAnalytics.gameId = gameId;
            ErrorAnalytics.maxBreadcrumbs = maxBreadcrumbs;
            breadcrumbs.Clear();
            isInitialized = true;
            Debug.Log(string.Format("[ErrorAnalytics] init for game {0}", gameId));
        }

        public static void UpdateSbsInfo(string deviceId, string userId)
        {
            sbsDeviceId = deviceId;
            sbsUserId = userId;
        }

        public static void AddBreadcrumb(string breadcrumb)
        {
            breadcrumbs.Add(breadcrumb);
            if (breadcrumbs.Count > maxBreadcrumbs)
            {
                breadcrumbs.RemoveRange(0, breadcrumbs.Count - maxBreadcrumbs);
            }
        }

        public static void NotifyStart()
        {
            Debug.Log(string.Format("[ErrorAnalytics] start of game {0} (user {1})", gameId, sbsUserId));
        }

        /// <summary>
        /// Reports an error: a warning is logged as a warning, an error or a fatal one as an error.
        /// </summary>
        public static void Log(LogSeverity severity, string message, string stackTrace, Dictionary<string, object> metadata)
        {
            var report = new StringBuilder();
            report.AppendFormat("[ErrorAnalytics] {0}: {1} (user {2}, device {3})", severity, message, sbsUserId, sbsDeviceId);
            if (metadata != null && metadata.Count > 0)
            {
                report.Append("\nmetadata: ")
                    .Append(string.Join(", ", metadata.Select(pair => pair.Key + "=" + pair.Value)));
            }

            if (!string.IsNullOrEmpty(stackTrace))
            {
                report.Append("\n").Append(stackTrace);
            }

            if (breadcrumbs.Count > 0)
            {
                report.Append("\nbreadcrumbs:\n  ").Append(string.Join("\n  ", breadcrumbs));
            }

            if (severity == LogSeverity.Warning)
            {
                Debug.LogWarning(report.ToString());
            }
            else
            {
                Debug.LogError(report.ToString());
            }
        }
    }
}
