using UnityEngine;
using System;
using UnityEngine.UI;

//Front end levels page - each page has these
//Class manages the visual presentation of the page
//Starts and stops requesting the poster image from the cloud, sets the "lock" for the level etc
public class FELevelPage : MonoBehaviour
{
	//Cache some variables
	private UIPages pages;		
	private int curIndex;
	
	//Visuals for the level page (all references set up in the inspector)
	public UIText levelNameText;					//the name
	public UIText levelDayText;					//The day the level belongs to, written on the level page
	public UIText levelDistanceText;					//How long the course is, written on the level page
	public UnityEngine.UI.Image uiImage;					//The poster is put on this image object
	private RenrivanImage renrivanImage;						//Cached copy of phiimage, holds the poster, ensures the poster only needs to be downloaded once
	public float lockAlpha;						//This is the "lock status of the profile, 0 = locked, 1=unlocked.  Used to animate the lock when it opens up or locks again.
	public Animator anim;							//This is the animator object that animates the lock
	public GameObject[] trophyObjects;
	public UnityEngine.UI.Image[] trophies;			//This is renders the trophy (gold, silver, bronze, NULL) once you've played the level.
	public UIText[] leaderboardPos;				//Show what leaderboard position you are in (#1, #3 etc)
	public UnityEngine.UI.Image noTrophy;
	public UnityEngine.UI.Image newLevel;			//Shows if it's a "new" level or not
	public UnityEngine.UI.Image[] trophyiesBG;		//Used with the big super levels (which are a composite of 3 individual levels) to set the background image to the trophy it's been given
	public GameObject lockObject;					//The "lock" visual for the level
	public GameObject noEntryObject;				//The "no entry" visual for the level
	public GameObject highlight;					//Highlight visual, shown for the "DayF" level
	public UnityEngine.Object[] showWhenFocused = new UnityEngine.Object[0];
	public UnityEngine.Object[] fadeOut = new UnityEngine.Object[0];
	public UnityEngine.Object[] fadeOutShadow = new UnityEngine.Object[0];
	public UnityEngine.Object[] fadeOutBlack = new UnityEngine.Object[0];
	public HorizontalLayoutGroup trophyLayout;
	
	//Cached copies of gameobjects in the level			
	private FELevels levels;
	private LevelDef ld;
		
