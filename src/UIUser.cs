using UnityEngine;
using System;
using System.Collections.Generic;

// Represents an individual controller, may be the mouse, a touch, a stylus, a controller or this maybe a component from another system eg to track a VR interface device
public class UIUser : MonoBehaviour {

	public const int maxPositions = 10;

	// Signature of UIUser event handler
	public delegate void UIUserHandler(UIUser user);

	// A list of all current users, to make it easier to
	// upgrade existing scripts, and so there's only 1 list
	static public List<UIUser> users=new List<UIUser>();
	static public List<UIUser> allUsers=new List<UIUser>();

	
	[Serializable]
	public class UIUserOverDetails {
		public Camera camera;
		public Ray ray;
		public RaycastHit hit;
		public bool valid=false;
		public float time=0;
		public Vector2 position;
	}

	// start dragging
	bool processDragging=false;
	
	/// <summary>
	/// Squared pixel distance, so a press becomes a drag once the pointer moves more than about
	/// 22.6 pixels (sqrt 512) from where it was pressed.
	/// </summary>
	float sqrDragTollerance=512;
	
	bool hoverMessageSent;
	bool dragging;


	GameObject hover;
	UIUserOverDetails hoverDetails;
	[ExposeProperty]
	public bool ProcessDragging {
		get {
			return processDragging;
		}
	}
	[ExposeProperty]
	public bool Dragging {
		get {
			return dragging;
		}
		set {
			dragging=value;
		}
	}
	/// <summary>
	/// Gets the object currently being hovered over
	/// </summary>
	/// <value>The hover.</value>
	[ExposeProperty]
	public GameObject Hover {
		get {
			return hover;
		}
	}
	/// <summary>
	/// Called on every Position set. Before a drag starts it only watches the distance from the
	/// press point. Once a drag is running it sends OnDragUpdate, but only while dragging is set by
	/// some receiver.
	/// </summary>
	public void PollDrag() {
		if(!processDragging) {
			if(pressed) {
				float sqrDist=(Position-pressedDetails.position).sqrMagnitude;
				if(sqrDist > sqrDragTollerance) {
					
					StartDrag();
				}
				// While pressed and not yet dragging, hover follows the pressed object, so a
				// release compares hover against pressed.
				hover=pressed;
			}
		} else {
			if(dragging && pressed) {
				pressed.SendMessage("OnDragUpdate",this,SendMessageOptions.DontRequireReceiver);
			} 
		}
	}
	/// <summary>
	/// Order matters: processDragging is set before OnDrag so receivers see the drag in progress.
	/// dragging starts false, and a receiver must set Dragging to opt into drop handling.
	/// </summary>
	public void StartDrag() {
		processDragging=true;
		dragging=false;
		pressed.SendMessage("OnDrag",this,SendMessageOptions.DontRequireReceiver);
		SetHover(pressed,pressedDetails);
	}
	/// <summary>
	/// If no receiver set Dragging, the drag ends as a plain release or cancel, chosen by whether
	/// the pointer finished over the pressed object.
	/// </summary>
	void EndDrag() {
		if(dragging) {
			if(hover && hoverMessageSent) {
				hover.SendMessage("OnLoseHover",this,SendMessageOptions.DontRequireReceiver);
			}
			pressed.SendMessage("OnDrop",this,SendMessageOptions.DontRequireReceiver);
			
		} else {
			if(hover==pressed) {
				PressRelease();
			} else {
				PressCancel();
			}
			
		}
		
		// The state is always reset after the drop or release, so a later press starts clean.
		pressed=null;
		hover=null;
		dragging=false;
		processDragging=false;
		hoverMessageSent=false;
	}
	/// <summary>
	/// OnLoseHover is only sent if an OnHover was sent earlier. OnHover is only sent during an
	/// accepted drag.
	/// </summary>
	void SetHover(GameObject hoverOver,UIUserOverDetails hoverDetails) {
		
		if(hoverMessageSent) {
			if(hover && hover!=hoverOver) {
				hover.SendMessage("OnLoseHover",this,SendMessageOptions.DontRequireReceiver);
			}
		}
		hover=hoverOver;
		this.hoverDetails=hoverDetails;
		if(hover && dragging) {
			hover.SendMessage("OnHover",this,SendMessageOptions.DontRequireReceiver);
			hoverMessageSent=true;
		}
	}
	[ExposeProperty]
	public UIUserOverDetails HoverDetails {
		get {
			return hoverDetails;
		}
	}

