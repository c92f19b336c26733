/*
 * Shows a character who speaks a question, with up to three icon or text buttons, and passes the
 * pressed button number to a callback. The dialog appears as a pop-up or as a full UtilsHistory
 * scene. The Ask overloads map ButtonIcon values to sprites, build a Question and push it with
 * Show. OnEnter blocks input, hooks OnFinishGoTo and lays out the character, speech bubble and
 * buttons in OnShow. OnAnswer stores the answer and then either closes through DoHide, leaving the
 * callback to OnGotoCompleted, or calls back at once. Static fields carry the current callback,
 * autoClose and answer between these calls.
 */
using UnityEngine;

public class UIQuestionCharacter : UtilsMonoSceneSingleton<UIQuestionCharacter>, FEDisableInfoBar 
{
	public delegate void QuestionCallBack( int answer );
	
	/// <summary>
	/// The numeric value indexes characters, so CharacterDef entries must follow this order.
	/// </summary>
	public enum Character {
		mechanic,
		personalAssistant,
	}
	
	/// <summary>
	/// The numeric value indexes buttonIcons, with none at entry 0; when the sprite found there is
	/// null, OnShow draws a text-only button.
	/// </summary>
	public enum ButtonIcon {
		none,
		upgrade,
		buy,
		cancel,
		next,
		photo,
		video
	}
	
	/// <summary>
	/// Per-character layout: objects to switch on, the button row position, and the text fields for
	/// the normal and low speech bubbles.
	/// </summary>
	[System.Serializable]
	public class CharacterDef {
		public Vector2 buttonRowPosition;
		public GameObject[] objects;
		public UIText messageText;
		public UIText messageTextLow;
	}

	public CharacterDef[] characters;


	/// <summary>
	/// largeText is used alone for buttons without an icon; smallText and image are used when an
	/// icon sprite is set.
	/// </summary>
	[System.Serializable]
	public struct Button {
		public GameObject visibility;
		public UIText largeText;
		public UnityEngine.UI.Image image;
		public UIText smallText;
	}
	
	static private UIQuestionCharacter.Question currentQuestion;
	static private QuestionCallBack callback;
	static private bool autoClose = true;
	static private int answer;

	public Sprite[] buttonIcons;
	public RectTransform buttonRow;
	public Button[] buttons;
	public RageSpline background;
	public Transform scaleByAspect;
	public Transform speechBubble;
	public Transform speechBubbleLow;
	public RectTransform characterTransform;
	public RectTransform remoteTransform;
	public UITutorialAnimation tutorialAnim;

	/// <summary>
	/// Counts UIDisableInput.Disable calls made in OnEnter that still need a matching Enable.
	/// </summary>
	int disabledInput = 0;
	
	/// <summary>
	/// Raised in Show and lowered in DoHide, so IsOpen turns false as soon as closing starts, not
	/// when the transition ends.
	/// </summary>
	static private int open = 0;
	
	public class Question {
		public string 			question;
		public Character		character;
		public Sprite[]			iconSprite;
		public string[]			buttonText;
		public QuestionCallBack	callback;
		public bool				autoClose;
		public bool				popUp;
		public bool				showBackground;
		public UITutorialAnimation.TutorialAnimType animType;
	};
	
	FEInfoBar.InforBarAction FEDisableInfoBar.ShouldDisable(object sceneData)
	{
		return FEInfoBar.InforBarAction.leaveAsIs;
	}

	static public bool IsVisible()
	{
		if(IsOpen())
			return true;
		
		return false;
	}
	
	static public bool IsOpen()
	{
		return open > 0;
	}
	
	public override void Init ()
	{
	}
	
	/// <summary>
	/// The back shortcut closes the dialog only outside tutorials and when UtilsHistory's hiding
	/// scene is named HUD; the flag is cleared so the same press is not handled again.
	/// </summary>
	void Update()
	{
		if(RenrivanBackShortcut.pressed && !EKTutorial.IsInTutorial && UtilsHistory.HidingScene.name.Equals("HUD"))
		{
			DoHide();
			RenrivanBackShortcut.pressed = false;
		}
	}
	
	/// <summary>
	/// Redraws only when given the question currently on screen.
	/// </summary>
	static public void Replace( Question replace )
	{
		if(replace == currentQuestion)
			Instance.OnShow(replace, true);
	}
	
