/*
 * Fills one goal entry from a ChallengeMgr challenge, found by index or by ID: its text, reward,
 * icon, and a tick if it is completed. Every widget is optional and is skipped when unassigned.
 * Only SetUp decides whether the entry counts as new and shows the banner.
 */
using UnityEngine;

public class FEHUDGoal : MonoBehaviour 
{
	public UIText challengeText;
	public UIText xpText;
    public GameObject newBanner;
	public UIImagePro goalIcon;
    public TDQSprite9 goalQuad;
    public GameObject tick;

	public bool IsNew()
	{
		return isChallangeNew;
	}

	/// <summary>
	/// Read by FEGoalsNew to choose which entries slide in.
	/// </summary>
	private bool isChallangeNew;

	public void SetUp(int idx, bool inGame, bool hideNew = true)
	{
        SetUpFromChallenge(UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetChallenge(idx), inGame);
        // An entry is new only when hideNew is false and the manager reports challenge idx as new.
        // This runs after SetUpFromChallenge has hidden the banner, so the banner below is the
        // final state.
        isChallangeNew = (hideNew == false) && (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.IsNewChallenge(idx));
        if (newBanner)
        {
            if (isChallangeNew)
            {
                newBanner.gameObject.SetActive(true);
            }
            else
            {
                newBanner.gameObject.SetActive(false);
            }
        }
	}
	
	public void SetUpFromID(int id, bool inGame)
	{
        SetUpFromChallenge(UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetChallengeFromID(id), inGame);
	}

    public void SetUpFromChallenge(ChallengeBase c, bool inGame)
    {
        // A null challenge leaves the entry's display unchanged.
        if (c == null)
        {
            return;
        }

        if (challengeText)
        {
            challengeText.Text = c.GetString(inGame);
        }

        if (xpText)
        {
            xpText.Text = c.GetRewardString();
        }

        if (newBanner)
        {
            newBanner.gameObject.SetActive(false);
        }

        if(tick)
        {
            tick.gameObject.SetActive(c.HasBeenCompleted());
        }

        if(goalIcon != null) 
        {
            goalIcon.sprite = c.icon;
        }

        if(goalQuad != null)
        {
            goalQuad.Sprite = c.icon;
        }
    }
}
