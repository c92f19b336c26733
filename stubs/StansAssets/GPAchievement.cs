// Stand-in for GPAchievement (Stan's Assets Google Play plug-in): one achievement as the service holds it.
public class GPAchievement
{
	public string id;
	public string description = string.Empty;
	public GPAchievementType type = GPAchievementType.TYPE_STANDARD;
	public GPAchievementState state = GPAchievementState.STATE_REVEALED;
	public int currentSteps;
	public int totalSteps;

	public GPAchievement(string id)
	{
		this.id = id;
	}
}
