/*
 * Error reporting: setup, the device and user ids attached to reports, breadcrumbs, and
 * exceptions, with network failures reported separately.
 */
using System;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public interface IErrorAnalyticsService
    {
        void Init();

        void UpdateUserInfo(string deviceId, string userId);

        void AddBreadcrumb(string breadcrumb);

        void ReportException(Exception exception);

        void ReportNetworkError(CustomNetworkException exception);
    }
}
