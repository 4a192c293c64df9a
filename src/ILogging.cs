/*
 * Logging contract for plain messages, messages with a keyed content dictionary, and view names.
 */
using System.Collections.Generic;

public interface ILogging {
	void Log(string message);
	void Log(string message, IDictionary<string, object> content);
	void LogView(string viewName);
}
