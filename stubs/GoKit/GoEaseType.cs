// Stand-in for GoKit's GoEaseType (GoKit tween library): the eases the game names, Linear first as the default.
public enum GoEaseType
{
	Linear,
	QuadInOut,
	CubicIn,
	CubicInOut,
	QuartInOut,
	CircIn,
	CircOut,
	CircInOut,
	Punch
}
