using NLog;
using UnityEngine;
using System;
using System.Collections.Generic;
using Alsanor.Services.ErrorAnalytics;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Implements the error analytics interface on top of the ErrorAnalytics SDK. Init starts the
    /// SDK with the current environment's game id and a named host object, then records a first
    /// breadcrumb. Breadcrumbs are recorded only while the SDK reports itself as initialized, and
    /// are otherwise dropped. Each report goes to SBSErrorReporter at a fixed severity and is also
    /// written to the Unity console.
    /// </summary>
    public class SBSErrorAnalyticsService : IErrorAnalyticsService
    {
        private readonly Log Log = Log.Logger<SBSErrorAnalyticsService>();

        private const string GameObjectName = "ErrorAnalyticsHost";

        public void Init()
        {
            ErrorAnalytics.Init(AppEnvironment.GetCurrent().SBSGameId, 50, false, SDKHostUtil.CreateHost(GameObjectName), false);
            // Sent after ErrorAnalytics.Init, so the IsInitialized check in AddBreadcrumb can
            // pass.
            AddBreadcrumb("init EA");
        }

        public bool IsInitialized()
        {
            return ErrorAnalytics.isInitialized;
        }

        public void UpdateUserInfo(string deviceId, string userId)
        {
            ErrorAnalytics.UpdateSbsInfo(deviceId, userId);
        }

        public void AddBreadcrumb(string breadcrumb)
        {
            if (IsInitialized())
            {
                // Each breadcrumb is prefixed with the UTC time in brackets, in the default
                // DateTime format, and the same text is logged locally.
                string breadcrumbWithTimeStamp = string.Format ("[{0}] {1}", DateTime.UtcNow, breadcrumb);
                Log.Info("add breadcrumb: {0}", breadcrumbWithTimeStamp);
                ErrorAnalytics.AddBreadcrumb (breadcrumbWithTimeStamp);
            }
        }

        public void NotifyStart ()
        {
            ErrorAnalytics.NotifyStart ();
        }

        public void ReportException(Exception exception)
        {
            // Exceptions are reported as Fatal with no metadata.
            SBSErrorReporter.Log (ErrorAnalytics.LogSeverity.Fatal, exception.Message, exception.StackTrace, null);
            Debug.LogErrorFormat("{0}\n{1}", exception.Message, exception.StackTrace);
        }

        public void ReportNetworkError(CustomNetworkException exception)
        {
            // Network errors are reported at Warning level and carry the exception's own metadata.
            SBSErrorReporter.Log (ErrorAnalytics.LogSeverity.Warning, exception.Message, exception.StackTrace, exception.Metadata);
            Debug.LogWarningFormat("{0}\n{1}", exception.Message, exception.StackTrace);
        }

        public void ReportWarning(string message, Dictionary<string, object> metadata = null)
        {
            // Plain warnings have no stack trace, so an empty string is passed.
            SBSErrorReporter.Log (ErrorAnalytics.LogSeverity.Warning, message, string.Empty, metadata);
            Debug.LogWarningFormat("{0}", message);
        }
    }
}
