using System;
using UnityEngine;

/// <summary>
/// The rider: a ragdoll held on the bike by joints. Ejecting frees the joints and reports the
/// crash to EKGameState; checkpoints and restarts put the rider back on. Only the in-game rider
/// (IsInGameBike) reacts to the run; menu copies are just shown.
/// </summary>
public class EKMan : MonoBehaviour
{
	/// <summary>
	/// Degrees per 60 Hz step a lean joint moves toward its pose.
	/// </summary>
	const float leanSpeed = 6f;
	const float leanTorque = 100f;

	/// <summary>
	/// Raised every physics step after a crash with the ragdoll's position, until
	/// StopRagdollUpdates or a restart.
	/// </summary>
	public static Action<Vector2> onUpdateRagdollDistance;

	public Rigidbody2D body;
	public Rigidbody2D torsoRigidBody;
	public EKCapeVisual capeVisual;
	public SpriteRenderer helmetRenderer;
	/// <summary>
	/// The joints (hands, feet, seat) that hold the rider on the bike; connected to the bike body
	/// on setup and switched off on ejection.
	/// </summary>
	public Joint2D[] bikeJoints = new Joint2D[0];

	[NonSerialized]
	public EKLeanValues.Leans lean = EKLeanValues.Leans.None;

	private EKBike bike;
	private EKCape cape;
	private EKPridevelStateAndScoring stateAndScoring;
	private EKLeanValues[] leans = new EKLeanValues[0];

	private bool onBike = true;
	private bool isInvincible;
	private bool isInGameBike = true;
	private bool showShadow;
	private bool ragdollUpdates;

	private bool checkpointInvincible;
	private EKLeanValues.Leans checkpointLean;

	private void Awake()
	{
		leans = GetComponentsInChildren<EKLeanValues>(true);
		// Subscribed for the object's life; the handlers ignore the run unless this is the in-game
		// rider.
		EKGameState.onRestart += Restart;
		LevelMarker.checkpointReached += CheckpointReached;
	}

	private void OnDestroy()
	{
		EKGameState.onRestart -= Restart;
		LevelMarker.checkpointReached -= CheckpointReached;
	}

	public bool OnBike
	{
		get { return onBike; }
	}

	/// <summary>
	/// The power-up: ordinary hits no longer eject the rider until the next restart.
	/// </summary>
	public bool IsInvincible
	{
		get { return isInvincible; }
		set { isInvincible = value; }
	}

	public bool IsInGameBike
	{
		get { return isInGameBike; }
		set { isInGameBike = value; }
	}

	public bool ShowShadow
	{
		get { return showShadow; }
		set
		{
			showShadow = value;
			EKShadow[] shadows = GetComponentsInChildren<EKShadow>(true);
			for (int i = 0; i < shadows.Length; i++)
			{
				shadows[i].enabled = showShadow;
			}
		}
	}

	public EKBike GetBike()
	{
		return bike;
	}

	public EKPridevelStateAndScoring GetPridevelStateAndScoring()
	{
		if (stateAndScoring == null)
		{
			stateAndScoring = GetComponent<EKPridevelStateAndScoring>();
		}
		return stateAndScoring;
	}

	/// <summary>
	/// The camera follows the bike, which carries on (and leaves the screen) after a crash.
	/// </summary>
	public Transform GetCameraFollow()
	{
		if (bike != null && bike.bikeBody != null)
		{
			return bike.bikeBody.transform;
		}
		return transform;
	}

	Vector2 BodyPosition
	{
		get { return body != null ? (Vector2)body.transform.position : (Vector2)transform.position; }
	}

	/// <summary>
	/// Links the rider to a (new) bike and cape: the bike joints hold the bike body, the cape hangs
	/// from the rider's attachments and follows the torso.
	/// </summary>
	public void SetupBikeAndCape(EKBike bike, EKCape cape)
	{
		this.bike = bike;
		this.cape = cape;

		Rigidbody2D bikeBody = bike != null ? bike.bikeBody : null;
		for (int i = 0; i < bikeJoints.Length; i++)
		{
			bikeJoints[i].connectedBody = bikeBody;
			bikeJoints[i].enabled = onBike && bikeBody != null;
		}

		EKCapeAttachments attachments = GetComponentInChildren<EKCapeAttachments>(true);
		if (attachments != null)
		{
			attachments.Attach(cape);
		}
		if (cape != null && capeVisual != null)
		{
			cape.SetVisual(capeVisual, this);
		}
	}

	/// <summary>
	/// Called before this rider is destroyed, so the bike and cape drop their links to it.
	/// </summary>
	public void Unlink()
	{
		if (bike != null)
		{
			bike.UnlinkMan();
		}
		if (cape != null)
		{
			cape.UnlinkMan();
		}
		bike = null;
		cape = null;
	}

	public void ApplyHelmet(EKHelmetDef helmet)
	{
		if (helmet != null && helmetRenderer != null)
		{
			helmetRenderer.sprite = helmet.ingameSprite;
		}
	}

	/// <summary>
	/// Throws the rider off the bike and reports the crash. Ignored once off the bike, and while
	/// invincible unless head is set (hits that count even then: being stuck, a kill trigger that
	/// ignores invincibility, flying off screen).
	/// </summary>
	public void EjectPridevel(string reason, string detail = "", bool head = false)
	{
		if (!onBike)
		{
			return;
		}
		if (isInvincible && !head)
		{
			return;
		}

		onBike = false;
		for (int i = 0; i < bikeJoints.Length; i++)
		{
			bikeJoints[i].enabled = false;
		}
		lean = EKLeanValues.Leans.Ragdoll;

		if (!isInGameBike)
		{
			return;
		}

		Debug.Log("EjectPridevel " + reason + " " + detail);
		ragdollUpdates = true;
		EKGameState.Crash(BodyPosition, reason, detail);
	}