	Vector2[] positions = new Vector2[maxPositions];
	bool[] positionsValid = new bool[maxPositions];
	
	public static event UIUserHandler PositionChanged;
	
	// where the controller is eg the mouse position be careful if using mulit touch as this is just a single pos
	// this helps to abstract out the input platform from the gui system
	public Vector2 Position {
		get {
			return positions[0];
		}
		set {
			// A position that is equal but invalid still counts as a change, so the first report
			// after enabling raises events.
			if(positions[0]!=value || !PositionValid) {
				PositionValid=true;
				positions[0]=value;
				RegisterChange();


				if(PositionChanged!=null) {
					PositionChanged(this);
				}

			}
			PollDrag();
			

				UpdatePositionOver();
		}
	}
	// set poisition at runtime
	public void SetPosition(int index,Vector3 val) {
		if(index==0) {
			Position=val;
		} else {
			positions[index]=val;
			positionsValid[index]=true;
		}
	}
	public Vector2 GetPosition(int index) {
		return positions[index];
	}
	
	Ray ray;
	public Ray Ray {
		get {
			return ray;
		}
	}

	public bool PositionValid {
		get {
			return positionsValid[0];
		}
		set {
			if(positionsValid[0]!=value) {
				SetPositionValid(0,value);
			}

		}
	}
	public bool GetPositionValid(int index) {
		return positionsValid[index];
	}
	// manage for device enabled/diabled;
	public void SetPositionValid(int index, bool val) {
		positionsValid[index]=val;
		// if no buttons are valid then position is invalid, invalidate over
		for(int a=0;a<maxPositions;a++) {
			if(positionsValid[a]) {
				return;
			} 
		}
		if(!processDragging && !pressed) {
			Over=keyOver;
		}
	}
	GameObject over;
	GameObject keyOver;
	GameObject positionOver;
	/// <summary>
	/// Gets Object currently being hovered over
	/// </summary>
	/// <value>The over.</value>
	[ExposeProperty]
	public GameObject Over {
		get {
			return over;
		}
		set {
			SetOver(value,null);
		}
	}
	/// <summary>
	/// Re-setting the same object only refreshes the details and sends no messages. On a real
	/// change the order is: Pre event, OnLoseOver on the old object, OnOver on the new one, Post
	/// event. overChanging holds the new object during Pre and the old one during Post.
	/// </summary>
	public void SetOver(GameObject o,UIUserOverDetails overDetails) {
		if(o == over) {
			this.overDetails=overDetails;
			return;
		}

		if(OverChangePre!=null) {
			overChanging=o;
			OverChangePre(this);
			overChanging=null;
		}
		
		if(over!=null)
	    {
			// Moving off an object cancels any press, though Press only ever presses the current
			// over object.
			PressCancel();
			over.SendMessage("OnLoseOver", this, SendMessageOptions.DontRequireReceiver);
	    }
		GameObject oldOver=over;

		over=o;
		this.overDetails=overDetails;



		RegisterChange();
		
		if(over!=null) {
	    	
			over.SendMessage("OnOver", this, SendMessageOptions.DontRequireReceiver);
			
		}

		if(OverChangePost!=null) {
			overChanging=oldOver;
			OverChangePost(this);
			overChanging=null;
		}
	}
	
	UIUserOverDetails pressedDetails;
	[ExposeProperty]
	public UIUserOverDetails PressedDetails {
		get {
			return pressedDetails;
		}
	}
	
	UIUserOverDetails overDetails;
	UIUserOverDetails bestOverDetails;
	[ExposeProperty]
	public UIUserOverDetails OverDetails {
		get {
			return overDetails;
		}
	}
	
	
	public GameObject overChanging; // the over which is changing
	
	[ExposeProperty]
	public LayerMask LayerMask {
		get {
			return layerMask;
		}
		set {
			layerMask=value;
		}
	}