	/// <summary>
	/// Pop-ups go through PopUp; otherwise the dialog becomes a full GoTo scene with the default
	/// enter and hide delays.
	/// </summary>
	private void Show( Question q )
	{
		if(q.popUp)
			UtilsHistory.PopUp(this.gameObject, q);
		else
			UtilsHistory.GoTo(this.gameObject, UtilsHistory.DefaultDelayInEnteringScene, UtilsHistory.DefaultDelayInHidingFromScene, q);

		open++;
	}

	/// <summary>
	/// Tutorial lines have no buttons, are always pop-ups with autoClose on, and animType picks one
	/// of the alternative layouts in OnShow.
	/// </summary>
	static public UIQuestionCharacter.Question AskTutorial( string question, QuestionCallBack callback, Character character, UITutorialAnimation.TutorialAnimType animType = UITutorialAnimation.TutorialAnimType.none, bool showBackground = false ) 
	{
		return Ask(question, null,  ButtonIcon.none, null, ButtonIcon.none, callback, character, true, true, showBackground, animType);
	}

	static public UIQuestionCharacter.Question Ask( string question, string buttonText, ButtonIcon buttonIcon, QuestionCallBack callback = null, Character character = Character.mechanic, bool autoClose = true, bool popUp = true ) 
	{
		return Ask(question, buttonText, buttonIcon, null, ButtonIcon.none, callback, character, autoClose, popUp);
	}
	
	static public UIQuestionCharacter.Question Ask( string question, string buttonText, ButtonIcon buttonIcon, string buttonText2, ButtonIcon buttonIcon2, QuestionCallBack callback, Character character = Character.mechanic, bool autoClose = true, bool popUp = true, bool showBackground = true, UITutorialAnimation.TutorialAnimType animType = UITutorialAnimation.TutorialAnimType.none) 
	{
		// ButtonIcon values index buttonIcons directly, so the array needs an entry for every
		// value used.
		Sprite[] buttonIcons = UIQuestionCharacter.Instance.buttonIcons;
		return Ask(question, buttonText, buttonIcons[(int)buttonIcon], buttonText2, buttonIcons[(int)buttonIcon2], callback, character, autoClose, popUp, showBackground, animType);
	}

	static public UIQuestionCharacter.Question Ask( string question, string buttonText, ButtonIcon buttonIcon, string buttonText2, ButtonIcon buttonIcon2, string buttonText3, ButtonIcon buttonIcon3, QuestionCallBack callback, Character character = Character.mechanic, bool autoClose = true, bool popUp = true, bool showBackground = true, UITutorialAnimation.TutorialAnimType animType = UITutorialAnimation.TutorialAnimType.none) 
	{
		Sprite[] buttonIcons = UIQuestionCharacter.Instance.buttonIcons;
		return Ask(question, buttonText, buttonIcons[(int)buttonIcon], buttonText2, buttonIcons[(int)buttonIcon2], buttonText3, buttonIcons[(int)buttonIcon3], callback, character, autoClose, popUp, showBackground, animType );
	}
	
	static public UIQuestionCharacter.Question Ask( string question, string buttonText, Sprite buttonIcon, string buttonText2, Sprite buttonIcon2, QuestionCallBack callback, Character character, bool autoClose = true, bool popUp = true, bool showBackground = true, UITutorialAnimation.TutorialAnimType animType = UITutorialAnimation.TutorialAnimType.none) 
	{
		return Ask(question, buttonText, buttonIcon, buttonText2, buttonIcon2, null, null, callback, character, autoClose, popUp, showBackground, animType);
	}
	
