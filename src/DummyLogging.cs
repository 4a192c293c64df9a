/*
 * A no-op ILogging implementation that accepts every call and discards it, so callers can log
 * without any backend.
 */
using System.Collections.Generic;
 
public class DummyLogging : ILogging
{
	public DummyLogging()
	{
	}
 
	public void Log(string message) {}
	 
	public void Log(string message, IDictionary<string, object> content) {}
	
	public void LogView(string viewName) {}
}
