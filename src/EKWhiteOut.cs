/*
 * Plays a camera-flash white-out on a plane mesh. PlayWhiteOut either starts at once or waits
 * until the rotation tutorial ends. Update then runs numFlashes pairs of fade-in and fade-out,
 * each fade lasting 0.08 seconds, and deactivates the object at the end. Timing uses real time
 * since startup, so time scale does not affect it. Pausing or restarting the game deactivates the
 * object.
 */
using UnityEngine;

public class EKWhiteOut : MonoBehaviour {

	enum WhiteOutState
	{
		idle,
		waitForTutorial,
		fadeIn,
		fadeOut
	}
	
	const float totalFadeTime = 0.08f;
	
	public EKScreenshot screenShotCamera;
		
	WhiteOutState whitOutState;
	float stateStartTime;
	Mesh planeMesh;
	
	Color hideColour = new Color(1,1,1,0);
	Color showColour = new Color(1,1,1,1);
	
	public int numFlashes = 3;
	int flashNumber = 0;
	
	
	void Awake () {
		EKGameState.onPause += Pause;
		EKGameState.onRestart += Restart;
	}
	
	void OnDestroy () {
		EKGameState.onPause -= Pause;
		EKGameState.onRestart -= Restart;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		switch (whitOutState)
		{
		case WhiteOutState.idle:
			break;
			
		case WhiteOutState.waitForTutorial:
			if (!EKTutorial.IsInTutorial){
				StartWhiteOut();
			}
			break;
			
		case WhiteOutState.fadeIn:{
			float dt = Time.realtimeSinceStartup - stateStartTime;
			// Lerp clamps t, so a frame that overshoots the end still lands exactly on full white.
			SetColour(Color.Lerp(hideColour,showColour,dt/totalFadeTime));
			if (dt >= totalFadeTime){
				stateStartTime = Time.realtimeSinceStartup;
				whitOutState = WhiteOutState.fadeOut;
			}
		}break;
		case WhiteOutState.fadeOut:{
			float dt = Time.realtimeSinceStartup - stateStartTime;
			SetColour(Color.Lerp(showColour,hideColour,dt/totalFadeTime));
			if (dt >= totalFadeTime){
				stateStartTime = Time.realtimeSinceStartup;
				// Each finished fade-out counts as one flash. With numFlashes set to 3, the object
				// hides after the third flash.
				flashNumber++;
				if (flashNumber >= numFlashes){
					whitOutState = WhiteOutState.idle;
					gameObject.SetActive(false);
				}
				else
				{
					whitOutState = WhiteOutState.fadeIn;
				}
			}
		}break;
		}
	}
	
	public void PlayWhiteOut(){
		SetColour(hideColour);
		
		if (LevelMgr.CurrentLevelSetup.StartRotationTutorial()){
			whitOutState = WhiteOutState.waitForTutorial;
		}
		else
		{
			StartWhiteOut();
		}
		
		// Update runs only on an active object, so activating it here is what starts the state
		// machine.
		gameObject.SetActive(true);
	}
	
	void StartWhiteOut()
	{
		screenShotCamera.gameObject.SetActive(true);
	
		stateStartTime = Time.realtimeSinceStartup;
		SoundMgr.PlayStinger("CameraSound", true);
			
		flashNumber = 0;
		whitOutState = WhiteOutState.fadeIn;
	}
	
	void SetColour(Color newColour){
		if (planeMesh == null){
			// The mesh is fetched on first use and then reused. MeshFilter.mesh gives this
			// renderer its own mesh instance, so changing its colours leaves the shared mesh asset
			// unchanged.
			planeMesh = GetComponent<MeshFilter>().mesh;
		}
		
		if (planeMesh != null){
			Vector3[] verts = planeMesh.vertices;
			Color32[] col = new Color32[verts.Length];
			
			for (int i = 0; i < verts.Length; i ++)
			{
				col[i] = newColour;
			}

			planeMesh.colors32 = col;
		}
	}
	
	void Pause(bool pause){
		if (pause){
			gameObject.SetActive(false);
		}
	}
	
	void Restart(){
		gameObject.SetActive(false);
	}
	
}
