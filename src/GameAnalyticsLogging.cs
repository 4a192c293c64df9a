using System;
using System.Collections.Generic;
using GameAnalyticsSDK;

/// <summary>
/// Sends events and views to GameAnalytics as design events ("event:key" ids with their values).
/// </summary>
public class GameAnalyticsLogging : ILogging
{
	public GameAnalyticsLogging() {
	}

	public void Log(string message)
	{
		Log(message, new Dictionary<string, object>());
	}

	public void Log(string message, IDictionary<string, object> content) {
		GameAnalytics.NewDesignEvent(message);
		// Design events carry one number each, so every numeric entry becomes its own event.
		foreach (KeyValuePair<string, object> entry in content) {
			if (IsNumber(entry.Value)) {
				GameAnalytics.NewDesignEvent(message + ":" + entry.Key, Convert.ToSingle(entry.Value));
			}
		}
	}

	private static bool IsNumber(object value) {
		if (value == null || value is Enum) {
			return false;
		}
		switch (Type.GetTypeCode(value.GetType())) {
		case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
		case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
		case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
			return true;
		default:
			return false;
		}
	}

	public void LogView(string viewName) {
		GameAnalytics.NewDesignEvent("view:" + viewName);
	}
}
