/*
 * Facebook leaderboard: DoPost sends the local user's score through the Graph API once publish
 * permission is granted, and UpdateFromServer, run on every friend-list change, rebuilds entries
 * from the app's score list. Unseen users get new entries, changed scores are updated and entries
 * missing from the reply are dropped; after a reply, LeaderboardUpdated runs only when something
 * changed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UniSocialLeaderboardFB : UniSocialLeaderboard
{
	public static string askPermissionTitle = "Leaderboards";
	public static string askPermissionMessage = "Would you like to enable the facebook leaderboard?";

	private RenrivanHTTP.Request leaderboardUpdate = null;

	// constructor
	// pass in an id that is tied to the leaderboard in the platform (ie fb) implementation that this particular class handles
	public UniSocialLeaderboardFB(UniSocialLeaderboardDef def, UniSocialLeaderboardDefPlatform defP) : base(def, defP)
	{
		// Each friend-list change makes this board refetch its scores.
		UniSocialFacebook.Instance.friendListUpdated += OnFriendsUpdated;
	}

	static List<string> alreadyFetched = new List<string>();
	static DateTime lastFetchTime = DateTime.MinValue;

	static List<string> fetch = new List<string>();
	static List<string> fetched = new List<string>();

	protected override void DoPost(string userID, long score, long metaData, Action<bool> onComplete)
	{
		// Only the logged-in Facebook user may post; for any other ID the callback gets false, so
		// the base Post keeps its cached score for a later repost.
		if (UniSocialFacebook.Instance.IsLoggedIn && UniSocialFacebook.Instance.LocalUser.ID == userID) 
		{
			UniSocialFBAPI.Instance.CheckForPermissions("publish_actions", askPermissionTitle, askPermissionMessage, delegate(bool havePermission)
				{
					if (havePermission)
					{
						try
						{
							Dictionary<string, object> property = new Dictionary<string, object>();
							property.Add("score", score.ToString());

							string facebookUserID = userID.Substring(UniSocialFacebook.Instance.ID.Length);

							UniSocialFBAPI.Instance.GraphAPI(facebookUserID + "/scores",
							                                 delegate(object result)
							                                 {
								// Success means the reply is not a dictionary and its text starts
								// with true.
								bool completed = (result as Dictionary<string, object>) == null && result.ToString().StartsWith("true"); 
								
								if(!completed)
								{
									Debug.LogError("Post score failed");
								}
								if (onComplete != null)
								{
									onComplete(completed);
								}
							},

							     property, RenrivanHTTP.Methods.POST);
						}
						catch (System.OverflowException e)
						{
							// Reporting true here and in the missing-permission branch makes the
							// base Post delete its cached score, so such a score is not retried.
							Debug.Log("You are trying to store scores larger than an int in a facebook leaderboard " + e.Message);
							if (onComplete != null)
							{
								onComplete(true);
							}
						}
					}
					else
					{
						Debug.Log("We do not have publish_actions permission");
						
						// should we do this for permissions not given on login?
						if (onComplete != null)
						{
							onComplete(true);
						}
					}
				});
		}
		else if (onComplete != null)
		{
			onComplete(false);
		}
	}

	void OnFriendsUpdated()
	{
		UpdateFromServer();
	}

	public override void UpdateFromServer()
	{
		// I am canceling an existing query not sure if this is very wise
		if (leaderboardUpdate != null)
		{
			// Any earlier score request is cancelled before a new one is sent, so the field tracks
			// only the latest.
			leaderboardUpdate.Cancel(true);
		}
		
		if (UniSocialFacebook.Instance.IsLoggedIn)
		{
			UpdateDBBoards();
		
			Dictionary<string, object> property = new Dictionary<string, object>();
			property.Add("fields", "score,user");
			
			leaderboardUpdate = UniSocialFBAPI.Instance.GraphAPI(UniSocialFBAPI.Instance.AppID + "/scores",
			                                 delegate(object result)
			                                 {				
				bool needsUpdate = false;
				
				Dictionary<string, object> dict = UniSocialFBAPI.GetNonErrorDict(result);					

				if (dict != null)
				{  
					// Starts as every current entry; each one the reply lists is struck off, and
					// those left are removed below as no longer on the server board.
					List<UniSocialLeaderboard.EntryProtected> dupCheck  = GetCopyOfEntryList();

					List<object> entries = dict["data"] as List<object>;
					foreach (object e in entries)
					{
						if (e != null)
						{
							Dictionary<string, object> eDict = e as Dictionary<string, object>;

							if (eDict != null && eDict.ContainsKey("user"))
							{
								Dictionary<string, object> userDict = eDict["user"] as Dictionary<string, object>;
								if (userDict != null && userDict.ContainsKey("id"))
								{					
									string fbuserID = userDict["id"].ToString();
									// User IDs are the platform ID followed by the Facebook ID;
									// with platform ID P and Facebook ID 42 this gives P42, and
									// DoPost's Substring of P's length returns 42.
									string userID = UniSocialFacebook.Instance.ID + fbuserID;
									
									UniSocialUser user = UniSocialFBUser.GetSafeUser(userID);
									
									if (user == null)
									{
										Debug.LogWarning("Create friend early " + userDict["name"].ToString());
										user = UniSocialFBUser.Create(fbuserID, userDict["name"].ToString(), true);
									}

									if (user != null)
									{
										// The unboxing cast needs the parsed score to be boxed as
										// a long; any other boxed type throws.
										long score = (long)eDict["score"];	

										UniSocialLeaderboard.Entry ple = GetEntry(user);

										if (ple == null)
										{
											AddEntry(user, score);
											needsUpdate = true;
										}
										else
										{
											dupCheck.Remove(ple as EntryProtected);

											if (ple.Score != score)
											{
												(ple as EntryProtected).Score = score;
												needsUpdate = true;
											}
										}
									}
								}
							}
						}
					}

					for (int i = 0; i < dupCheck.Count; ++i)
					{
						Remove(dupCheck[i]);
						needsUpdate = true;
					}
				}

				if (needsUpdate)
				{
					LeaderboardUpdated();            
				}
			},          
			property,
			RenrivanHTTP.Methods.GET);		
		}
		else
		{
			// When logged out the board is emptied and listeners are still notified.
			ClearEntries();
			LeaderboardUpdated();
		}
	}

	void UpdateDBBoards()
	{
		if (!UniSocialFacebook.Instance.IsLoggedIn )
		{
			return;
		}
		
		// True on the first call or when over 300 seconds have passed since the last full update,
		// which alone moves lastFetchTime.
		bool fullUpdate = lastFetchTime == DateTime.MinValue || (DateTime.UtcNow - lastFetchTime).TotalSeconds > 300;
		// could use > 900 but we are sending when the user is not there
		fetch.Clear();
		foreach (UniSocialFBUser user in UniSocialFBUser.allFBUsers.Values)
		{
			string userID = user.FaceBookID;
			// fetched is static and never cleared, so each Facebook user is queued into fetch at
			// most once across all instances; fetch holds only this call's new IDs.
			if (!fetched.Contains(userID))
			{
				Debug.Log("Fetch user " + userID + " " + user.name);
				fetch.Add(userID);
				fetched.Add(userID);
			}
		}

		if (fullUpdate)
		{
			lastFetchTime = DateTime.UtcNow;
		}
	}

	public override UniSocialPlatform Platform
	{
		get { return UniSocialFacebook.Instance; }
	}
}
