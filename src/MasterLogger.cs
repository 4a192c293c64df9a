/*
 * Fans each log call out to a static list of three loggers that all instances share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
public class MasterLogger : ILogging
{
	static List<ILogging> loggers = new List<ILogging>( new ILogging[] {
		new UnityAnalyticsLogging(),
		new GameAnalyticsLogging(),
		new PinkertonLoggerWrapper(),
	} );
 
	public MasterLogger()
	{
	}
 
	public void Log(string message)
	{
		Log(message, new Dictionary<string, object>());
	}
	 
	public void Log(string message, IDictionary<string, object> content)
	{
		loggers.ForEach(x => {
			try {
				// Each logger gets its own copy because loggers add keys to content, and each
				// exception only warns so the remaining loggers still run.
				x.Log(message, new Dictionary<string, object>(content));
			} catch (Exception e) {
				Debug.LogWarning(e.Message);
			}
		});
	}
	
	public void LogView(string viewName) {
		loggers.ForEach(x => {
			try {
				x.LogView(viewName);
			} catch (Exception e) {
				Debug.LogWarning(e.Message);
			}
		});
	}
}
