// Stand-in for UnityEngine.CrashLog.CrashReporting (Unity engine): crash reporting is not sent anywhere here.
namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static void Init(string cloudProjectId, string appVersion, string appUserId)
		{
		}
	}
}
