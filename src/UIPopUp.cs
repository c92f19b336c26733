/*
 * Shows pop-ups one at a time from a stack, drawn through a masked camera whose viewport follows
 * the animated Size. Show pushes an entry and hides its contents. The first pop-up activates the
 * scene, fades PopupShowing from 0 to 1 and opens at once. Any later one first shrinks the current
 * window to zero, and ShowNextPopUp then swaps the layers and grows the window to the new size.
 * Hide shrinks to zero, and EndHide pops the entry and restores the one beneath. Hide, TweenSizeTo
 * during a show, and the tween callbacks all expect a non-empty stack.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIPopUp : UtilsMonoSceneSingleton<UIPopUp>
{
	/// <summary>
	/// Called with the userData passed to Hide once the pop-up has fully closed.
	/// </summary>
	public delegate void HideCompleted(object userData);

	public UnityEngine.Camera popUpMaskedCamera;
	public UnityEngine.Camera popUpUnmaskedCamera;

	public GoTween alphaTween;

	public UIPopUpBorderBase border;

	private bool animating = false;
	private bool visible = false;
	
	public bool Animating
	{
		get { return animating; }
	}

	public float transitionDuration = 0.4f;
	public GoEaseType easeType = GoEaseType.QuadInOut;
	
	/// <summary>
	/// The last entry is the pop-up on screen; entries below it wait in the "hidden" layer.
	/// </summary>
	private List<PopUpDetails> popUpStack = new List<PopUpDetails>();

	class PopUpDetails
	{
		public Vector2 size;
		public GameObject contents;
		public HideCompleted callback;
		public object userData;
		public object showUserData;
		/// <summary>
		/// Called with showUserData and true when its contents are put on the "maskPopUp" layer,
		/// and with false when they leave it.
		/// </summary>
		public System.Action<object, bool> callJustBeforeShow;
	}
	
	[HideInInspector]
	[SerializeField]
	private Vector2 size = Vector2.zero;

	[ExposePropertyAttribute]
	public Vector2 Size
	{
		get { return size; }
		set {
			if(size != value)
			{
				size = value;
				UpdateSize();
			}
		}
	}

	[ExposeProperty] 
	public float PopupShowing
	{
		get {
			return popupShowing;
		}
		set {
			if(popupShowing != value)
			{
				popupShowing = value;
				UpdateAlpha();
			}
		}
	}

	public override void Init()
	{
		size = new Vector2(0,0);
		UpdateAlpha();
	}

	public void UpdateAlpha()
	{
		if(border != null)
		{
			border.UpdateAlpha(popupShowing);
		}
	}
	
	public float fullHeightInPixels = 1536;
	private float popupShowing = 0;

	private void UpdateSize()
	{
		// A zero width or height turns the masked camera off, so a fully shrunk pop-up draws
		// nothing.
		popUpMaskedCamera.enabled = (size.x > 0 && size.y > 0);

		if(popUpMaskedCamera.enabled)
		{
			UpdateCamera();
		}

		if(border != null)
		{
			border.UpdateSize(size, fullHeightInPixels);
		}
	}

	/// <summary>
	/// Sets a centred viewport from size, measured in a virtual screen that is fullHeightInPixels
	/// tall. For example, with 1536, a 1920x1080 window and size 1000x768: height is
	/// round(0.5*1080*0.5)*2 = 540 pixels, so camHeight is 0.5. The virtual width is 2730.67, so
	/// reqXSize is round(0.3169*1920)/1920 = 608/1920. The rect is (0.317, 0.25, 0.367, 0.5) and
	/// orthographicSize is 384.
	/// </summary>
	public void UpdateCamera()
	{
		float postScreenHeight = this.size.y;
		Vector2 windowSize = UtilsGameWindow.Size;
		float normalisedHeight = postScreenHeight / fullHeightInPixels;
		
		// Rounding half the height and then doubling keeps the pixel height even, so each margin
		// above and below is a whole number of pixels.
		float heightInPixels = Mathf.Round(normalisedHeight * windowSize.y * 0.5f);
		heightInPixels *= 2;
		
		float camHeight =heightInPixels / windowSize.y;

		if (camHeight > 1)
		{
			camHeight = 1;
		}

		float fullWidthInPixels = (fullHeightInPixels * windowSize.x) / windowSize.y;
		float reqXSize = 0;

		if (fullWidthInPixels > size.x)
		{
			reqXSize =  (fullWidthInPixels - size.x) / 2;
			reqXSize /= fullWidthInPixels;
			reqXSize = Mathf.Round(reqXSize * windowSize.x) / windowSize.x;

			// The side margins can never be more than half the width, so the rect width is never
			// negative.
			if (reqXSize > 0.5f)
			{
				reqXSize = 0.5f;
			}
		}
		
		popUpMaskedCamera.rect = new Rect( reqXSize,((1 - camHeight) / 2.0f), (1 - reqXSize * 2.0f), camHeight);
		popUpMaskedCamera.orthographicSize = camHeight * fullHeightInPixels * 0.5f;
	}

	public void Show(Vector2 size, GameObject contents,System.Action<object, bool> callJustBeforeShow = null, object userData = null)
	{
		// Still proceeds after logging; the new entry is pushed anyway.
		if(showInProgress)
		{
			Debug.LogError("Warning FEPopUp.Show called before last one finished");
		}

		PopUpDetails details = new PopUpDetails();
		details.size = size;
		details.contents = contents;
		details.showUserData = userData;
		details.callJustBeforeShow = callJustBeforeShow;

		//pops are different, if the last one is the same skip changing.
		if(popUpStack.Count == 0 || popUpStack[popUpStack.Count-1].contents != contents)
		{
			UtilsShowHide.MoveToLayer(contents.transform, LayerMask.NameToLayer("hidden"));
		}

		popUpStack.Add(details);

		showInProgress = true;
		animating = true;
		visible = true;

		// The stack was empty before this call, so there is no current window to shrink first.
		if(popUpStack.Count == 1)
		{
			UtilsScene utilsScene = GetComponent<UtilsScene>();
			utilsScene.SetActive(true);
			
			PopupShowing = 0; 
			
			if(alphaTween!=null)
				alphaTween.destroy();
			
			alphaTween = Go.to(this,transitionDuration,new GoTweenConfig()
				.floatProp("PopupShowing",1)
				.setEaseType(easeType)
				.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
				);
			
			UpdateSize();
			
			ShowNextPopUp(null);
		}
		else
		{
			// With a pop-up already open, it closes to zero size first; ShowNextPopUp runs when
			// that tween completes.
			DoTweenSizeTo(new Vector2(0,0), ShowNextPopUp);
			UpdateSize();
		}
	}

	private bool showInProgress = false;

	/// <summary>
	/// Runs once the window is at zero size. It hides the entry below and tells it false, then
	/// reveals the top entry, tells it true and grows the window to its stored size.
	/// </summary>
	public void ShowNextPopUp(AbstractGoTween tween)
	{
		if(popUpStack.Count>1)
		{
			UtilsShowHide.MoveToLayer(popUpStack[popUpStack.Count-2].contents.transform, LayerMask.NameToLayer("hidden"));

			if(popUpStack[popUpStack.Count-2].callJustBeforeShow != null)
			{
				popUpStack[popUpStack.Count-2].callJustBeforeShow(popUpStack[popUpStack.Count-2].showUserData, false);
			}
		}

		UtilsShowHide.MoveToLayer(popUpStack[popUpStack.Count-1].contents.transform, LayerMask.NameToLayer("maskPopUp"));

		if(popUpStack[popUpStack.Count-1].callJustBeforeShow != null)
		{
			popUpStack[popUpStack.Count-1].callJustBeforeShow(popUpStack[popUpStack.Count-1].showUserData, true);
		}

		DoTweenSizeTo(popUpStack[popUpStack.Count-1].size, null);
		showInProgress = false;
		animating = false;
	}

	/// <summary>
	/// The fade-out runs only when this is the last pop-up, since otherwise the one below stays in
	/// view. The callback is stored on the top entry for EndHide to fire.
	/// </summary>
	public void Hide(HideCompleted callback,object userData)
	{
		animating = true;
		visible = false;

		DoTweenSizeTo(new Vector2(0,0), EndHide);
		if(popUpStack.Count == 1)
		{
			if(alphaTween!=null)
				alphaTween.destroy();
			
			alphaTween = Go.to(this,transitionDuration,new GoTweenConfig()
				.floatProp("PopupShowing",0)
				.setEaseType(easeType)
				.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
			);
		}


		popUpStack[popUpStack.Count-1].callback = callback;
		popUpStack[popUpStack.Count-1].userData = userData;
	}

	/// <summary>
	/// During a show, this only changes the size that ShowNextPopUp will tween to. Any onComplete
	/// passed here is dropped.
	/// </summary>
	public void TweenSizeTo(Vector2 size, System.Action<AbstractGoTween> onComplete)
	{
		if(showInProgress)
		{	
			popUpStack[popUpStack.Count-1].size = size;
			
			if(onComplete != null)
			{
				Debug.LogError("!!! TweenHeightTo called whilst Show still completing onComplete callback will not be called");
			}
		}
		else
		{
			DoTweenSizeTo(size, onComplete);
		}
	}

	private void DoTweenSizeTo(Vector2 size, System.Action<AbstractGoTween> onComplete)
	{
		// Only one size tween runs at a time; starting a new one cancels the old one along with
		// its completion callback.
		if(tween!=null)
			tween.destroy();
		
		tween = Go.to(this,transitionDuration,new GoTweenConfig()
		              .vector2Prop("Size",size)
		              .setEaseType(easeType)
		              .onComplete(onComplete)
		              .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
		              );
	}

	private GoTween tween;

	/// <summary>
	/// Pops the top entry after its hide tween ends. The entry below goes back onto the mask layer
	/// and resizes before the callback runs.
	/// </summary>
	public void EndHide(AbstractGoTween tween)
	{
		UtilsShowHide.MoveToLayer(popUpStack[popUpStack.Count-1].contents.transform, LayerMask.NameToLayer("hidden"));

		if(popUpStack[popUpStack.Count-1].callJustBeforeShow != null)
		{
			popUpStack[popUpStack.Count-1].callJustBeforeShow(popUpStack[popUpStack.Count-1].showUserData, false);
		}

		if(popUpStack.Count == 1)
		{
			UtilsScene utilsScene = GetComponent<UtilsScene>();
			utilsScene.SetActive(false);
		}
		
		tween = null;
		HideCompleted callback = popUpStack[popUpStack.Count-1].callback;
		object userData = popUpStack[popUpStack.Count-1].userData;

		popUpStack.RemoveAt(popUpStack.Count-1);

		if(popUpStack.Count > 0)
		{
			UtilsShowHide.MoveToLayer(popUpStack[popUpStack.Count-1].contents.transform, LayerMask.NameToLayer("maskPopUp"));

			DoTweenSizeTo(popUpStack[popUpStack.Count-1].size, null);
		}

		animating = false;

		// The callback may call Show or Hide again; the count taken here detects that.
		int count = popUpStack.Count;

		if(callback != null)
		{
			callback(userData);
		}

		// The revealed pop-up is told it is showing only if the callback left the stack size
		// unchanged.
		if(popUpStack.Count > 0 && count == popUpStack.Count && popUpStack[popUpStack.Count-1].callJustBeforeShow != null)
		{
			popUpStack[popUpStack.Count-1].callJustBeforeShow(popUpStack[popUpStack.Count-1].showUserData, true);
		}

	}
	
	
	public bool IsPopUpVisible()
	{
		return visible;
	}

}