	static public UIQuestionCharacter.Question Ask( string question, string buttonText, Sprite buttonIcon, string buttonText2, Sprite buttonIcon2, string buttonText3, Sprite buttonIcon3, QuestionCallBack callback, Character character, bool autoClose = true, bool popUp = true, bool showBackground = true, UITutorialAnimation.TutorialAnimType animType = UITutorialAnimation.TutorialAnimType.none) 
	{
		// The character argument is overwritten here, so every question built by these overloads
		// shows personalAssistant.
		character = UIQuestionCharacter.Character.personalAssistant;
		// nb counts buttons: both first labels empty gives 0, second empty gives 1, third empty
		// gives 2, otherwise 3; a filled second label with an empty first still gives at least 2.
		int nb = 3;
		if((buttonText == null || buttonText.Length == 0) && (buttonText2 == null || buttonText2.Length == 0))
		{
			nb = 0;
		}
		else if(buttonText2 == null || buttonText2.Length == 0)
		{
			nb = 1;		
		}
		else if(buttonText3 == null || buttonText3.Length == 0)
		{
			nb = 2;		 
		}
		
		
		Question q = new Question();
		// Spaces before ? and ! become no-break spaces so the mark stays on the line of the
		// preceding word.
		q.question = question.Replace(" ?", "\u00A0?");
		q.question = q.question.Replace(" !", "\u00A0!");

		// With nb 0 both arrays stay null and OnShow shows no buttons.
		if(nb > 0)
		{
			q.buttonText 		= new string[nb];
			q.iconSprite 		= new Sprite[nb];
			q.buttonText[0] 	= buttonText;
			q.iconSprite[0]		= buttonIcon;
			if(nb > 1)
			{
				q.buttonText[1] 	= buttonText2;
				q.iconSprite[1]		= buttonIcon2;
			}
			if(nb > 2)
			{
				q.buttonText[2] 	= buttonText3;
				q.iconSprite[2]		= buttonIcon3;
			}
		}
		q.callback 			= callback;
		q.autoClose			= autoClose;
		q.character 		= character;
		q.popUp 			= popUp;
		q.showBackground 	= showBackground;
		q.animType 			= animType;

		SoundMgr.PlayStinger("QuestionAnnounce", true);
		
		Instance.Show(q);
		
		return q;
	}
	

	/// <summary>
	/// Leaving the dialog and finishing its enter transition both restore input, so input is
	/// blocked only while the dialog comes in.
	/// </summary>
	void OnLeave()
	{
		EnableInput();
	}

	void OnScreenTransitionEnterComplete()
	{
		EnableInput();
	}

	void EnableInput()
	{
		// Loops so that several OnEnter calls without an Enable in between are all undone.
		while(disabledInput > 0)
		{
			disabledInput--;
			UIDisableInput.Enable(true);
		}
	}
	
	void OnEnter( object o )
	{
		UIDisableInput.Disable();
		disabledInput++;
		UtilsHistory.OnFinishGoTo += OnGotoCompleted;
		
		OnShow(o, true);
	}
	
	void OnGotoCompleted( GameObject from, GameObject to )
	{
		if(from != this.gameObject)
			return;

		UtilsHistory.OnFinishGoTo -= OnGotoCompleted;
		OnShow(currentQuestion, false);
		
		// A question without autoClose was already called back from OnAnswer, so it is skipped
		// here.
		if(callback != null && autoClose)
		{
			callback.Invoke(answer);
		}
	}
	
