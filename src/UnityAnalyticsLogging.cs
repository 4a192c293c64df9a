using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// Sends events and views to Unity Analytics as custom events.
/// </summary>
public class UnityAnalyticsLogging : ILogging
{
	public UnityAnalyticsLogging() {
	}

	public void Log(string message)
	{
		Log(message, new Dictionary<string, object>());
	}

	public void Log(string message, IDictionary<string, object> content) {
		// Indexers rather than Add, so a caller's key of the same name is overwritten, not thrown on.
		content["client_version"] = LoggingHelper.GetVersion();
		content["user_id"] = LoggingHelper.GetUserId();
		content["session_id"] = LoggingHelper.GetSessionId();

		Analytics.CustomEvent(message, content);
	}

	public void LogView(string viewName) {
		Log("view", new Dictionary<string, object>() { { "view_name", viewName } });
	}
}
