/*
 * Static helpers that write log entries and errors. A log entry goes as an analytics event under
 * the "Log" category to an analytics service taken from the MvvmCross container. An exception goes
 * to App Center Crashes with its message attached.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using MvvmCross;

namespace RenroFen.Services
{
    public static class Logger
    {
        const string ConstantAnalyticsLogCategory = "Log";
        const string ConstantAppCenterErrorCategory = "Error";

        /// <summary>
        /// The service is looked up in the container on first use, not when the class is first
        /// touched.
        /// </summary>
        static readonly Lazy<IAnalyticsService> AnalyticsService =
            new Lazy<IAnalyticsService>(() => Mvx.IoCProvider.Resolve<IAnalyticsService>());

        public static void AddLog(string message, string value = "", bool isForced = true)
        {
            // When isForced is false the call does nothing, so callers can pass a flag to turn a
            // log line off.
            if ( isForced )
            {
                AnalyticsService.Value.TrackEvent(
                    ConstantAnalyticsLogCategory,
                    new Dictionary<string, string> { [message] = value });
            }
        }

        public static void AddError(Exception exception, string message = "")
        {
            // The optional message is attached under the "Error" property key, and is an empty
            // string when it is omitted.
            Crashes.TrackError(
                exception,
                new Dictionary<string, string> { [ConstantAppCenterErrorCategory] = message });
        }
    }
}
