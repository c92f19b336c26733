// Stand-in for UnityEngine.SystemInfo (Unity engine): fixed facts about a desktop device.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel
		{
			get { return "Stand-in PC"; }
		}

		public static string deviceName
		{
			get { return "stand-in"; }
		}

		public static DeviceType deviceType
		{
			get { return DeviceType.Desktop; }
		}

		public static string deviceUniqueIdentifier
		{
			get { return "00000000000000000000000000000000"; }
		}
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3,
	}
}
