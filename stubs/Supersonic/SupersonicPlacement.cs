// Stand-in for SupersonicPlacement (Supersonic ads plug-in): the reward of a watched video; never made here.
public class SupersonicPlacement
{
	private readonly int rewardAmount;

	public SupersonicPlacement(int rewardAmount)
	{
		this.rewardAmount = rewardAmount;
	}

	public int getRewardAmount()
	{
		return rewardAmount;
	}
}
