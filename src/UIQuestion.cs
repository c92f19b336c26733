/*
 * Shows a modal question dialog through UtilsHistory pop-ups. The dialog has up to three buttons,
 * or it is a text-entry request, and it reports the chosen button back to the caller. The Ask and
 * Request overloads fill a Question and either push it with Show or, for the question already on
 * screen, redraw it through Replace. OnEnter hooks OnFinishGoTo and lays the dialog out with
 * OnShow, which copies the callbacks and autoClose into static fields shared by the answer
 * handlers. With autoClose a button press goes back in history and OnGotoCompleted calls back
 * later; otherwise the callback runs at once and the dialog stays up.
 */
using System;
using UnityEngine;


public class UIQuestion : UtilsMonoSceneSingleton<UIQuestion>, FEDisableInfoBar
{
	public delegate void QuestionCallBack( int answer );

	static private string yes;
	static private string no;
	static private string cancel;
	static private string ok;

	/// <summary>
	/// Each label is looked up with Language.Get on first access and then reused from its static
	/// field for the rest of the run.
	/// </summary>
	static public string Yes { get { if(yes == null) yes = Language.Get("ButtonYes"); return yes; } }
	static public string No { get { if(no == null) no = Language.Get("ButtonNo"); return no; } }
	static public string Cancel { get { if(cancel == null) cancel = Language.Get("ButtonCancel"); return cancel; } }
	static public string Ok { get { if(ok == null) ok = Language.Get("ButtonOk"); return ok; } }

	/// <summary>
	/// One dialog button slot: visibility is switched on or off to show or hide it, and text
	/// receives its label.
	/// </summary>
	[Serializable]
	public struct Button {
		public GameObject visibility;
		public UIText text;
	}

	/// <summary>
	/// Static state copied from the shown Question by OnShow; the answer handlers and
	/// OnGotoCompleted read it after the question object itself may have been reused.
	/// </summary>
	static private Question currentQuestion;
	static private Action<string> requestCallback;
	static private QuestionCallBack callback;
	static private bool autoClose = true;
	/// <summary>
	/// Button number from 1 to 3 of the last press, kept until the next press and read once the
	/// close transition finishes.
	/// </summary>
	static private int answer;

	public GameObject charactersParent;

	public UIText titleText;
	public UIText questionText;

	public Button[] buttons;

	/// <summary>
	/// Raised on every Show and lowered when the dialog is left, so IsOpen is true while a question
	/// is shown.
	/// </summary>
	static private int open = 0;

	/// <summary>
	/// Values are matched against child object names under charactersParent, so a child whose name
	/// contains "Groupies" is shown for that value.
	/// </summary>
	public enum Characters {
		None,
		Groupies
	}

	/// <summary>
	/// Returns leaveAsIs for any scene data.
	/// </summary>
	FEInfoBar.InforBarAction FEDisableInfoBar.ShouldDisable(object sceneData)
	{
		return FEInfoBar.InforBarAction.leaveAsIs;
	}

	/// <summary>
	/// Holds everything one dialog shows; Ask and Request can be handed an existing instance to
	/// change a dialog in place.
	/// </summary>
	public class Question {
		public string		title;
		public string 		question;
		/// <summary>
		/// Three label slots; for request questions slot 2 holds the placeholder text.
		/// </summary>
		public string[]		buttonText = new string[3];
		public QuestionCallBack	callback;
		public Action<string>	requestCallback;
		public bool		autoClose;
		public Characters	character;

		/// <summary>
		/// Text typed into a request dialog, reset to empty by Request and handed to
		/// requestCallback on answer 1.
		/// </summary>
		public string editing;

		/// <summary>
		/// The result string is kept as the entered text; finishing an edit only acts like pressing the first
		/// button, and only for request questions.
		/// </summary>
		public void FinishedEdit( string result )
		{
			editing = result;
			if(requestCallback != null)
				UIQuestion.Instance.OnAnswer1();
		}
	};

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
	/// Sets up a text-entry question: button1 and button2 label the first two buttons, and the
	/// callback receives the edited text. autoClose is forced on and the button callback cleared,
	/// so only requestCallback can fire.
	/// </summary>
	static public Question Request( string title, string question, string button1, string button2, string placeholder, Action<string> callback, bool autocomplete = false, Question replace = null)
	{
		Question q = replace;
		if(q == null)
			q = new Question();

		q.title = title;
		q.question = question;
		q.buttonText[0] = button1;
		q.buttonText[1] = button2;
		q.buttonText[2] = placeholder;
		q.callback = null;
		q.autoClose = true;
		q.character = Characters.None;
		q.requestCallback = callback;
		q.editing = string.Empty;

		// A reused question is redrawn only if it is the one on screen; otherwise its fields
		// change but nothing is shown and open is not raised.
		if(replace != null)
			Replace(replace);
		else
			Instance.Show(q);

		return q;
	}

	static public void Replace( Question replace )
	{
		if(replace == currentQuestion)
			Instance.OnShow(replace, true);
	}

	/// <summary>
	/// Each call raises open once and OnGotoCompleted lowers it when the dialog is left, so shows
	/// and closes must pair up.
	/// </summary>
	private void Show( Question q )
	{
		UtilsHistory.PopUp(this.gameObject, q);
		open++;
	}

