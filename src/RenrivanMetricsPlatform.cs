/*
 * A metrics service that RenrivanMetrics forwards events to once it is registered.
 */
using System.Collections.Generic;

public interface RenrivanMetricsPlatform
{
	/// <summary>
	/// Bits ANDed with an event's include mask; the event reaches this platform only when any
	/// bit is shared.
	/// </summary>
	int IncludeMask();

	/// <summary>
	/// False makes RenrivanMetrics time timed events itself and send their end as a plain event.
	/// </summary>
	bool HasNativeTimedSupport();

	void LogEvent(string eventName, Dictionary<string, object> parameters, bool isTimed = false);

	void EndEvent(string eventName, Dictionary<string, object> parameters);
}
