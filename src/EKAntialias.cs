/*
 * Tells which kind of Apple device the game runs on, from the model name such as "iPhone7,2":
 * the class, the generation (7) and the variant (2). Any other device is Unknown, with generation
 * and variant 0.
 */
using UnityEngine;

public static class EKAntialias
{
	public enum DeviceClass
	{
		Unknown,
		iPhone,
		iPad,
		iPod,
	}

	public static DeviceClass GetDevice(out int generation, out int variant)
	{
		generation = 0;
		variant = 0;
		string model = SystemInfo.deviceModel ?? string.Empty;
		DeviceClass device = DeviceClass.Unknown;
		string prefix = null;
		foreach (DeviceClass candidate in new DeviceClass[] { DeviceClass.iPhone, DeviceClass.iPad, DeviceClass.iPod })
		{
			if (model.StartsWith(candidate.ToString()))
			{
				device = candidate;
				prefix = candidate.ToString();
				break;
			}
		}
		if (device == DeviceClass.Unknown)
		{
			return device;
		}
		string[] numbers = model.Substring(prefix.Length).Split(',');
		int.TryParse(numbers[0], out generation);
		if (numbers.Length > 1)
		{
			int.TryParse(numbers[1], out variant);
		}
		return device;
	}
}
