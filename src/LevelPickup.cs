/*
 * A collectible that wakes only during a run. While idle it checks each frame whether the rider's
 * body is within a magnet range, which is set at run start from a profile stat ratio. Once the
 * rider is in range, it smooth-damps toward the body. Touching its trigger collider plays a coin
 * sound, fires onPickup and hides the object. Reset, checkpoint and rewind calls arrive through
 * LevelSetup's pickup list, which Awake joins.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class LevelPickup : LevelCameraMarker {

	private const float minDistance = 0.5f;
	private const float maxDistance = 5.0f;

	private const float tweenToBikeTime = 1f;

	private const float timeToLerpCoin = 0.5f;
	private const float timeToMoveToPlayer = 1.0f;

	private enum PickupState { idle, movingToPridevel, movingToHUD, collected };

	/// <summary>
	/// Receives the pickup's value, the number of pickups currently registered with LevelSetup, and
	/// the pickup's world position.
	/// </summary>
	public static System.Action<int, int, Vector3> onPickup;

	public int value;

	private float magnetRange;

	private PickupState pickupState;
	private Vector3 startPosition;
	private GameObject rays;
	private bool inRun = false;
	private bool activeAtCheckpoint = false;

	// Some globals to store the lerp state between frames
	private float lerpTime;
	private Vector3 targetInViewPort;
	private Vector3 startPosInViewport;
	private Vector3 moveVelocity;

	void Awake()
	{
		EKGameState.onStartRun += RunStarted;
		EKGameState.onRunFinished += RunFinished;
		LevelSetup.AddPickup(this);
		startPosition = transform.position;
		gameObject.layer = LayerMask.NameToLayer("Pickup");
		// The collider is forced to be a trigger, so the rider passes through and OnTriggerEnter2D
		// fires instead of a physical collision.
		GetComponent<Collider2D>().isTrigger = true;
		if (transform.childCount > 0)
			rays = transform.GetChild(0).gameObject;
	}

	void OnDestroy()
	{
		EKGameState.onStartRun -= RunStarted;
		EKGameState.onRunFinished -= RunFinished;
		LevelSetup.RemovePickup(this);
	}
	
	void Update ()
	{
		if (!inRun) return;
		
		switch (pickupState)
		{
		case PickupState.idle: CheckDistanceToPridevel(); break;
		case PickupState.movingToPridevel: UpdateMoveToPlayer(); break;
		case PickupState.movingToHUD:
			UpdateMoveToHUD();
			break;
		default:
			// do nothing
			break;
		}
	}

	void RunStarted(Vector2 startPosition)
	{
		inRun = true;
		float carisma = EKProfileMgr.GetStat(EKProfileStats.Carisma).CurValueAsRatio;
		// The ratio maps linearly onto the range from 0.5 to 5. For example, a ratio of 0.5 gives
		// 0.5 * 4.5 + 0.5 = 2.75 world units.
		magnetRange = (carisma * (maxDistance - minDistance)) + minDistance;
	}

	void RunFinished(bool success, bool newPB)
	{
		inRun = false;
	}

	public override void Reset()
	{
		// do this for when the pickup has died.
		gameObject.SetActive(true);

		// Any Animation on the parent is stopped before the position is reset and played again
		// afterwards.
		if (transform.parent != null && transform.parent.GetComponent<Animation>() != null)
		{
			transform.parent.GetComponent<Animation>().Stop();
		}

		pickupState = PickupState.idle;
		transform.position = startPosition;
		ShowRays(true);

		if (transform.parent != null && transform.parent.GetComponent<Animation>() != null)
		{
			transform.parent.GetComponent<Animation>().Play();
		}
	}

	public override void ChekpointReached()
	{
		// Only pickups still active at the checkpoint are reset on rewind, so a pickup collected
		// before the checkpoint stays gone.
		activeAtCheckpoint = gameObject.activeSelf;
	}

	public override void RestartCheckpoint()
	{
		if (activeAtCheckpoint)
			Reset ();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (pickupState != PickupState.collected)
		{

			// The pitch returns to 1 if more than a second has passed since the last coin.
			// Otherwise each coin multiplies it by 1.0594631, so three quick coins give about 1.0,
			// 1.06 and 1.12.
			if (System.Math.Abs(SoundMgr.coinPitchTimer - Time.time) > 1.0)
				SoundMgr.coinPitch = 1.0f;
			Fabric.EventManager.Instance.PostEvent("CoinAccent", Fabric.EventAction.PlaySound, null, this.gameObject);
			Fabric.EventManager.Instance.PostEvent("CoinAccent", Fabric.EventAction.SetPitch, SoundMgr.coinPitch, this.gameObject);
			SoundMgr.coinPitchTimer = Time.time;
			SoundMgr.coinPitch *= 1.0594631f;

			Collected();
		}
	}

	void MoveToHUD()
	{
		pickupState = PickupState.movingToHUD;
		startPosInViewport = EKGame.LevelCamera.WorldToViewportPoint( this.transform.position );
		targetInViewPort = FEHUD.Instance.GetCoinTargetViewportSpace();
		lerpTime = 0.0f;
		ShowRays(false);
	}

	void Collected()
	{
		if (onPickup != null)
			onPickup(value, LevelSetup.GetNumLevelPickups(), transform.position);
		// Deactivation hides the pickup. The collected state blocks any further trigger handling
		// until Reset.
		gameObject.SetActive(false);
		pickupState = PickupState.collected;
	}

	/// <summary>
	/// Active means the pickup is still collectible. LevelSetup.GetHighestTargetInRange uses this
	/// to skip collected ones.
	/// </summary>
	public override bool IsActive()
	{
		return (pickupState == PickupState.idle || pickupState == PickupState.movingToPridevel);
	}

	void UpdateMoveToHUD()
	{
		// Increase our lerp time.
		lerpTime += Time.deltaTime / timeToLerpCoin;

		// Lerp the Viewport space position.
		Vector2 lerpPos = Vector2.Lerp(startPosInViewport, targetInViewPort, lerpTime);
		
		// Convert from viewport space to world space
		Vector3 finalWorldPos = EKGame.LevelCamera.ViewportToWorldPoint( new Vector3(lerpPos.x, lerpPos.y, startPosInViewport.z) );
		transform.position = new Vector3(finalWorldPos.x, finalWorldPos.y, transform.position.z);

		// Once target lerp time is met, stop moving.
		if (lerpTime >= 1.0f)
		{
			Collected();
		}
	}

	void UpdateMoveToPlayer()
	{
		// The SmoothDamp smoothing time counts down from timeToMoveToPlayer toward zero. The pull
		// therefore gets tighter each frame until the pickup is on the rider.
		lerpTime -= Time.deltaTime;
		if (lerpTime < 0.0f) lerpTime = 0.0f;

		Vector3 newPosition = Vector3.SmoothDamp( transform.position, GetPridevelPosition(), ref moveVelocity, lerpTime );

		transform.position = newPosition;
	}

	void ShowRays(bool show)
	{
		if (rays != null)
			rays.SetActive(show);
	}



	public override Vector3 GetDefaultPosition()
	{
		return startPosition;
	}



	public void MoveToPlayer()
	{
		// Only an idle pickup starts the approach, so range checks that repeat do not restart the
		// countdown.
		if (pickupState == PickupState.idle)
		{
			pickupState = PickupState.movingToPridevel;
			lerpTime = timeToMoveToPlayer;
			moveVelocity = Vector3.zero;
		}
	}

	public void CheckDistanceToPridevel()
	{
		// Grab the vector that is how far we are away
		float distSqr = (transform.position - GetPridevelPosition()).sqrMagnitude;

		// Check our magnet range
		if (distSqr <= magnetRange * magnetRange)
			MoveToPlayer();
	}

	public Vector3 GetPridevelPosition()
	{
		return EKGame.Pridevel.Man.body.transform.position;
	}



}
