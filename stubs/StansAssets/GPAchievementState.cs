// Stand-in for GPAchievementState (Stan's Assets Google Play plug-in).
public enum GPAchievementState
{
	STATE_REVEALED,
	STATE_UNLOCKED
}
