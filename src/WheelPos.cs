/// <summary>
/// Which wheel: also the index into EKBike.wheelEKBikeWheels, so Rear is 0 and Fore 1.
/// </summary>
public enum WheelPos
{
	Rear = 0,
	Fore = 1
}