	List<Camera> processedCameras=new List<Camera>();

	public LayerMask layerMask = -1;
	public float maxDistance = float.MaxValue;
	
	/// <summary>
	/// Picks across the UI cameras first, then the extra cameras. Each camera is tested at most
	/// once per call, because processedCameras skips duplicates.
	/// </summary>
	public void UpdatePositionOver() {
		bestOverDetails=new UIUserOverDetails();
		processedCameras.Clear();
		bestOverDetails.valid=false;
		foreach(UICamera cam in uiCameras) {
			if(PositionTestCamera(cam.GetComponent<Camera>())) {
			}
		}
		foreach(Camera cam in cameras) {
			if(PositionTestCamera(cam)) {
			}
		}
		
		if(bestOverDetails.valid) {
			// During a drag only the hover target changes. Otherwise over follows the pointer, but
			// is frozen while something is pressed.
			if(processDragging) {
	            SetHover(bestOverDetails.hit.collider.gameObject,bestOverDetails);
	        } else {
	            positionOver = bestOverDetails.hit.collider.gameObject;
	            if (!pressed)
	            {
	                SetOver(positionOver,bestOverDetails);
	            }

	        }


		} else {
			// When a drag misses everything, the hover details still get a point. It comes from
			// the first available camera, or from the raw screen position if there is no camera.
			if(processDragging) {
				Camera cam=null;
				if(uiCameras.Count>0 && uiCameras[0]!=null) {
					cam=uiCameras[0].GetComponent<Camera>();
				}
				if(cam==null && cameras.Count>0) {
					cam=cameras[0];
				}
				
				if(cam) {
		            bestOverDetails.hit.point = cam.ScreenToWorldPoint(Position);
				} else {
		            bestOverDetails.hit.point = Position;
				}
				bestOverDetails.camera=cam;
	            bestOverDetails.time=Time.time;
				
	            bestOverDetails.position=Position;
	            bestOverDetails.valid=true;


	            SetHover(null,bestOverDetails);

			} 
            if (!processDragging && !pressed)
            {
                Over = keyOver;
            }
		}
	}

	bool PositionTestCamera(Camera cam) {

		if(processedCameras.Contains(cam)) {
			return false;
		}
		processedCameras.Add(cam);

		// Points outside the camera's viewport (0 to 1 on each axis) are not raycast.
		Vector3 pos=cam.ScreenToViewportPoint(Position);
		if (pos.x < 0.0f || pos.x >= 1.0f || pos.y < 0.0f || pos.y >= 1.0f)
		{
		}
		else
		{
			ray = cam.ViewportPointToRay(pos);
			RaycastHit hit;
			// A hit must be on a layer in both this user's mask and the camera's culling mask.
			int mask = layerMask;
			mask &= cam.cullingMask;
			if (Physics.Raycast(ray, out hit, cam.farClipPlane, mask))
			{
				// if best hit is ahead of this one
	            if(!bestOverDetails.valid || bestOverDetails.hit.point.z > hit.point.z
	            ) {
	                if (bestOverDetails.valid)
					{
					}
					// replace all data for new hit
					bestOverDetails.hit=hit;
					bestOverDetails.ray=ray;
					bestOverDetails.camera=cam;
	                bestOverDetails.time=Time.time;
					
	                bestOverDetails.position=Position;
	                bestOverDetails.valid=true;
				}
				return true;
				
			}
		}
		return false;
	}
	
	// button state bitmask	
    int buttons; // pressed state
	public int buttonsDown; // changed from last polling
    public int buttonsUp;

    GameObject lastPressed;
	[ExposeProperty]
    public GameObject LastPressed {
		get {
			return lastPressed;
		}
    }
	Camera lastPressedCamera;
	[ExposeProperty]
	public Camera LastPressedCamera {
		get {
			return lastPressedCamera;
		}
	}
	GameObject pressed;

	public int Buttons {
		get {
			return buttons;
		}
		set {
			if(buttons!=value) {
				
				// Buttons are a bitmask. For example, going from 0b01 to 0b10 gives down 0b10 and
				// up 0b01. This setter ORs into the pending edges instead of replacing them.
				int downCh=value & ~buttons;
				int upCh=~value & buttons;
				buttons=value;
				buttonsDown|=downCh;
				buttonsUp|=upCh;
			}
		}
	}



	
	public GameObject Pressed {
		get {
			return pressed;
		}
	}
	
