// Stand-in for GPAchievementType (Stan's Assets Google Play plug-in): one-off or counted in steps.
public enum GPAchievementType
{
	TYPE_STANDARD,
	TYPE_INCREMENTAL
}
