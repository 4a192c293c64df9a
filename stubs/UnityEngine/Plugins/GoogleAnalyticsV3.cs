// Stand-in for the Google Analytics plug-in's tracker component (GoogleAnalyticsV3): keeps every hit instead of sending it.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
    public string androidTrackingCode;
    public string IOSTrackingCode;
    public string otherTrackingCode;
    public string productName;
    public string bundleIdentifier;
    public string bundleVersion;
    public bool sendLaunchEvent;

    // Every hit, in order: "event <category>|<action>|<label>|<value>" or "screen <title>".
    public List<string> hits = new List<string>();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
        hits.Add("event " + eventCategory + "|" + eventAction + "|" + eventLabel + "|" + value);
    }

    public void LogScreen(string title) {
        hits.Add("screen " + title);
    }
}