	/// <summary>
	/// Missing entries become empty strings; {"Ok","Cancel"} gives an empty button3, so two buttons
	/// show.
	/// </summary>
	static public Question Ask( string question, string[] buttons, QuestionCallBack callback, bool autoClose = true, Characters character = Characters.None, string title = "", Question replace = null)
	{
		if(buttons == null || buttons.Length == 0)
			return Ask(question, string.Empty, string.Empty, string.Empty, callback, autoClose, character, title, replace);
		else
			return Ask(question, buttons[0], buttons.Length > 1 ? buttons[1] : string.Empty, buttons.Length > 2 ? buttons[2] : string.Empty, callback, autoClose, character, title, replace);
	}

	static public Question Ask( string question, string button1, QuestionCallBack callback, bool autoClose = true, Characters character = Characters.None, string title = "" )
	{
		// The given title is passed on.
		return Ask(question, button1, null, callback, autoClose, character, title);
	}

	static public Question Ask( string question, string button1, string button2, QuestionCallBack callback, bool autoClose = true, Characters character = Characters.None, string title = "" )
	{
		return Ask(question, button1, button2, string.Empty, callback, autoClose, character, title, null);
	}

	/// <summary>
	/// Unlike Request, this leaves editing and requestCallback untouched, so a reused request
	/// question keeps its text-entry behaviour and all three slots.
	/// </summary>
	static public Question Ask( string question, string button1, string button2, string button3, QuestionCallBack callback, bool autoClose = true, Characters character = Characters.None, string title = "", Question replace = null)
	{
		Question q = replace;
		if(q == null)
			q = new Question();

		q.title = title;
		q.question = question;
		q.buttonText[0] = button1;
		q.buttonText[1] = button2;
		q.buttonText[2] = button3;
		q.callback = callback;
		q.autoClose = autoClose;
		q.character = character;

		if(replace != null)
			Replace(replace);
		else
			Instance.Show(q);

		return q;
	}

	/// <summary>
	/// Subscribes for this showing only; OnGotoCompleted removes the handler once this dialog is
	/// the scene being left.
	/// </summary>
	void OnEnter( object o )
	{
		UtilsHistory.OnFinishGoTo += OnGotoCompleted;

		OnShow(o, true);
	}

	void OnGotoCompleted( GameObject from, GameObject to )
	{
		// Transitions between other scenes raise the same event and are ignored.
		if(from != this.gameObject)
			return;

		UtilsHistory.OnFinishGoTo -= OnGotoCompleted;
		// open drops before the callback runs, so a callback that asks a new question counts it
		// afresh.
		open--;
		OnShow(currentQuestion, false);

		// Request questions report only answer 1, with the entered text; any other answer gives no
		// call.
		if(requestCallback != null)
		{
			if(answer == 1)
				requestCallback.Invoke(currentQuestion.editing);
		}
		else if(callback != null)
			callback.Invoke(answer);
	}

	/// <summary>
	/// Expects o to be a Question, whose requestCallback is read before the show check; with show
	/// false nothing is laid out.
	/// </summary>
	void OnShow( object o, bool show )
	{
		Question q = o as Question;
		bool request = q.requestCallback != null;

		if(!show)
		{
			return;
		}

		currentQuestion = q;
		requestCallback = q.requestCallback;
		callback = q.callback;
		autoClose = q.autoClose;

		if(titleText != null)
		{
			titleText.Text = q.title;
		}

		// nb is the number of slots to show, set by the highest non-empty label: {"Yes","No",""}
		// gives 2, and an empty first label under a filled second still gives 2. A request
		// question uses 4, more than the three labels, so every slot shows and the placeholder
		// appears on the third button.
		int nb=0;

		if(q.requestCallback != null)
			nb = 4;
		else if(q.buttonText[2] != null && q.buttonText[2].Length > 0)
			nb=3;
		else if(q.buttonText[1] != null && q.buttonText[1].Length > 0)
			nb=2;
		else if(q.buttonText[0] != null && q.buttonText[0].Length > 0)
			nb=1;

		for(int i=0; i<buttons.Length; i++)
		{
			// A slot is shown only if both nb and the three-entry label array reach it, so any
			// button beyond the third stays hidden.
			bool active = nb > i && q.buttonText.Length > i;
			buttons[i].visibility.SetActive(active);

			if(active)
				buttons[i].text.Text = q.buttonText[i];
		}

		questionText.Text = q.question;

		// The parent is visible only when a character is requested.
		if(charactersParent)
			charactersParent.SetActive(q.character != Characters.None);


		bool any = false;
		if(q.character != Characters.None && charactersParent)
		{
			for(int i=0; i<charactersParent.transform.childCount; i++)
			{
				Transform ch = charactersParent.transform.GetChild(i);
				// A child is switched on when its name contains the enum value's name, and all
				// other children are switched off.
				bool active = ch.name.Contains(q.character.ToString());
				ch.gameObject.SetActive(active);
				any |= active;
			}
		}
	}

	/// <summary>
	/// Each button handler records its number for OnGotoCompleted or for the immediate callback;
	/// FinishedEdit also ends up here.
	/// </summary>
	public void OnAnswer1()
	{
		answer = 1;
		Answer();
	}

	public void OnAnswer2()
	{
		answer = 2;
		Answer();
	}

	public void OnAnswer3()
	{
		answer = 3;
		Answer();
	}

	private void Answer()
	{
		// With autoClose the callback waits for the close transition; otherwise it runs now and
		// the dialog stays open, so callback must be set.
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
	}

	/// <summary>
	/// Closes through the same GoBack path as an answer, so OnGotoCompleted reports whatever answer
	/// was last stored, 0 if none yet.
	/// </summary>
	public void Close()
	{
		DoHide();
	}
}
