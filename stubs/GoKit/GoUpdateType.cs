// Stand-in for GoKit's GoUpdateType (GoKit tween library): which player-loop phase and clock advance a tween.
public enum GoUpdateType
{
	Update,
	LateUpdate,
	FixedUpdate,
	TimeScaleIndependentUpdate
}
