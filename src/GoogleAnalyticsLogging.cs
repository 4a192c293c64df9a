/*
 * Sends app events and screen views through a GoogleAnalyticsV3 component created on first use.
 * Log and LogView call Init while the field is null, and later calls reuse the cached component.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
 
public class GoogleAnalyticsLogging : ILogging
{
	private GoogleAnalyticsV3 googleAnalytics;
	
	public GoogleAnalyticsLogging() {
	}
	
	private void Init() {
		var original = Resources.Load("GAv3");
		GameObject obj = Object.Instantiate(original) as GameObject;
		
		// DontDestroyOnLoad keeps the prefab instance across scene loads, so the cached component
		// stays valid.
		Object.DontDestroyOnLoad(obj);
 
		googleAnalytics = obj.GetComponent<GoogleAnalyticsV3>();
		googleAnalytics.androidTrackingCode = "UA-XXXXXXXX-X";
		googleAnalytics.IOSTrackingCode = "UA-XXXXXXXX-X";
		googleAnalytics.otherTrackingCode = "UA-XXXXXXXX-X";
		googleAnalytics.bundleVersion = LoggingHelper.GetVersion();
		googleAnalytics.bundleIdentifier = "com.zentalor.castlesandcannons";
		googleAnalytics.productName = "Castles&Cannons";
		googleAnalytics.sendLaunchEvent = true;
	}
 
	public void Log(string message)
	{
		Log(message, new Dictionary<string, object>());		
	}
	 
	public void Log(string message, IDictionary<string, object> content) {
		if (googleAnalytics == null) {
			Init();
		}
		
		// These context fields are added into the caller's own dictionary; if the caller already
		// added one of these keys, Add throws.
		content.Add("client_version", LoggingHelper.GetVersion());
		content.Add("timestamp", LoggingHelper.GetTimestamp());
		content.Add("user_id", LoggingHelper.GetUserId());
		content.Add("session_id", LoggingHelper.GetSessionId());
		content.Add("device_id", LoggingHelper.GetDeviceId());
		
		// E.g. {level: 3} becomes "{level=3,client_version=...}" and is sent as the event label,
		// with the message as the action and value 0.
		var str = "{" + string.Join(",", content.Select(kv => kv.Key.ToString() + "=" + kv.Value.ToString()).ToArray()) + "}"; 
		
		googleAnalytics.LogEvent("app_event", message, str, 0L);
	}
 
	public void LogView(string viewName) {
		if (googleAnalytics == null) {
			Init();
		}
		googleAnalytics.LogScreen(viewName);
	}
}
