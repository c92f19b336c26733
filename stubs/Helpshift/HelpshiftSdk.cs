// Stand-in for Helpshift.HelpshiftSdk (Helpshift support plug-in): no support desk, logs what was asked.
using UnityEngine;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		private static HelpshiftSdk instance;

		public static HelpshiftSdk getInstance()
		{
			if(instance == null)
			{
				instance = new HelpshiftSdk();
			}
			return instance;
		}

		public void install()
		{
			Debug.Log("Helpshift: install");
		}

		public void showFAQs()
		{
			Debug.Log("Helpshift: showFAQs");
		}
	}
}
