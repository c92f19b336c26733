using System.Collections.Generic;
using Xunit;

public class MetricsTests
{
	class Platform : RenrivanMetricsPlatform
	{
		public List<KeyValuePair<string, Dictionary<string, object>>> logged = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public int IncludeMask() { return -1; }
		public bool HasNativeTimedSupport() { return false; }
		public void LogEvent(string eventName, Dictionary<string, object> parameters, bool isTimed = false) { logged.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, parameters)); }
		public void EndEvent(string eventName, Dictionary<string, object> parameters) { }
	}

	[Fact]
	public void ATimedEventReachesAPlatformWithoutTimingAtItsEndWithItsDuration()
	{
		if (Isolated.Run(this)) return;
		Platform platform = new Platform();
		RenrivanMetrics.Register(platform);
		RenrivanMetrics.LogEvent("Loading", new Dictionary<string, object> { { "Scene", "Splash" } }, true);
		Assert.Empty(platform.logged);

		RenrivanMetrics.EndEvent("Loading");
		Assert.Single(platform.logged);
		Assert.Equal("Loading", platform.logged[0].Key);
		Assert.True(platform.logged[0].Value.ContainsKey("Duration"));
	}
}