	void OnShow( object o, bool show )
	{
		// Scale relative to a 4:3 screen, so 1920x1080 gives 1.78 / 1.33 = 1.33. It is reset on
		// every call, the hide call included, so the 0.7 or 0.8 factors below never compound.
		float aspect = (float)Screen.width / (float)Screen.height / ((4f/3f));
  		scaleByAspect.localScale = new Vector3(aspect, aspect, aspect);

		Question q = o as Question;
		
		if(!show)
		{
			return;
		}
		
		currentQuestion = q;
		callback = q.callback;
		autoClose = q.autoClose;



		// Only the CharacterDef whose index equals the character value is shown; it positions the
		// button row and receives the text.
		for(int i=0; i<characters.Length; i++)
		{
			CharacterDef cDef = characters[i];
			bool active = ((int)q.character == i);
			for(int j=0; j<cDef.objects.Length; j++)
				cDef.objects[j].SetActive(active);

			if(active)
			{
				buttonRow.anchoredPosition = cDef.buttonRowPosition;

				// Rotation animations put the text in the low bubble when that character has one.
				if(cDef.messageTextLow != null && (q.animType == UITutorialAnimation.TutorialAnimType.rotationAnim1 || q.animType == UITutorialAnimation.TutorialAnimType.rotationAnim2 || q.animType == UITutorialAnimation.TutorialAnimType.rotationAnim3))
				{
					cDef.messageTextLow.Text = q.question;
				}
				else
				{
					cDef.messageText.Text = q.question;
				}

				// More than two buttons shrink the row to 0.9.
				float scale = q.buttonText != null && q.buttonText.Length > 2 ? 0.9f : 1.0f;
				buttonRow.localScale = new Vector3(scale, scale, scale);
			}
		}
		
		for(int i=0; i<buttons.Length; i++)
		{
			// A slot shows only with a non-empty label, and its iconSprite entry must exist; Ask
			// sizes both arrays alike.
			bool active = q.buttonText != null && i < q.buttonText.Length && q.buttonText[i] != null && q.buttonText[i].Length > 0;
			
			Button b = buttons[i];
			b.visibility.SetActive(active);
			
			if(active)
			{
				bool large = q.iconSprite[i] == null;
				b.largeText.gameObject.SetActive(large);
				b.smallText.gameObject.SetActive(!large);
				b.image.gameObject.SetActive(!large);
				if(large)
				{
					b.largeText.Text = q.buttonText[i];
				}
				else
				{
					b.smallText.Text = q.buttonText[i];
					b.image.sprite = q.iconSprite[i];
				}
			}
		}
		
		background.gameObject.SetActive(q.showBackground);

		// Any animType without a case keeps the bubble and character positions left by the
		// previous question.
		switch(q.animType)
		{
			case UITutorialAnimation.TutorialAnimType.none:
				speechBubbleLow.gameObject.SetActive(false);
				speechBubble.gameObject.SetActive(true);
				speechBubble.localPosition =new Vector3(speechBubble.localPosition.x, 0, speechBubble.localPosition.z);
				characterTransform.anchoredPosition = new Vector2(characterTransform.anchoredPosition.x, -18f);
				break;
			case UITutorialAnimation.TutorialAnimType.rotationAnim1:
			case UITutorialAnimation.TutorialAnimType.rotationAnim2:
			case UITutorialAnimation.TutorialAnimType.rotationAnim3:
				speechBubbleLow.gameObject.SetActive(true);
				speechBubble.gameObject.SetActive(false);
				scaleByAspect.transform.localScale = new Vector3(scaleByAspect.transform.localScale.x * 0.7f, scaleByAspect.transform.localScale.y * 0.7f, scaleByAspect.transform.localScale.z);
				characterTransform.anchoredPosition = new Vector2(characterTransform.anchoredPosition.x, -400f);
				speechBubbleLow.localPosition = new Vector3(speechBubbleLow.localPosition.x, -580, speechBubbleLow.localPosition.z);
				break;
			case UITutorialAnimation.TutorialAnimType.speedAnim:
				speechBubbleLow.gameObject.SetActive(false);
				speechBubble.gameObject.SetActive(true);
				scaleByAspect.transform.localScale = new Vector3(scaleByAspect.transform.localScale.x * 0.8f, scaleByAspect.transform.localScale.y * 0.8f, scaleByAspect.transform.localScale.z);
				speechBubble.localPosition =new Vector3(speechBubble.localPosition.x, 310, speechBubble.localPosition.z);
				characterTransform.anchoredPosition = new Vector2(characterTransform.anchoredPosition.x, 280f);
				break;
		}
	}
	
	/// <summary>
	/// Called with the button number. Questions without autoClose get the callback at once and stay
	/// shown, so callback must be set.
	/// </summary>
	public void OnAnswer( int ans )
	{
		answer = ans;
		if(autoClose)
		{
			DoHide();
		}
		else
			callback.Invoke(answer);
	}
	
	
	
	private void DoHide()
	{
		UtilsHistory.GoBack();
		open--;
	}

	/// <summary>
	/// Needs a UIScreenTransition on the same object; bgCol is captured before any fading changes
	/// fillColor1.
	/// </summary>
	private void Awake()
	{
		UIScreenTransition trans = GetComponent<UIScreenTransition>();
		trans.onOffsetChanged += OnOffsetChanged;
		bgCol = background.fillColor1;
	}

	private Color bgCol;

	/// <summary>
	/// Background alpha follows the transition offset: 0 keeps bgCol's alpha, 0.5 halves it, and 1
	/// or -1 makes it transparent.
	/// </summary>
	private void OnOffsetChanged(float offset, UIScreenTransition trans)
	{
		Color col = bgCol;
		col.a *= 1.0f - Mathf.Abs(offset);
		background.fillColor1 = col;
		background.RefreshMesh();
	}

	/// <summary>
	/// Closes without recording a new answer, so OnGotoCompleted reports the last stored one.
	/// </summary>
	public void Close()
	{
		DoHide();
	}

}
