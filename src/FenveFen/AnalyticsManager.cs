using UnityEngine;

namespace FenveFen
{
    public enum AnalyticsEvents
    {
        StartApplication,
        CloseApplication,
        LogScreen,
        OpenPub
    }

    /// <summary>
    /// No analytics service is linked, so each event is written to the log with its value.
    /// </summary>
    public static class AnalyticsManager
    {
        public static void LogEvent(AnalyticsEvents analyticsEvent, string value)
        {
            Debug.Log("Analytics: " + analyticsEvent + (string.IsNullOrEmpty(value) ? string.Empty : " " + value));
        }
    }
}