	void PressRelease() {
		if(pressed!=null) {
			pressed.SendMessage("OnRelease",this,SendMessageOptions.DontRequireReceiver);
			pressed=null;
		}
	}
	void PressCancel() {
		if(pressed!=null) {
			pressed.SendMessage("OnCancel",this,SendMessageOptions.DontRequireReceiver);
			pressed=null;
		}
	}
	
	void Press() {
		if(over!=null) {
			pressed=over;
			lastPressed=over;
			lastPressedCamera=overDetails.camera;
			pressedDetails=overDetails;
			over.SendMessage("OnPress",this,SendMessageOptions.DontRequireReceiver);
		}
	}
		

	
	/// <summary>
	/// Replaces the down and up edges with those from the last call, then presses on a down edge. A
	/// press ends only when every button is up.
	/// </summary>
	public void UpdateButtons(int buttons) {
        
		buttonsDown=buttons & ~this.buttons;
        buttonsUp = this.buttons & ~buttons;
        
        this.buttons=buttons;
		

		if(UpdateButtonsPre!=null) {
			UpdateButtonsPre(this);
		}

		if(over!=null) {
			
			if(buttonsDown!=0 && pressed==null) {
				UIButton but=over.GetComponent(typeof(UIButton)) as UIButton;


				bool press=true;
				if(but!=null) {
					// A UIButton only accepts a press when a newly pressed bit is in its
					// buttonMask. Objects without a UIButton accept any button.
					press= (but.buttonMask & buttonsDown)!=0 ;
				}
				if(press) {
				Press();
				}
			} else {
			}

			if( (buttons & ~buttonsDown) !=0) {
			}
			
			// Everything here is skipped when over is null, so a release over nothing ends no
			// press or drag.
			if(buttonsUp!=0 && buttons==0) {
				if(processDragging) {
					EndDrag();
				} else if(over==pressed) {
					PressRelease();
				} else {
					PressCancel();
				}
			}
			
			
			
		}


		if(UpdateButtonsPost!=null) {
			UpdateButtonsPost(this);
		}
	}

	float lastChangeTime=0;
	public float LastChangeTime {
		get {
			return lastChangeTime;
		}
	}

	public void RegisterChange() {
		lastChangeTime=Time.time;
		if(change!=null) {
			change(this);
		}
	}
	
	public Vector2 caretPosition;
	[ExposeProperty]
	public Vector2 CaretPosition {
		get {
			return caretPosition;
		}
		set {
			if(value != caretPosition) {
				caretPosition=value;
			}
		}
	}
	
	
	
	[SerializeField]
	List<Camera> cameras=new List<Camera>();

	/// <summary>
	/// A list of Cameras which can pick against the on screen postion
	/// </summary>
	/// <value>The cameras.</value>
	[ExposeProperty(serializedPropertyName="cameras")]
	public List<Camera> Cameras {
		get	{ return cameras; }
		set { cameras=value; }
	}
	
	List<UICamera> uiCameras=new List<UICamera>();
	/// <summary>
	/// A subset of Cameras which the UIUser looks through
	/// </summary>
	/// <value>The user cameras.</value>
	[ExposeProperty(readOnly=true)]
	public List<UICamera> UICameras {
		get { return uiCameras; }
	}
	
	void RemoveUICameras() {
		uiCameras.Clear();
	}

	void FindUICameras() {
		RemoveUICameras();
		UnityEngine.Object[] objs=FindObjectsOfType(typeof(UICamera));
		for(int a=0;a<objs.Length;a++) {
			AddUICamera(objs[a] as UICamera);
		}
	}
	
	
	public void AddUICamera(UICamera cam) {
		// if userID is correctly set
		if((1<<userID & cam.UserMask)!=0  && !uiCameras.Contains(cam)) {
			uiCameras.Add(cam);
		}
	}
	
