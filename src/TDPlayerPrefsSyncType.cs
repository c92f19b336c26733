/// <summary>
/// How a saved key merges with another copy of it. The value is packed into each key's index in
/// the save file (bits 16-23), so the order is fixed: never insert or reorder.
/// </summary>
public enum TDPlayerPrefsSyncType
{
	Local = 0,
	Manual = 1,
	Largest = 2,
	Smallest = 3,
	LargestVersioned = 4,
	SmallestVersioned = 5,
	MostRecent = 6
}
