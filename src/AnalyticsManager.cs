using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// No analytics service here: events are written to the log.
/// </summary>
public static class AnalyticsManager
{
    public static void LogEvent(string nameEvent, Dictionary<string, string> parameters, bool isImmediately)
    {
        string text = "Analytics event " + nameEvent;
        foreach (KeyValuePair<string, string> p in parameters)
        {
            text += " " + p.Key + "=" + p.Value;
        }
        Debug.Log(text);
    }
}
