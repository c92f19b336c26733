/*
 * Sets up social services once per app run. It initializes the social layer, routes its button
 * prompts to the game's question dialog, localizes the button labels, starts Facebook and Google
 * Play with priorities, and loads achievement and leaderboard definitions. Init runs Setup when
 * setupOnAwake is set; otherwise it must be called. The static flag makes later calls return at
 * once.
 */
using UnityEngine;
using System;

public class InitSocialFeatures : UtilsMonoSceneSingleton<InitSocialFeatures>
{
    public bool setupOnAwake;

    public string debugFacebookSecret = "TestSecret";
    public string facebookAppID = "YOUR_FACEBOOK_APP_ID";
    public string facebookDebugUrl = "http://canvas.example/canvas/index.php";

    /// <summary>
    /// Holds only the latest answer callback; a second Ask2 before an answer replaces the first.
    /// </summary>
    private Action<int> answerCallback;
	private static bool initialised = false;

    public override void Init()
	{
        if (setupOnAwake)
            Setup();
    }

    public void Setup()
    {
        if (initialised)
            return;

        initialised = true;

        UniSocial.Initialize();
        UniSocial.SetAsk2Function(Ask2);
        UniSocial.cancel = Language.Get("ButtonCancel");
        UniSocial.ok = Language.Get("Ok");

        // Facebook.
        UniSocialFBAPIOfficialPlugin.Initialize(facebookAppID);

        // Setup after Google Play, so if Google doesn't work we can use it.
        UniSocialFacebook.Instance.Priority = 2;

        UniSocialAchievements.Load("Achievements");

        UniSocialLeaderboardDefs.Load("Leaderboards");

        // Android.
        UniSocialGooglePlay.Instance.Priority = 1;
        UniSocialGooglePlay.Instance.Login();
    }


    private void Ask2(string title, string message, string[] buttons, Action<int> answer)
    {
        answerCallback = answer;
        // The chosen button index is passed back unchanged through SendAnswer.
        UIQuestion.Ask(message, buttons, SendAnswer, true, UIQuestion.Characters.None, title);
    }

    private void SendAnswer(int answer)
    {
        if (answerCallback != null)
            answerCallback(answer);
    }
}
