/*
 * Installs the Helpshift SDK on mobile platforms during scene-singleton Init and shows its FAQs on
 * request. A failed install is logged and leaves the SDK null, which CanUse reports and DoFeedback
 * checks.
 */
using UnityEngine;

public class EKHelpShift : Renrivan.SingletonScene<EKHelpShift>
{
    static Helpshift.HelpshiftSdk help = null;

    public override void Init()
    {
        if (Application.isMobilePlatform)
		{
			Debug.Log("HelpShift Initialize start");
			try {
				help = Helpshift.HelpshiftSdk.getInstance();
				help.install();
			} catch(System.Exception e){
				Debug.LogException(e);
				help = null;
			}
			Debug.Log("HelpShift Initialize finished");
		}
    }
	
	public static bool CanUse
	{
		get {
			return (help != null);
		}
	}

    public void DoFeedback()
    {
        if (Application.isMobilePlatform == true && help != null)
        {
            help.showFAQs();
        }
    }


}
