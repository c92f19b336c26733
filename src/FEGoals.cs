/*
 * Goals screen: on entry it has the challenge manager find and enable the active challenges, then
 * fills one goal widget per active challenge. LeaveGoals returns to the previous screen.
 */
using UnityEngine;

public class FEGoals : MonoBehaviour
{
    public FEHUDGoal[] activeChallenges;

    private float defaultTimeScale;
    private bool paused;

    public void OnEnter()
    {
        UtilsMonoSceneSingleton<ChallengeMgr>.Instance.FindAndEnableActiveChallenges();
        UpdateChallengeText();
    }

    void UpdateChallengeText()
    {
        // Requires activeChallenges to hold at least as many entries as there are active
        // challenges; widget i is set up for challenge i.
        for (int i = 0; i < UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetNumActiveChallenges(); i++)
        {
            activeChallenges[i].SetUp(i, false, true);
        }
    }
    
    public void LeaveGoals()
    {
        UtilsHistory.GoBack();
    }
}
