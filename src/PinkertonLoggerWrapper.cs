/*
 * Adapts the PinkertonLogging component to ILogging. Every wrapper shares one static component,
 * which is created lazily on a GameObject kept across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class PinkertonLoggerWrapper : ILogging
{
	private static PinkertonLogging logger;
	
	
	public PinkertonLoggerWrapper()
	{
	}
	
	public static PinkertonLogging GetPinkertonLogger() {
		if (logger == null) {
			var go = new GameObject("PinkertonLogger");
			UnityEngine.Object.DontDestroyOnLoad(go);
			logger = go.AddComponent<PinkertonLogging>();
		}
		return logger;
	}
 
 
	public void Log(string message) {
		GetPinkertonLogger().Log(message);
	}
	 
	public void Log(string message, IDictionary<string, object> content) {
		GetPinkertonLogger().Log(message, content);
	}
	
	public void LogView(string viewName) {
		GetPinkertonLogger().LogView(viewName);
	}
}
