/*
 * Fills one trophy slot with its target time, its trophy sprite and either its coin reward or a
 * "Rewarded" label. The Coins setter rewrites the text only when the value changes, so a tween can
 * count it down.
 */
using UnityEngine;
using UtilsExtensions;

public class FETrophy : MonoBehaviour
{
	public UIText	timeText;
	public UIText	coinText;
    public UIImagePro   trophyImage;
	public Sprite[] trophyImages;

	/// <summary>
	/// Starts at -1 so that a first assignment of 0 still writes the text.
	/// </summary>
	private int	coins = -1;
	
	public int Coins
	{
		get { return coins; }
		set
		{
			if(coins != value)
			{
				coins = value;
				coinText.Text = "<#00000000>_</color><space=40>" + coins.FormatNumber();
			}
		}
	}
	
	public void Setup(LevelDef level, LevelDef.Trophies trophy)
	{
		int dummyCoins;
		float dummyTime;
		Setup(level, trophy, out dummyCoins, out dummyTime);
	}
	
	public void Setup(LevelDef level, LevelDef.Trophies trophy, out int coins, out float time)
	{
		time = level.GetTrophyTime(trophy);
		if(timeText != null)
			timeText.Text = Formatter.FormatTime(time);
		
		// A trophy at or below the best already earned pays nothing.
		if(level.BestTrophy >= trophy)
		{
			coins = 0;
			this.coins = -1;
			coinText.Text = Language.Get("Rewarded").ToUpper();
		}
		else
		{
			coins = level.GetTrophyCoins(trophy);
			Coins = coins;
		}
		
        // Needs one sprite per trophy, indexed by its enum value.
        trophyImage.sprite = trophyImages[(int)trophy];
	}
}
