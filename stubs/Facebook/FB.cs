// Stand-in for Facebook.Unity.FB (Facebook SDK for Unity): no network. Init finishes at once; sign-in is
// always cancelled; Graph API calls answer the error "offline"; app events and purchases are only logged.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get
			{
				return false;
			}
		}

		public static void Init(InitDelegate onInitComplete)
		{
			Debug.Log("Facebook: Init");
			IsInitialized = true;
			if(onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Debug.Log("Facebook: LogInWithPublishPermissions (cancelled)");
			if(callback != null)
			{
				callback(new FBResult(null, true));
			}
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, Dictionary<string, string> formData)
		{
			Debug.Log("Facebook: API " + method + " " + query + " (offline)");
			if(callback != null)
			{
				callback(new FBResult("offline", false));
			}
		}

		public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
		{
			Debug.Log("Facebook: LogAppEvent " + logEvent);
		}

		public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
		{
			Debug.Log("Facebook: LogPurchase " + logPurchase + " " + currency);
		}
	}
}
