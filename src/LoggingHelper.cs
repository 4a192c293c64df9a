/*
 * Holds the shared Logger and supplies the context fields that loggers stamp on each event.
 * Version and session id are cached in statics after first use.
 */
using System;
using UnityEngine;
 
public static class LoggingHelper {
	public static ILogging Logger;
	
	private static string version = string.Empty;
	private static string sessionId = string.Empty;
	
	public static void InitLogger() {
		Logger = new MasterLogger();
	}
	
	public static string GetVersion() {
		if (version == string.Empty) {
			version = VersionSetup.GetBundleVersion(); 
		}
		return version;
	}
	public static string GetSessionId() {
		if (sessionId == string.Empty)
		{
			// The GUID persists until ClearSessionId runs, after which the next call starts a new
			// session.
			sessionId = Guid.NewGuid().ToString();
		}
		return sessionId;
	}
	public static void ClearSessionId() {
		sessionId = string.Empty;
	}
	
	public static long GetUserId() {
		return ClientConfig.uid;
	}
	
	public static string GetDeviceId() {
		return SystemInfo.deviceUniqueIdentifier;
	}
	
	public static double GetTimestamp() {
		return Helper.GetTimestamp();
	}
}