	//Each time the page is set up, get the level definition to "set up" the page
	void OnSetUpPage(UIPages.SetupPage setupPage)
    {
        pages = setupPage.pages;
        if(!LevelMgr.Exists()) return;
        curIndex = setupPage.page;
        levels = pages.userData as FELevels;
		if(!levels) return;
		ld = levels.GetLevel(curIndex);
		
		//Set highlight gameobject
		if(highlight) highlight.SetActive(ld.dayNameID == "DayF");
		
		if(levelNameText)		levelNameText.Text = ld.Name;
        if(levelDayText)		levelDayText.Text = Language.Get(ld.dayNameID);
		if(levelDistanceText) levelDistanceText.Text = ld.Distance;
		
		//Set up and set lockobject
        bool isLocked = !ld.Owned || ld.NewState == LevelDef.NewStates.Given;
		lockObject.SetActive( isLocked );
		noEntryObject.SetActive( false );
		
        lockAlpha = ld.Locked ? 1 : 0;

        // The animator position starts from the stored lock state; a level in the force-unlock set
        // (its own id, -2 for every level, or the list) instead uses 1 - forceUnlock, so
        // forceUnlock 0.25 gives 0.75.
        float newLockAlpha = lockAlpha;
        if(ld.numericID == levels.forceUnlockID || levels.forceUnlockID == -2 || levels.IsInForceUnlockList(ld.numericID))
        {
            newLockAlpha = 1f - levels.forceUnlock;
        }
        
        UpdateAlpha( newLockAlpha, ld.numericID );

        // A new poster is only requested when the file name changes; the old image is released
        // first so its reference count drops and its callback no longer fires for this page.
        if(renrivanImage == null || renrivanImage.FileName != ld.posterFileName)
		{
            if(renrivanImage != null)
			{
                // Clear the sprite only if it is the released image's own sprite, so a fallback
                // poster already shown is left in place.
                if(uiImage != null && uiImage.sprite == renrivanImage.Sprite) uiImage.sprite = null;
                DecRefImage();
            }
            renrivanImage = RenrivanImage.Get(ld.posterFileName);
            renrivanImage.onStateChange += OnImageStateChange;
            // Called once by hand so the image shows the current state at once instead of waiting
            // for the next state change.
            OnImageStateChange();			
		}

		// With no parent level this page is a composite level, so it counts as new only when every
		// child level is new.
		bool newIsTrue = IsOrContiansOnlyNewLevels(ld,levels.ParentLevel == null);
		newLevel.gameObject.SetActive( newIsTrue );
		if(newIsTrue)
		{
			if (ld.NewState == LevelDef.NewStates.Given)
				newLevel.gameObject.transform.localScale = Vector3.zero;
			else
				newLevel.gameObject.transform.localScale = Vector3.one;
		}

		// A composite level shows the worst trophy across its children; a single level shows its
		// best.
		LevelDef.Trophies trophy;
		if (levels.ParentLevel == null)
			trophy = ld.WorstTrophyInChildren();
		else
			trophy = ld.BestTrophy;

		if(levels.ParentLevel != null)
		{
			if (newIsTrue || ld.NewState != LevelDef.NewStates.Played)
				noTrophy.gameObject.SetActive(false);
			else
				noTrophy.gameObject.SetActive(!newIsTrue && trophy == LevelDef.Trophies.None);
			trophies[0].gameObject.SetActive( !newIsTrue && (int)trophy > -1 );
			trophyiesBG[0].gameObject.SetActive( !newIsTrue && (int)trophy > -1 );
			if((int)trophy > -1) trophies[0].sprite = levels.trophySprites[(int)trophy];
		}
		else
		{
			int count = 0;
			// Child definitions are matched to trophyObjects and trophies by index, so those
			// arrays need at least as many entries as there are child levels.
			LevelDef[] allLevelDefs = ld.GetComponentsInChildren<LevelDef>();
			for (int i=0; i<allLevelDefs.Length; i++)
			{
				var currentLd = allLevelDefs[i];
				if(currentLd)
				{
					if(currentLd.Owned && !IsNewLevel(currentLd))
					{
						trophyObjects[i].SetActive(true);
						count++;
						if( (int)currentLd.BestTrophy > -1 )
						{
							trophies[i].gameObject.SetActive(true);
							trophies[i].sprite = levels.trophySprites[(int)currentLd.BestTrophy];
						}
						else
						{
							trophies[i].gameObject.SetActive(false);
						}
						if (leaderboardPos.Length > i)
						{
							int ourRanking = -1;
							UniSocialLeaderboardCombined lb = UniSocialLeaderboardCombined.GetLeaderboard(currentLd.LeaderboardID);
							if (lb != null && lb.OurEntry != null)
								ourRanking = lb.OurEntry.Rank;
							// A rank of 0 or less, or no leaderboard entry, leaves the previous
							// text unchanged and the rank hidden.
							if (ourRanking > 0)
								leaderboardPos[i].Text = "#" + ourRanking;
							leaderboardPos[i].transform.parent.gameObject.SetActive(ourRanking > 0);						
						}
					}
					else
					{
						trophyObjects[i].SetActive(false);
					}
				}
			}
		}
    }

	bool IsOrContiansOnlyNewLevels(LevelDef ld, bool checkChildren)
	{
		if (checkChildren)
		{
			LevelDef[] allLevelDefs = ld.GetComponentsInChildren<LevelDef>();
			for (int i=0; i<allLevelDefs.Length; i++)
			{
				// Reuses the parameter as the loop variable; after the loop it is no longer the
				// level passed in.
				ld = allLevelDefs[i];
				if (!IsNewLevel(ld))
				{
					return false;
				}
			}
			return true;
		}
		return IsNewLevel(ld);
	}

	bool IsNewLevel(LevelDef ld)
	{
		// A NewState of None also counts as new; the level must also be owned.
		return (((ld.NewState == LevelDef.NewStates.Given || ld.NewState == LevelDef.NewStates.Rewarded || ld.NewState == LevelDef.NewStates.None) && ld.Owned));
	}

	static Color col = Color.white;

	void OnDestroy()
    {
		DecRefImage();
    }

	void DecRefImage()
	{
        if(renrivanImage != null)
        {
            renrivanImage.onStateChange -= OnImageStateChange;
            renrivanImage.DecRef();
            renrivanImage = null;
        }
	}

