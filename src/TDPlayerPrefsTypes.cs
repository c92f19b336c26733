/// <summary>
/// The value list a saved key lives in. Packed into bits 24 and up of each key's index in the save
/// file, so the values are fixed.
/// </summary>
public enum TDPlayerPrefsTypes
{
	Integer = 0,
	Float = 1,
	String = 2
}