	/// <summary>
	/// Sets every body of the rider moving at velocity, e.g. to carry on after a sudden stop.
	/// </summary>
	public void ApplyVelocity(Vector2 velocity)
	{
		Rigidbody2D[] bodies = GetComponentsInChildren<Rigidbody2D>();
		for (int i = 0; i < bodies.Length; i++)
		{
			bodies[i].velocity = velocity;
		}
	}

	/// <summary>
	/// The crash screen has shown, so the ragdoll distance is final.
	/// </summary>
	public void StopRagdollUpdates()
	{
		ragdollUpdates = false;
	}

	/// <summary>
	/// Puts rider and bike at the level's current start, or where they are outside a level.
	/// </summary>
	public void ResetRiderAndBike()
	{
		LevelSetup setup = LevelMgr.CurrentLevelSetup;
		if (setup != null && setup.starts != null && setup.starts.Count > 0)
		{
			ResetRiderAndBike(setup.RestartPosition, setup.RestartRotation);
		}
		else
		{
			Transform at = bike != null ? bike.transform : transform;
			ResetRiderAndBike(at.position, at.rotation);
		}
	}

	/// <summary>
	/// Places bike and rider at pos, stopped, in the bike's riding pose, with the rider back on.
	/// </summary>
	public void ResetRiderAndBike(Vector3 pos, Quaternion rotation)
	{
		// The pose is local and includes the bike's and rider's own roots, so it goes first and
		// the roots are placed after it, wherever their parent was left (a tutorial turns it).
		if (bike != null && bike.bonePositions != null)
		{
			bike.bonePositions.SetPositions(bike.transform, transform, cape != null ? cape.transform : null);
		}
		if (bike != null)
		{
			bike.transform.position = pos;
			bike.transform.rotation = rotation;
		}
		transform.position = pos;
		transform.rotation = rotation;

		Transform root = transform.parent != null ? transform.parent : transform;
		Rigidbody2D[] bodies = root.GetComponentsInChildren<Rigidbody2D>();
		for (int i = 0; i < bodies.Length; i++)
		{
			bodies[i].velocity = Vector2.zero;
			bodies[i].angularVelocity = 0f;
		}

		PutBackOnBike();
		lean = EKLeanValues.Leans.None;
	}

	void PutBackOnBike()
	{
		onBike = true;
		ragdollUpdates = false;
		Rigidbody2D bikeBody = bike != null ? bike.bikeBody : null;
		for (int i = 0; i < bikeJoints.Length; i++)
		{
			bikeJoints[i].connectedBody = bikeBody;
			bikeJoints[i].enabled = bikeBody != null;
		}
	}

	public void StoreDataForCheckpoint()
	{
		checkpointInvincible = isInvincible;
		checkpointLean = lean;
	}

	/// <summary>
	/// A rewind puts the rider back on the bike as at the checkpoint (checkpoints are only valid
	/// while on the bike).
	/// </summary>
	public void ResetForCheckpoint()
	{
		PutBackOnBike();
		isInvincible = checkpointInvincible;
		lean = checkpointLean;
	}

	private void Restart()
	{
		if (!isInGameBike)
		{
			return;
		}
		isInvincible = false;
		ragdollUpdates = false;
	}

	/// <summary>
	/// The rider is the one who knows the checkpoint applies to him: the snapshot is taken only
	/// while riding.
	/// </summary>
	private void CheckpointReached()
	{
		if (!isInGameBike || !onBike)
		{
			return;
		}
		EKIxroTro pridevel = GetComponentInParent<EKIxroTro>();
		if (pridevel != null)
		{
			pridevel.StorePridevelForCheckpoint();
		}
	}

	private void FixedUpdate()
	{
		if (onBike && bike != null && lean != EKLeanValues.Leans.StandForwards)
		{
			// The rider leans with the tilt input: back for a wheelie/back flip, forward for a
			// front flip.
			if (bike.rotateDir > 0f)
			{
				lean = EKLeanValues.Leans.Backwards;
			}
			else if (bike.rotateDir < 0f)
			{
				lean = EKLeanValues.Leans.Forwards;
			}
			else
			{
				lean = EKLeanValues.Leans.None;
			}
		}
		ApplyLean();

		if (ragdollUpdates && onUpdateRagdollDistance != null)
		{
			onUpdateRagdollDistance(BodyPosition);
		}
	}

	/// <summary>
	/// Drives each lean joint's motor toward the pose's angle, at the pose's strength.
	/// </summary>
	void ApplyLean()
	{
		EKLeanValues.Leans pose = onBike ? lean : EKLeanValues.Leans.Ragdoll;
		for (int i = 0; i < leans.Length; i++)
		{
			EKLeanValues values = leans[i];
			if (values == null || values.hJoint == null)
			{
				continue;
			}
			values.curTarget = values.GetAngle(pose);
			float before = values.curValue;
			values.curValue = EKBike.TendTowards(values.curValue, values.curTarget, leanSpeed);

			JointMotor2D motor = values.hJoint.motor;
			motor.motorSpeed = Time.deltaTime > 0f ? (values.curValue - before) / Time.deltaTime : 0f;
			motor.maxMotorTorque = leanTorque * values.GetMotorMultiplier(pose);
			values.hJoint.motor = motor;
		}
	}

	public void BindItems(BindItem bindItem)
	{
		if (body != null)
		{
			bindItem.AddChild(BindFloat.Create(0f, 100f, body, "mass", string.Empty, false));
		}
		if (torsoRigidBody != null)
		{
			bindItem.AddChild(BindFloat.Create(0f, 100f, torsoRigidBody, "mass", string.Empty, false));
		}
	}
}