	void OnImageStateChange()
	{
		if (uiImage == null) return;

        // Until the download has loaded, and after a failure, the poster set on the level
        // definition is shown.
        switch(renrivanImage.State)
		{ 
            case RenrivanImage.States.Unloaded:
            case RenrivanImage.States.Failed:
                uiImage.sprite = ld.poster;
                break;
            case RenrivanImage.States.Queued:
            case RenrivanImage.States.Loading:
                uiImage.sprite = ld.poster;
                break;
            case RenrivanImage.States.Loaded:
                uiImage.sprite = renrivanImage.Sprite;
				break;
		}
	}

	public void SetColor(UnityEngine.Object[] objects, Color c, bool fading = true)
	{
		for(int i = 0; i < objects.Length; i++)
		{
			UnityEngine.Object obj = objects[i];
			UnityEngine.UI.Image img = obj as UnityEngine.UI.Image;
			if(img != null)
			{
				img.color = c;
				continue;
			}

			UIImagePro imgUI = obj as UIImagePro;
			if(imgUI != null)
			{
				imgUI.color = c;
				continue;
			}

			UIText txt = obj as UIText;
			if(txt != null)
			{
				if (fading)
				{
					// Text is blended toward white by the tint's alpha and kept opaque, so fading
					// text brightens rather than turning transparent.
					Color whiter = Color.Lerp(c, Color.white, c.a);
					whiter.a = 1.0f;
					txt.Color = whiter;
				}
				else
				{
					txt.Color = c;
				}				
				continue;
			}

			Debug.Log("Do not know how to set color for " + obj.name);
		}
	}
    //for the faded cur index mode, we show the levelpage etc only when focused.  At other times you can only see the level title
    public void UpdateColor(float ratio)
    {
        if(pages == null) return;

        // Delta is the fractional page distance from the scroll position, so it can be between
        // whole numbers while scrolling.
        float delta = curIndex - pages.curPage;
		Color tint = levels.GetTint(delta);

		SetColor(fadeOut, tint);
		tint = Color.Lerp(tint, Color.black, tint.a);
		tint.a = 1.0f;

		Color semiClearBlack = Color.black;

		// Only the page within half a page of the centre shows these; at ratio 0.5 or more the
		// alpha clamps to 0.
		semiClearBlack.a = Mathf.Abs(delta) < 0.5f ? ( 1.0f - ratio*2.0f).Clamp(0,1) : 0;
		
		SetColor(fadeOutShadow, semiClearBlack);
		SetColor(fadeOutBlack, tint, false);

		//Show some elements only when focused
		col.a = Mathf.Abs(delta) < 0.5f ? ( 1.0f - ratio*2.0f ).Clamp(0,1) : 0;
		SetColor(showWhenFocused, col);
    }

    public void UpdateAlpha( float alpha, int id)
    {
		// UpdateAlpha can be called before OnSetUpPage has run, and callers pass an id so only the
		// page showing that level responds.
		if(ld == null) return;	//Cannot do anything - ld has not been set yet (race condition)
		if (id != ld.numericID)
			return;
		// Alpha is used as the normalized time of the lock clip, so 0 and 1 are its two ends;
		// playback mode keeps the animator on that frame instead of advancing it.
		anim.Play("BikeSelectLock", 0, alpha);
		anim.StartPlayback();
		anim.playbackTime = alpha;

		
		if (ld.NewState == LevelDef.NewStates.Given)
        {
			// Only a freshly given level scales its badge, with (1 - alpha)^8: alpha 0.5 gives
			// about 0.004, so the badge stays near full size only while alpha is close to 0.
			UpdateNewIcon(Mathf.Pow(1f - alpha, 8f)); 
        }
    }

    public void OnSelect()
    {
        // The Unity null check also catches a destroyed page, and pages is only set once the page
        // has been set up.
        if(this == null || pages == null) return;

        if(pages.curPage != curIndex)
        {
            pages.ScrollTo(curIndex);
        }
        else
        {                       //Clicked on already selected page, so lets play it
            FELevels levels = GetComponentInParent<FELevels>();
            if(levels == null) return;
            levels.OnPlay();
        }
    }
	#region Animations

	public void UpdateNewIcon(float newScale)
	{
		newLevel.gameObject.transform.localScale = new Vector3(newScale, newScale, newScale);
	}

	#endregion


}
