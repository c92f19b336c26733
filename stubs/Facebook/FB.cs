// Stand-in for Facebook.Unity.FB (Facebook SDK for Unity): no network; the service is kept in memory.
// Nobody is signed in unless a test calls SignIn before the game starts, or the setting GAME_FACEBOOK
// ("<id> <name>") names the player, as a session the device already holds (the setting's one with
// publishing allowed before), which Init then finds. Graph answers from what is kept: "me", "me/friends",
// "me/permissions", a POST of "<player>/scores" (the player's one score for the app, as Facebook keeps it)
// and a GET of "<app>/scores" (every score kept, the friends' included); anything else, or any call while
// signed out or offline (Application.internetReachability), answers an error. Asking for publishing
// permissions grants them to a signed-in player and is cancelled otherwise. App events and purchases are
// only logged.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		class User
		{
			public string id;
			public string name;
			public long score;
		}

		static User player;
		static readonly List<User> friends = new List<User>();
		static readonly List<string> permissions = new List<string>();

		static FB()
		{
			string[] session = (System.Environment.GetEnvironmentVariable("GAME_FACEBOOK") ?? "").Split(' ');
			if(session.Length == 2)
			{
				SignIn(session[0], session[1]);
				permissions.Add("publish_actions");
			}
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get
			{
				return player != null;
			}
		}

		public static void SignIn(string id, string name)
		{
			player = new User { id = id, name = name };
		}

		// A friend of the player, with the score they posted from their own device.
		public static void AddFriend(string id, string name, long score)
		{
			friends.Add(new User { id = id, name = name, score = score });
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

		public static void LogInWithPublishPermissions(IEnumerable<string> permissionsAsked, FacebookDelegate<ILoginResult> callback)
		{
			Debug.Log("Facebook: LogInWithPublishPermissions" + (player == null ? " (cancelled)" : ""));
			if(player != null)
			{
				permissions.AddRange(permissionsAsked);
			}
			if(callback != null)
			{
				callback(new FBResult(null, player == null, null));
			}
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, Dictionary<string, string> formData)
		{
			string path = query.Split('?')[0];
			string answer = player != null && Application.internetReachability != NetworkReachability.NotReachable ? Answer(path, method, formData) : null;
			Debug.Log("Facebook: API " + method + " " + path + (answer == null ? " (error)" : ""));
			if(callback != null)
			{
				callback(new FBResult(answer == null ? "refused" : null, false, answer));
			}
		}

		static string Answer(string path, HttpMethod method, Dictionary<string, string> formData)
		{
			if(method == HttpMethod.POST)
			{
				if(path != player.id + "/scores" || !permissions.Contains("publish_actions"))
				{
					return null;
				}
				player.score = long.Parse(formData["score"]);
				return "true";
			}
			switch(path)
			{
				case "me":
					return JsonSerializer.Serialize(new { player.id, player.name });
				case "me/friends":
					return JsonSerializer.Serialize(new { data = friends.Select(f => new { f.id, f.name }) });
				case "me/permissions":
					return JsonSerializer.Serialize(new { data = permissions.Select(p => new { permission = p, status = "granted" }) });
			}
			if(path.EndsWith("/scores"))
			{
				IEnumerable<User> scored = friends.Prepend(player).Where(u => u.score != 0);
				return JsonSerializer.Serialize(new { data = scored.Select(u => new { u.score, user = new { u.id, u.name } }) });
			}
			return null;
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
