/*
 * Shows the player's active goals and, when OnEnter receives true, slides newly added goals in one
 * at a time. OnEnter fills each FEHUDGoal from ChallengeMgr, places the new entries off-screen to
 * the left, and picks a start state. Update then runs a small state machine: it waits briefly,
 * shows the first-time help popup if needed, and starts the slides. Each slide's completion calls
 * AnimateOnFinished, which chains to the next new goal and, after the last one, brings the
 * continue button up. The single moveTween field holds whichever tween is running, and any older
 * tween is destroyed before a new one starts.
 */
using UnityEngine;

public class FEGoalsNew : MonoBehaviour , FEDisableInfoBar
    {
	
		/// <summary>
		/// Seconds each new goal entry takes to slide to x = 0.
		/// </summary>
		private const float timeToAnimateChallengeOn = 0.8f;
		private const float startWaitTime = 0.5f;
		private const float timeToAnimateCtnBtnOn = 0.5f; 
	
		public FEHUDGoal[] activeChallenges;
		public RectTransform canvasTransform;
		public GameObject goalsTitle;
		public GameObject backButton;
		public GameObject infoBarSpacer;
		public GameObject bottomBarSpacer;
		public RectTransform continueButton;
		/// <summary>
		/// Hidden resting position of the continue button, below its final anchored position of
		/// zero, from which it is tweened up.
		/// </summary>
		public Vector2 continueButtonOffset = new Vector2(0.0f,-300.0f);
		
		/// <summary>
		/// Set from OnEnter's userData; while false, Update returns at once and no animation runs.
		/// </summary>
		private bool animateNewChallenges = false;
		
		private enum AnimState
		{
			idle,
			wait,
			showFirstTimeHelp,
			animateOn,
			waitForMoveOn,
			waitForTap,
			finished
		}
		
		private AnimState animState;
		private int numNewChallenges = 0;
		/// <summary>
		/// Rank of the new goal being animated, counted among new entries only and not among all
		/// entries.
		/// </summary>
		private int currentFreeChallenge = 0;
		private float timeInState = 0.0f;
		private AbstractGoTween moveTween = null;
		public EKBackgroundState state;
		public EKBackgroundBarState barStateWithInfoBar;
		public EKBackgroundBarState barStateWithoutInfoBar;
		public bool forceTransitionIfSame = false;

		public GameObject backIcon;
		public GameObject doneIcon;
		public UIText backText;
		
		FEInfoBar.InforBarAction FEDisableInfoBar.ShouldDisable(System.Object sceneData)
		{
			return FEInfoBar.InforBarAction.hide;
		}
		
	
		public void OnEnter(object userData)
		{
			// Any userData that is not a bool, including null, means no animation.
			if (userData is bool)
			{
				animateNewChallenges = (bool)userData;
			}
			else
			{
				animateNewChallenges = false;
			}
			// Stops a tween left over from an earlier visit before the entries are repositioned.
			if (null != moveTween)
			{
				moveTween.destroy();
				moveTween = null;
			}
			// Runs before the entries are filled, because the count and contents below come from
			// ChallengeMgr.
			UtilsMonoSceneSingleton<ChallengeMgr>.Instance.FindAndEnableActiveChallenges();
			// Fixed to true, so the back button and the root-page branches below are the ones
			// taken.
			bool isRootHUDPage = true;

			currentFreeChallenge = 0;
			if (animateNewChallenges)
			{
				numNewChallenges = UpdateChallengeTextForNewChallenges();
				backButton.SetActive(false);
			}
			else
			{
				UpdateChallengeText();
				numNewChallenges = 0;
				backButton.SetActive(isRootHUDPage);
				if (isRootHUDPage)
				{
					// The back icon shows when FEHUD is in the history; otherwise the done icon
					// shows.
					if (UtilsHistory.Contains(UtilsMonoSceneSingleton<FEHUD>.Instance.gameObject))
					{
						backIcon.SetActive(true);
						doneIcon.SetActive(false);
						backText.Text = Language.Get("ButtonBack");
					}
					else
					{
						backIcon.SetActive(false);
						doneIcon.SetActive(true);
						backText.Text = Language.Get("ButtonBack");
					}
				}
			}
			
			continueButton.gameObject.SetActive(false);
			continueButton.anchoredPosition = continueButtonOffset;
			
			// The bottom spacer shows only when the screen's width-to-height ratio is below this
			// threshold.
			bool screenHas3To2Ratio = (float)Screen.width/(float)Screen.height < 1.6842105f;
			bottomBarSpacer.SetActive(isRootHUDPage && screenHas3To2Ratio);
			
			timeInState = 0.0f;
			// The sequence starts only when animation was asked for and at least one goal is new.
			if (animateNewChallenges && numNewChallenges > 0)
			{
				SetAnimState(AnimState.wait);
			}
			else
			{
				SetAnimState(AnimState.idle);
			}
			
			goalsTitle.SetActive(true);
			infoBarSpacer.SetActive(!isRootHUDPage);
			
			if (state != null)
			{
				// The background changes only when it differs from the current one, unless
				// forceTransitionIfSame is set.
				if (forceTransitionIfSame || state != EKBackground.instance.currentState)
				{
					EKBackground.TransitionToState(state);
				}
			}
			EKBackgroundBarState toBarState = isRootHUDPage ? barStateWithoutInfoBar : barStateWithInfoBar;
			if (toBarState != null)
			{
				if (forceTransitionIfSame || toBarState != EKBackground.instance.currentBarState)
				{
					EKBackground.TransitionToState(toBarState);
				}
			}
 		}

		private void UpdateChallengeText()
		{
			// Entry i shows active challenge i, so activeChallenges must hold at least as many
			// entries as there are active challenges.
			for (int i = 0; i < UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetNumActiveChallenges(); ++i)
			{
				activeChallenges[i].SetUp(i, false, true);
			}
		}

		private int UpdateChallengeTextForNewChallenges()
		{
			int numNew = 0;
			for (int i = 0; i < UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetNumActiveChallenges(); ++i)
			{
				// Passing hideNew as false makes each entry record its new flag, which
				// AnimateNextChallenge reads later.
				activeChallenges[i].SetUp(i, false, false);
				RectTransform theTransform = activeChallenges[i].transform as RectTransform;
				
				if (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.IsNewChallenge(i) == true)
				{
					++numNew;
					// The start X is twice the canvas width to the left, for example -2160 on a
					// 1080-wide canvas, which keeps the entry off-screen until its tween runs.
					theTransform.anchoredPosition = new Vector2(GetChallengeStartX(), theTransform.anchoredPosition.y);
				}
				else
				{
					theTransform.anchoredPosition = new Vector2(0.0f, theTransform.anchoredPosition.y);
				}
			
			}
			return numNew;
		}

		public void LeaveGoals()
		{
			SoundMgr.MusicPlayer("StopMusic", false, 0.0f);
			UtilsHistory.GoBack();
		}
		
		private void Update()
		{	
			if (!animateNewChallenges)
			{
				return;
			}

			// Touch-to-skip works only after the intro has been seen and while not idle. It snaps
			// every entry to x = 0, shows the button at rest and enters waitForTap, so each
			// further touch repeats the snap.
			if (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.ChallengesIntroduced == true &&
				animState != AnimState.idle &&
				animateNewChallenges == true &&
				EKControl.ScreenTouched())
			{
				// set all the challenges onscreen..
				if (null != moveTween)
				{
					moveTween.destroy();
					moveTween = null;
				}
				
				continueButton.gameObject.SetActive(true);
				continueButton.anchoredPosition = Vector2.zero;
				for (int i = 0; i < UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetNumActiveChallenges(); ++i)
				{
					RectTransform theTransform = activeChallenges[i].transform as RectTransform;
					theTransform.anchoredPosition = new Vector2(0.0f, theTransform.anchoredPosition.y);					
				}
				
				SetAnimState(AnimState.waitForTap);
			}
			else
			{
				switch(animState)
				{
				case AnimState.idle:
					break;
				case AnimState.wait:
					// timeInState was reset to zero in OnEnter, so this state holds for
					// startWaitTime seconds.
					timeInState += Time.deltaTime;
					if (timeInState >= startWaitTime)
					{
						if (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.ChallengesIntroduced == true)
						{
							StartNewAnimations();
						}
						else
						{
							// The state changes before the popup opens, so this branch does not
							// run again on later frames; GoalsIntroComplete resumes the sequence.
							SetAnimState(AnimState.showFirstTimeHelp);
							// Show the popup with instructions.
							UIQuestionCharacter.Ask(Language.Get("ExplainGoals"),
			                                        Language.Get("ButtonOk"), 
			                                        UIQuestionCharacter.ButtonIcon.none,
			                                        GoalsIntroComplete,
			                                        UIQuestionCharacter.Character.personalAssistant,
			                                        true,
			                                        true);
						}
					}
					break;
				case AnimState.animateOn:
					break;
				// Reached from AnimateOnFinished after the last goal has slid in; it slides the
				// continue button up from its offset.
				case AnimState.waitForMoveOn:
					timeInState += Time.deltaTime;
						SetAnimState(AnimState.finished);
						if (animateNewChallenges == true)
						{
							//move on the next act
							if (null != moveTween)
							{
								moveTween.destroy();
								moveTween = null;
							}
							continueButton.gameObject.SetActive(true);
							moveTween = Go.to(continueButton.transform, timeToAnimateCtnBtnOn, new GoTweenConfig().anchoredPosition(Vector2.zero, false).onComplete(AnimateOnFinished).setEaseType(GoEaseType.CircInOut));
							SetAnimState(AnimState.waitForTap);
						}
					break;
				case AnimState.waitForTap:
					break;
				}
			}
		}
		
		private void StartNewAnimations()
		{
			currentFreeChallenge = 0;
			AnimateNextChallenge();
		}
		
		/// <summary>
		/// Walks the entries, counting only those flagged new, and tweens the one whose rank equals
		/// currentFreeChallenge. With new flags [false, true, true] and currentFreeChallenge 1,
		/// entry 2 moves; it keeps its y and goes to x = 0.
		/// </summary>
		private void AnimateNextChallenge()
		{
			int theCount = 0;
			
			for (int i = 0; i < activeChallenges.Length; ++i)
			{
				if (activeChallenges[i].IsNew() == true)
				{
					if (currentFreeChallenge == theCount)
					{
						if(null != moveTween)
						{
							moveTween.destroy();
							moveTween = null;
						}
						
						Vector2 moveOnPos = new Vector2(0.0f,this.GetObjectCanvasPosition(activeChallenges[i].transform).y);
						moveTween = Go.to(activeChallenges[i].transform, timeToAnimateChallengeOn, new GoTweenConfig().anchoredPosition(moveOnPos, false).onComplete(AnimateOnFinished));
						
						SoundMgr.PlayStinger("GoalWoosh", false);
						Debug.Log("..... goal woosh!!!!");
						
						break;
					}
					else
					{
						++theCount;
					}
				}
			}
			// Set even when no entry matched the current rank.
			SetAnimState(AnimState.animateOn);
		}

		/// <summary>
		/// Chains the slides: with numNewChallenges 2, the first completion gives 1 &lt; 2 and
		/// starts the next slide, and the second gives 2, which moves to waitForMoveOn.
		/// </summary>
		private void AnimateOnFinished(AbstractGoTween goTween)
		{
			if (animState != AnimState.animateOn)
			{
				return;
			}
			++currentFreeChallenge;
			if (currentFreeChallenge < numNewChallenges)
			{
				AnimateNextChallenge();
			}
			else
			{
				timeInState = 0.0f;
				SetAnimState(AnimState.waitForMoveOn);
			}
		}
	
		/// <summary>
		/// Called when the help popup's OK is pressed. Marking the goals as introduced skips the
		/// popup on later visits and enables touch-to-skip.
		/// </summary>
		private void GoalsIntroComplete(int answer)
		{
			StartNewAnimations();
			UtilsMonoSceneSingleton<ChallengeMgr>.Instance.ChallengesIntroduced = true;
		}
		
		/// <summary>
		/// Returns only anchoredPosition and assumes the transform is a RectTransform.
		/// </summary>
		private Vector3 GetObjectCanvasPosition(Transform objTransform)
		{
			RectTransform objRect = objTransform as RectTransform;
			return objRect.anchoredPosition;
		}
		
		private float GetChallengeStartX()
		{
            return -canvasTransform.rect.width*2;
		}
		
		private void SetAnimState(AnimState newAnimState)
		{
			animState = newAnimState;
		}
	
		/// <summary>
		/// A successful run goes to Results. Otherwise the history resets to the HUD, the level
		/// camera is switched and the game state restarts.
		/// </summary>
		public void Continue()
		{
			SetAnimState(AnimState.idle);
			if (EKGameState.runSuccesfull)
			{
				UtilsHistory.GoTo("Results");
			}
			else
			{
				UtilsHistory.ResetAndTransitionTo("Main/Setup/HUD");
				EKGame.SwitchLevelCamera(true);
				EKGameState.Restart(false);
			}
		}
		

	}