	// utility function that makes sure this cam is added to all users as appropriate
	public static void AddCameraToAllUsers(UICamera cam) {
		for(int a=0;a<users.Count;a++) {
			users[a].AddUICamera(cam);
		}
	}
	
	
	public void RemoveUICamera(UICamera cam) {
		if(uiCameras.Contains(cam)) {
			uiCameras.Remove(cam);
		}
	}
	// utility function that makes sure a camera is removed from all users
	public static void RemoveCameraFromAllUsers(UICamera cam) {
		foreach(UIUser user in users) {
			user.RemoveUICamera(cam);
		}
		
	}
	
	public static event UIUserHandler OverChangePre;
	public static event UIUserHandler OverChangePost;
	public static event UIUserHandler UpdateButtonsPre;
	public static event UIUserHandler UpdateButtonsPost;

	public static event UIUserHandler change;
	
	[HideInInspector]
	[SerializeField]
	bool persistent=false;

	[ExposeProperty]
	public bool Persistent {
		get {
			return persistent;
		}
		set {
			// Only switching on is applied. Once persistent, the object stays across scene loads.
			if(value) {
			persistent=value;
			DontDestroyOnLoad(this);
			}
		}
	}

	// number used to assignt to Camera to determine
	[HideInInspector]
	[SerializeField]
	int userID=1;
	[ExposeProperty]
	public int UserID {
		get {
			return userID;
		}
		// Changing the ID rebuilds the camera list against the new mask bit.
		set {
			if(value!=userID) {
				userID=value;
				FindUICameras();

			}
		}
	}
	
	[System.Diagnostics.Conditional ("DEBUG")]
    [System.Diagnostics.Conditional ("UNITY_EDITOR")]
	void CheckIDIsUnique() {
		int maskCheck=0;
		foreach(UIUser u in users) {
			int mask=1<<u.userID;
			maskCheck|=mask;
		}

	}

	void Awake() {
		allUsers.Add(this);
		if(persistent) {
			DontDestroyOnLoad(this);
		}
	}

	void OnDestroy() {
		if(allUsers != null) {
			allUsers.Remove(this);
		}
	}

	void OnEnable() {
		// Every position is reset on enable. Index 0 goes through Position, so picking runs and
		// over is cleared before the user is registered.
		for(int a=0;a<maxPositions;a++) {
			// weird position is there valid *is* needed but not sure that it's being used consistently
			SetPositionValid(a,false);
			SetPosition(a,Vector3.zero);
		}
		positionOver=null;
		Over=null;
		RegisterChange();
		UIUser.users.Add(this);
		FindUICameras();
	}
    void OnDisable() {
		uiCameras.Clear();
        UIUser.users.Remove(this);
    }
	
	// called once, but only at runtime after all objects enabled, eg for creating defaults that are needed by or can only be run after all awakes are run
	// acts as a global awake
	void Start() {
		// this forces a repaint etc because users register statically so the scene doesn't see it register
		RegisterChange();
	}


	string editedText;
	string originalText;
	GameObject currentFocus;

	/// <summary>
	/// The previous focus receives OnLoseTextInput with its original text before the focus moves.
	/// Passing null drops focus but keeps the old text buffers.
	/// </summary>
	public void GrabTextInput(GameObject gO, string text) {
		if(currentFocus != gO && currentFocus) {
			currentFocus.SendMessage("OnLoseTextInput",originalText);
		}
		currentFocus=gO;
		if(gO) {
			editedText=text;
			originalText=text;
		}
	}
	// text input is polled each frame
	private void Update() {
		
		if(currentFocus != null)
		{
			string inputString = Input.inputString;
			char c;
			for(int a=0;a<inputString.Length;a++) {
				c=inputString[a];
				if(c == 8) { // backspace
					if(editedText.Length != 0)
					{
						editedText = editedText.Substring(0, editedText.Length - 1);
						currentFocus.SendMessage("OnTextChanged", editedText);
					}
				}
				else if(c == 10 || c == 13) { // enter or return
					originalText = editedText;
					currentFocus.SendMessage("OnReturnPressed", editedText);
				}
				else
				{
	                editedText += c;
					currentFocus.SendMessage("OnTextChanged", editedText);
					
				}
			}
				
			}
	}
}
