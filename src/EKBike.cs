/*
 * Drives a two-wheeled Rigidbody2D vehicle whose wheels hang on WheelJoint2D joints. Awake finds
 * the two joints on bikeBody and stores each wheel at the slot its position names. Each physics
 * step, FixedUpdate does one of three things: it does nothing while animation drives the bike, it
 * only resets the spin ramp while the bike can't be controlled, or it runs a control path.
 * NewControl turns gas and brake into engine acceleration, per-wheel braking, skid limiting and
 * drive forces, then applies tilt torque. While the bike is in play it listens to EKGameState
 * restart and start-run events, which, along with the checkpoint, EndOfRun and Stop calls, set the
 * control flags.
 */
using System;
using UnityEngine;

public class EKBike : MonoBehaviour, IComparable
{
	/// <summary>
	/// Length of one 60 Hz frame in seconds (1/60).
	/// </summary>
	public const float originalTimeDelta = 0.016666668f;

	private const float minForceMultiplier = 1f;

	private const float maxForceMultiplier = 2f;

	/// <summary>
	/// Brake amount NewControl copies into each wheel: 0 while drive input is held and idleBrake
	/// when input is zero.
	/// </summary>
	private float brake;
	/// <summary>
	/// Set by EndOfRun and Stop. While true, FixedUpdate keeps running the controls without player
	/// control, and NewControl uses autoDriveSpeed as its input.
	/// </summary>
	private bool autoDrive;
	private float autoDriveSpeed;
	/// <summary>
	/// Only used on the older control path, as a push along the rear wheel's contact normal while
	/// gas is held.
	/// </summary>
	public float extraGrip;
	public Transform handlebars;
	public Transform footrest;

	/// <summary>
	/// Shared by every bike; TiltControl clears its tilt text on each call.
	/// </summary>
	public static EKBike.DebugVisual debugData = new EKBike.DebugVisual();

	/// <summary>
	/// Scaled by body inertia and ground flatness in TiltControl, so it acts as an angular
	/// acceleration that does not depend on the bike's mass.
	/// </summary>
	public float dragTorque = 50f;

	public float idleBrake = 0.5f;

	public bool newControl = true;

	/// <summary>
	/// When true, AutoBrake locks a wheel's brake at 1 whenever the input points against the
	/// current direction of travel.
	/// </summary>
	public bool autoBrake = true;

	/// <summary>
	/// Used twice in ApplyOrReleaseBrake: as a linear damping force on a grounded wheel, and as the
	/// rate at which the wheel's spin is pulled toward zero.
	/// </summary>
	public float brakingForce = 20f;

	/// <summary>
	/// Multiplies engine acceleration when input is negative; for example, an acceleration of 100
	/// becomes -75 at the default 0.75.
	/// </summary>
	public float backwardAccelerationFactor = 0.75f;

	/// <summary>
	/// Scales curStats.maxSpeed in AddWheelForce for reverse input; for example, a top speed of 20
	/// caps reversing at 10.
	/// </summary>
	public float backwardMaxSpeedFactor = 0.5f;

	public float angularVelocityForce = 80f;

	public float velocityLimit = 100f;

	[NonSerialized]
	public EKBikeDef bikeDef;

	public Rigidbody2D bikeBody;
	public EKBonePositions bonePositions;

	public GameObject wheelSpinParticles;

	[NonSerialized]
	public EKBikeWheel[] wheelEKBikeWheels = new EKBikeWheel[2];

	/// <summary>
	/// Lets AddAngularForce work while a wheel is on the ground; otherwise it only acts in the air.
	/// </summary>
	public bool angularAlwaysControl;

	/// <summary>
	/// When enabled, autoInput replaces gas and brake in NewControl, but only while the rider is on
	/// the bike and a wheel touches ground.
	/// </summary>
	public bool autoInputEnabled;

	public float autoInput;

	/// <summary>
	/// Re-enabled by both ResetGame and ResetForCheckpoint.
	/// </summary>
	public BoxCollider2D coinCollider;

	public EKBike.VehicleType vehicleType;

	[SerializeField]
	private SpriteRenderer[] sprites;

	private float black;

	/// <summary>
	/// The tilt input TiltControl ended with after ground filtering: -1, 0 or 1.
	/// </summary>
	public float rotateDir;

	[SerializeField]
	private bool showShadow;

	private EKShadow shadow;

	/// <summary>
	/// Only used on the older control path: the rear torque from the last step, used as the start
	/// point for the TendTowards ramp. Awake seeds it with the grounded idle torque.
	/// </summary>
	private float rear_motor_torque;

	/// <summary>
	/// Cleared by ResetGame, EndOfRun and Stop, and set by StartRun and ResetForCheckpoint. Without
	/// it, or autoDrive, FixedUpdate applies no control.
	/// </summary>
	private bool allowPlayerControl;

	/// <summary>
	/// A reason string that AreForcesSafe reports ahead of its own check. Both resets clear it to
	/// null.
	/// </summary>
	private string fatalCollisionDetected;

	private EKIxroTro pridevel;

	private EKBikeSoundsAndCollisions bikeSound;

	private bool isInGameBike = true;

	[NonSerialized]
	public float currentEngineAcceleration;

	/// <summary>
	/// Tracks whether the static event handlers are attached right now, so SetGameCallBacks never
	/// adds or removes them twice.
	/// </summary>
	private bool callbacksAdded;

	private bool callBacksShouldBeEnabled;

	/// <summary>
	/// Saved by StoreDataForCheckpoint and restored by ResetForCheckpoint.
	/// </summary>
	private float checkpointAcceleration;

	public BikeParameters bikeParam = new BikeParameters();

	/// <summary>
	/// Amount groundedF and groundedR drop on each TiltControl call while their wheel is airborne.
	/// At 0.25 a counter goes 1, 0.75, 0.5, 0.25, 0, so the wheel still counts as grounded for four
	/// airborne calls and stops counting on the fifth, at -0.25.
	/// </summary>
	public float groundedTollerance = 0.25f;

	/// <summary>
	/// Rate per second at which groundedBoth decays. At 0.2 it takes five seconds to fall from 1 to
	/// 0, and tilt torque returns over that time.
	/// </summary>
	public float fadeInDuration = 0.2f;

	public float playbackSpeed = 1f;

	public float scaleExtraGripForce = 1f;

	/// <summary>
	/// Extra-grip scale UpdateSpin uses at rest and moves toward as the spin ramp reaches 1.
	/// </summary>
	public float scaleExtraGripForce2 = 1f;

	/// <summary>
	/// Spin modifier added at the start of a drive input; it fades toward wheelSpinModifier2 as the
	/// ramp rises.
	/// </summary>
	public float wheelSpinDuringExtraGripModifier = 3f;

	public float wheelSpinModifier = 1f;

	public float wheelSpinModifier2 = 1f;

	/// <summary>
	/// Seconds of held input the input ramp in UpdateSpin takes to go from 0 to 1.
	/// </summary>
	public float spinTime = 1f;

	public float spinMaxSpeed = 2f;

	public float spinMaxSpeedDelta = 1f;

	/// <summary>
	/// Skid limit in wheel revolutions per second. AddWheelTorque withholds engine torque at or
	/// above it, and ManageSkid pulls spin back once skid passes it.
	/// </summary>
	public float maxSkidRPS = 1f;

	/// <summary>
	/// Scales how hard ManageSkid pulls an over-skidding wheel's spin back toward its target.
	/// </summary>
	public float maxSkidDamp = 1f;

	/// <summary>
	/// Both values are recomputed by UpdateSpin on every FixedUpdate path that applies control or
	/// resets it.
	/// </summary>
	private float curExtraGripForce = 1f;

	private float curSpinModifier = 1f;

	/// <summary>
	/// Grounded counters for the fore and rear wheels. They are set to 1 on contact and decay by
	/// groundedTollerance while airborne, and a value of 0 or more counts as grounded.
	/// </summary>
	private float groundedF;

	private float groundedR;

	/// <summary>
	/// 1 on the step both wheels touch, then decays by fadeInDuration. TiltControl uses it to fade
	/// tilt torque out.
	/// </summary>
	private float groundedBoth;

	/// <summary>
	/// Tilt direction held when both wheels were last down. Pressing the other direction later
	/// clears groundedBoth at once.
	/// </summary>
	public float groundedDir;

	/// <summary>
	/// Orders bikes by their definitions. Any object that is not an EKBike, null included, makes
	/// this bike sort after it.
	/// </summary>
	int IComparable.CompareTo(object obj)
	{
		EKBike otherBike = obj as EKBike;
		if (otherBike != null)
		{
			return ((IComparable)this.bikeDef).CompareTo(otherBike.bikeDef);
		}
		return 1;
	}

	/// <summary>
	/// Tints every child sprite grey at 1 - black with full alpha; for example, Black 0.7 gives
	/// grey 0.3. Setting the same value again skips the loop.
	/// </summary>
	public float Black
	{
		get
		{
			return this.black;
		}
		set
		{
			if (value != this.black)
			{
				this.black = value;
				float brightness = 1f - this.black;
				Color tint = new Color(brightness, brightness, brightness, 1f);
				for (int i = this.sprites.Length - 1; i >= 0; i--)
				{
					this.sprites[i].color = tint;
				}
			}
		}
	}

	/// <summary>
	/// Stores the flag even when there is no shadow component. Awake applies it again once the
	/// component has been fetched.
	/// </summary>
	public bool ShowShadow
	{
		get
		{
			return this.showShadow;
		}
		set
		{
			this.showShadow = value;
			if (this.shadow && this.shadow.enabled != this.showShadow)
			{
				this.shadow.enabled = this.showShadow;
			}
		}
	}

	public string FatalCollisionDetected
	{
		get
		{
			return this.fatalCollisionDetected;
		}
		set
		{
			this.fatalCollisionDetected = value;
		}
	}

	public float GetIdleTorque()
	{
		return this.bikeParam.wheelIdleTorqueGround;
	}

	public float GetMaxTorque()
	{
		return this.bikeParam.rearMotorTorque;
	}

	/// <summary>
	/// Rear wheel's torque as last computed by AddWheelTorque, so it only changes on the NewControl
	/// path.
	/// </summary>
	public float GetCurrentTorque()
	{
		return this.wheelEKBikeWheels[0].curWheelTorque;
	}

	public EKIxroTro Pridevel
	{
		get
		{
			return this.pridevel;
		}
	}

	public EKBikeSoundsAndCollisions BikeSound
	{
		get
		{
			return this.bikeSound;
		}
	}

	/// <summary>
	/// Must be called before control runs, because NewControl and TiltControl read
	/// pridevel.Man.OnBike.
	/// </summary>
	public void LinkToPridevel(EKIxroTro pridevel)
	{
		this.pridevel = pridevel;
	}

	public void UnlinkMan()
	{
	}

	/// <summary>
	/// Moves current_value toward desired_value by change_rate per 60 Hz frame, scaled by the real
	/// frame time, and never overshoots. For example, current 4, desired 30, rate 1 and deltaTime
	/// 0.02 gives a step of 1.2, so the result is 5.2. Once within one step, it returns the desired
	/// value exactly.
	/// </summary>
	public static float TendTowards(float current_value, float desired_value, float change_rate)
	{   
		change_rate *= Time.deltaTime*60f;

		if(current_value > desired_value)
		{
			if(current_value - change_rate < desired_value)
				return desired_value;
			else
				current_value -= change_rate;
		 }
		else if(current_value + change_rate > desired_value)
		{
			return desired_value;
		}
		else
		{
			current_value += change_rate;
		}
		
		return current_value;
	}

	/// <summary>
	/// The shadow is fetched before ShowShadow is applied, and handlers attach right away because
	/// the bike starts as an in-game bike. Because each wheel is placed by its own position, the
	/// order of the joints on the body does not matter.
	/// </summary>
	private void Awake()
	{
		this.shadow = base.GetComponent<EKShadow>();
		// The sprites Black shades, so a bike that can't be had shows as a silhouette.
		this.sprites = base.GetComponentsInChildren<SpriteRenderer>(true);
		this.bikeSound = base.GetComponentInChildren<EKBikeSoundsAndCollisions>();
		this.ShowShadow = this.showShadow;
		this.callBacksShouldBeEnabled = true;
		this.SetGameCallBacks();
		this.rear_motor_torque = this.bikeParam.wheelIdleTorqueGround;
		if (this.bikeBody != null)
		{
			WheelJoint2D[] wheelJoints = this.bikeBody.GetComponents<WheelJoint2D>();
			if (wheelJoints.Length != 2)
			{
				Debug.LogError("Expecting two wheels on a bike");
			}
			for (int i = 0; i < 2; i++)
			{
				Rigidbody2D connectedBody = wheelJoints[i].connectedBody;
				// Each joint's connected body carries the EKBikeWheel component.
				EKBikeWheel wheel = connectedBody.GetComponent<EKBikeWheel>();
				wheel.wheelJoint = wheelJoints[i];
				this.wheelEKBikeWheels[(int)wheel.position] = wheel;
			}
			for (int j = 0; j < this.wheelEKBikeWheels.Length; j++)
			{
				WheelJoint2D wheelJoint = this.wheelEKBikeWheels[j].wheelJoint;
				if (wheelJoint != null)
				{
					// Caches the joint's configured motor, so SetMotor starts from it and changes
					// only torque and speed.
					this.wheelEKBikeWheels[j].motor = wheelJoint.motor;
				}
			}
		}
	}

	/// <summary>
	/// Builds tuning entries grouped under headings, and each target member is named by string, so
	/// renaming a field or property here means updating its string too. The wheel entries index
	/// wheelEKBikeWheels and need Awake to have filled both slots. Level stats appear only when
	/// bikeDef is set, and wing and rocket components append their own entries.
	/// </summary>
	public void BindItems(BindItem bindItem)
	{
		if (this.bikeDef != null)
		{
			bindItem.AddChild(BindFloat.Create(0f, 0f, this.bikeDef, "level", string.Empty, true));
			BindItem baseStatsItem = new BindItem("Base Level Stats");
			bindItem.AddChild(baseStatsItem);
			baseStatsItem.AddChild(BindFloat.Create(0f, 150f, this.bikeDef.baseStats, "acceleration", string.Empty, false));
			baseStatsItem.AddChild(BindFloat.Create(0f, 100f, this.bikeDef.baseStats, "maxSpeed", string.Empty, false));
			BindItem topStatsItem = new BindItem("Top Level Stats");
			bindItem.AddChild(topStatsItem);
			topStatsItem.AddChild(BindFloat.Create(0f, 150f, this.bikeDef.topStats, "acceleration", string.Empty, false));
			topStatsItem.AddChild(BindFloat.Create(0f, 100f, this.bikeDef.topStats, "maxSpeed", string.Empty, false));
		}
		bindItem.AddChild(BindFloat.Create(0f, 100f, this, "brakingForce", string.Empty, false));
		bindItem.AddChild(BindFloat.Create(0f, 1f, this, "backwardAccelerationFactor", string.Empty, false));
		bindItem.AddChild(BindFloat.Create(0f, 1f, this, "backwardMaxSpeedFactor", string.Empty, false));
		bindItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "minSpeedToBreak", string.Empty, false));
		bindItem.AddChild(BindFloat.Create(0f, 100f, this.bikeBody, "mass", string.Empty, false));
		bindItem.AddChild(BindFloat.Create(0f, 50f, this.bikeParam, "wheelIdleTorqueAir", string.Empty, false));
		bindItem.AddChild(BindFloat.Create(0f, 50f, this.bikeParam, "wheelIdleTorqueGround", string.Empty, false));
		BindItem tiltItem = new BindItem("Tilt Control");
		bindItem.AddChild(tiltItem);
		tiltItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "backTiltAdjust", string.Empty, false));
		tiltItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "backTiltLimit", string.Empty, false));
		tiltItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "backTiltUnder", string.Empty, false));
		tiltItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "backTiltOver", string.Empty, false));
		tiltItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "foreTiltAdjust", string.Empty, false));
		tiltItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "foreTiltLimit", string.Empty, false));
		tiltItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "foreTiltUnder", string.Empty, false));
		tiltItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "foreTiltOver", string.Empty, false));
		tiltItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "idleTiltLimit", string.Empty, false));
		tiltItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "idleTiltUnder", string.Empty, false));
		tiltItem.AddChild(BindFloat.Create(0f, 10f, this.bikeParam, "idleTiltOver", string.Empty, false));
		BindItem sectionItem = new BindItem("Suspension And Bike Strength");
		bindItem.AddChild(sectionItem);
		sectionItem.AddChild(BindFloat.Create(100f, 1000f, this.bikeParam, "maxRotationalVelocityDegreesPerSec", string.Empty, false));
		sectionItem.AddChild(BindFloat.Create(0f, 20f, this.bikeParam, "fatalCollisionVelocity", string.Empty, false));
		BindItem wheelItem = new BindItem("RearWheel");
		bindItem.AddChild(wheelItem);
		wheelItem.AddChild(BindFloat.Create(0f, 50f, this, "RearSuspensionFrequency", string.Empty, false));
		wheelItem.AddChild(BindFloat.Create(0f, 1f, this, "RearSuspensionDamping", string.Empty, false));
		wheelItem.AddChild(BindFloat.Create(0f, 25f, this.wheelEKBikeWheels[0].GetComponent<Rigidbody2D>(), "mass", string.Empty, false));
		wheelItem.AddChild(BindFloat.Create(0f, 20f, this.wheelEKBikeWheels[0], "maxDownwardsForce", string.Empty, false));
		wheelItem.AddChild(BindFloat.Create(0f, 20f, this.wheelEKBikeWheels[0], "maxSidewaysForce", string.Empty, false));
		wheelItem = new BindItem("ForeWheel");
		bindItem.AddChild(wheelItem);
		wheelItem.AddChild(BindFloat.Create(0f, 50f, this, "ForeSuspensionFrequency", string.Empty, false));
		wheelItem.AddChild(BindFloat.Create(0f, 1f, this, "ForeSuspensionDamping", string.Empty, false));
		wheelItem.AddChild(BindFloat.Create(0f, 25f, this.wheelEKBikeWheels[1].GetComponent<Rigidbody2D>(), "mass", string.Empty, false));
		wheelItem.AddChild(BindFloat.Create(0f, 20f, this.wheelEKBikeWheels[1], "maxDownwardsForce", string.Empty, false));
		wheelItem.AddChild(BindFloat.Create(0f, 20f, this.wheelEKBikeWheels[1], "maxSidewaysForce", string.Empty, false));

		sectionItem = new BindItem("SkidControl");
		bindItem.AddChild(sectionItem);
		sectionItem.AddChild(BindFloat.Create(0f, 5f, this, "scaleExtraGripForce", string.Empty, false));
		sectionItem.AddChild(BindFloat.Create(0f, 5f, this, "scaleExtraGripForce2", string.Empty, false));
        sectionItem.AddChild(BindFloat.Create (0f, 50, this, "wheelSpinModifier", string.Empty, false));
        sectionItem.AddChild(BindFloat.Create (0f, 5, this, "wheelSpinModifier2", string.Empty, false));
		sectionItem.AddChild(BindFloat.Create(0f, 100000f, this, "spinTime", string.Empty, false));
		sectionItem.AddChild(BindFloat.Create(0f, 50f, this, "spinMaxSpeed", string.Empty, false));
		sectionItem.AddChild(BindFloat.Create(0f, 50f, this, "spinMaxSpeedDelta", string.Empty, false));
		sectionItem.AddChild(BindFloat.Create(0f, 5f, this, "maxSkidRPS", string.Empty, false));
		sectionItem.AddChild(BindFloat.Create(0f, 5f, this, "maxSkidDamp", string.Empty, false));
		EKBikeWings wings = base.GetComponent<EKBikeWings>();
		if (wings != null)
		{
			wings.BindItems(bindItem);
		}
		EKBikeRocket rocket = base.GetComponent<EKBikeRocket>();
		if (rocket != null)
		{
			rocket.BindItems(bindItem);
		}
	}

	/// <summary>
	/// Setting this also shows or hides the spin particles and attaches or detaches the game event
	/// handlers.
	/// </summary>
	public bool IsInGameBike
	{
		get
		{
			return this.isInGameBike;
		}
		set
		{
			this.isInGameBike = value;
			if (this.wheelSpinParticles != null)
			{
				this.wheelSpinParticles.SetActive(this.isInGameBike);
			}
			this.SetGameCallBacks();
		}
	}

	/// <summary>
	/// Handlers are attached only while the bike is alive and in play. Removing a freshly built
	/// delegate works because delegates compare by target and method.
	/// </summary>
	private void SetGameCallBacks()
	{
		bool shouldSubscribe = this.callBacksShouldBeEnabled && this.isInGameBike;
		if (this.callbacksAdded == shouldSubscribe)
		{
			return;
		}
		if (shouldSubscribe)
		{
			EKGameState.onRestart += new Action(this.ResetGame);
			EKGameState.onStartRun += new Action<Vector2>(this.StartRun);
		}
		else
		{
			EKGameState.onRestart -= new Action(this.ResetGame);
			EKGameState.onStartRun -= new Action<Vector2>(this.StartRun);
		}
		this.callbacksAdded = shouldSubscribe;
	}

	/// <summary>
	/// Detaches from the static events so they stop calling into a destroyed bike.
	/// </summary>
	private void OnDestroy()
	{
		this.callBacksShouldBeEnabled = false;
		this.SetGameCallBacks();
	}

	private void StartRun(Vector2 startPos)
	{
		this.allowPlayerControl = true;
	}

	/// <summary>
	/// Pair with ResetForCheckpoint, which restores this acceleration along with the control flags.
	/// </summary>
	public void StoreDataForCheckpoint()
	{
		this.checkpointAcceleration = this.currentEngineAcceleration;
	}

	public void ResetForCheckpoint()
	{
		this.autoDrive = false;
		this.allowPlayerControl = true;
		this.FatalCollisionDetected = null;
		this.currentEngineAcceleration = this.checkpointAcceleration;
		if (this.coinCollider != null)
		{
			this.coinCollider.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Refreshes curStats first, because NewControl, AddWheelForce and UpdateSpin read it. Player
	/// control stays off until the next StartRun event.
	/// </summary>
	private void ResetGame()
	{
		if (this.bikeDef != null)
		{
			this.bikeDef.UpdateCurStats();
		}
		this.autoDrive = false;
		this.allowPlayerControl = false;
		for (int i = 0; i < this.wheelEKBikeWheels.Length; i++)
		{
			if (this.wheelEKBikeWheels[i] != null)
			{
				this.wheelEKBikeWheels[i].Reset();
			}
		}
		this.FatalCollisionDetected = null;
		this.currentEngineAcceleration = 0f;
		if (this.coinCollider != null)
		{
			this.coinCollider.gameObject.SetActive(true);
		}
	}


	/// <summary>
	/// JointSuspension2D is a struct, so each setter copies it, changes one field, and writes it
	/// back to the joint.
	/// </summary>
	public float RearSuspensionFrequency
	{
		get
		{
			return this.wheelEKBikeWheels[0].wheelJoint.suspension.frequency;
		}
		set
		{
			JointSuspension2D suspension = this.wheelEKBikeWheels[0].wheelJoint.suspension;
			suspension.frequency = value;
			this.wheelEKBikeWheels[0].wheelJoint.suspension = suspension;
		}
	}

	public float RearSuspensionDamping
	{
		get
		{
			return this.wheelEKBikeWheels[0].wheelJoint.suspension.dampingRatio;
		}
		set
		{
			JointSuspension2D suspension = this.wheelEKBikeWheels[0].wheelJoint.suspension;
			suspension.dampingRatio = value;
			this.wheelEKBikeWheels[0].wheelJoint.suspension = suspension;
		}
	}

	public float ForeSuspensionFrequency
	{
		get
		{
			return this.wheelEKBikeWheels[1].wheelJoint.suspension.frequency;
		}
		set
		{
			JointSuspension2D suspension = this.wheelEKBikeWheels[1].wheelJoint.suspension;
			suspension.frequency = value;
			this.wheelEKBikeWheels[1].wheelJoint.suspension = suspension;
		}
	}

	public float ForeSuspensionDamping
	{
		get
		{
			return this.wheelEKBikeWheels[1].wheelJoint.suspension.dampingRatio;
		}
		set
		{
			JointSuspension2D suspension = this.wheelEKBikeWheels[1].wheelJoint.suspension;
			suspension.dampingRatio = value;
			this.wheelEKBikeWheels[1].wheelJoint.suspension = suspension;
		}
	}

	/// <summary>
	/// Takes speed in radians per second and converts it to the degrees per second WheelJoint2D
	/// uses; for example, 55 becomes about 3151. GetMotorSpeed converts back.
	/// </summary>
	public void SetMotor(WheelPos wheel, float motor_speed, float motor_torque)
	{
		JointMotor2D motor = this.wheelEKBikeWheels[(int)wheel].motor;
		motor.maxMotorTorque = motor_torque;
		motor.motorSpeed = motor_speed * 180f / 3.14159274f;
		this.wheelEKBikeWheels[(int)wheel].wheelJoint.motor = motor;
	}

	public float GetMotorSpeed(WheelPos wheel)
	{
		return this.wheelEKBikeWheels[(int)wheel].wheelJoint.motor.motorSpeed * 3.14159274f / 180f;
	}

	public float GetMotorTorque(WheelPos wheel)
	{
		return this.wheelEKBikeWheels[(int)wheel].wheelJoint.motor.maxMotorTorque;
	}

	/// <summary>
	/// Rear wheel body's angular velocity in degrees per second.
	/// </summary>
	public float GetWheelSpeed()
	{
		return this.wheelEKBikeWheels[0].GetComponent<Rigidbody2D>().angularVelocity;
	}

	public float GetWheelSkid()
	{
		return this.wheelEKBikeWheels[0].skid;
	}

	public bool IsOnGround(WheelPos wheel)
	{
		return this.wheelEKBikeWheels[(int)wheel].IsOnGround;
	}

	public bool IsOnTrampoline(WheelPos wheel)
	{
		return this.wheelEKBikeWheels[(int)wheel].IsOnTrampoline;
	}

	/// <summary>
	/// Agility above 0.4 is squeezed: 0.7 becomes 0.45 and 1.0 becomes 0.5, so at full agility tilt
	/// speed lerps from 15 to 18.5 rather than 22. Ground counters then decide whether tilt is
	/// allowed, and torque is scaled by inertia and faded by groundedBoth.
	/// </summary>
	private void TiltControl()
	{
		EKProfileStat stat = EKProfileMgr.GetStat(EKProfileStats.Agility);
		float agility = stat.CurValueAsRatio;
		if (agility > 0.4f)
		{
			agility = 0.4f + (agility - 0.4f) / 0.6f * 0.1f;
		}
		float baseTiltPerSec = 15f;
		float tiltPerSec = Mathf.Lerp(baseTiltPerSec, 22f, agility);
		EKBike.debugData.tilt = string.Empty;
		float tiltInput = 0f;

		if (this.IsOnGround(WheelPos.Rear))
		{
			this.groundedR = 1f;
			if (this.IsOnGround(WheelPos.Fore))
			{
				this.groundedBoth = 1f;
			}
		}
		else
		{
			this.groundedR -= this.groundedTollerance;
		}

		if (this.IsOnGround(WheelPos.Fore))
		{
			this.groundedF = 1f;
		}
		else
		{
			this.groundedF -= this.groundedTollerance;
		}

		// Rotate clockwise maps to -1 and counter-clockwise to +1. When both buttons are held,
		// clockwise wins.
		if (this.RotateCWHeld())
		{
			tiltInput = -1f;
		}
		else if (this.RotateCCWHeld())
		{
			tiltInput = 1f;
		}

		// With both wheels down, tilt speed drops to the base value and agility no longer raises
		// the rotation cap.
		if (this.groundedBoth == 1f)
		{
			this.groundedDir = tiltInput;
			tiltPerSec = baseTiltPerSec;
			agility = 0f;
		}
		else if (tiltInput != this.groundedDir && tiltInput != 0f)
		{
			this.groundedBoth = 0f;
		}

		// Both wheels counting as grounded cancels tilt. With only the rear wheel down, a
		// counter-clockwise input becomes a wheelie whose strength comes from the contact normal:
		// y = 1 gives 1, y = 0.8 gives 0.4, and y at or below 2/3, or a normal leaning past x =
		// -0.05, gives 0.
		if (this.groundedR >= 0f)
		{
			if (this.groundedF >= 0f)
			{
				tiltInput = 0f;
			}
			else if (tiltInput == 1f)
			{
				Vector2 normal = this.wheelEKBikeWheels[0].normal;
				float wheelieStrength = Mathf.Abs(normal.y) * 3f - 2f;
				if (wheelieStrength < 0f || normal.x < -0.05)
				{
					wheelieStrength = 0f;
				}
				tiltPerSec = wheelieStrength * this.bikeDef.wheelie;
			}
		}
		else if (this.groundedF >= 0f)
		{
			if (tiltInput == -1f)
			{
				tiltInput = 0f;
			}
		}

		this.rotateDir = tiltInput;
		if (tiltInput != 0f)
		{
			float tiltAccel = tiltPerSec * tiltInput;
			// When the input opposes the current spin, the boost grows with that spin; for
			// example, spin -200, boost rate 0.1 and tilt 15 give 35. Otherwise the push fades as
			// spin nears the cap; for example, cap 100 and spin 50 halve it, and Lerp clamps it to
			// zero at or above the cap.
			if (tiltInput * this.bikeBody.angularVelocity < 0f)
			{
				//  When the player changes input the bike angular velocity is boosted so we can entry a 'counter spin'
				tiltAccel += -this.bikeBody.angularVelocity * this.bikeParam.rotateAccelBoostRate;
				this.groundedBoth = 0f;
			}
			else
			{
				float maxRotateSpeed = Mathf.Lerp(this.bikeParam.rotateSpeed, this.bikeParam.rotateSpeedMax, agility);
				tiltAccel = Mathf.Lerp(tiltAccel, 0f, this.bikeBody.angularVelocity * tiltInput / maxRotateSpeed);
			}
			// Multiplying by inertia makes tiltAccel an angular acceleration. Lerp clamps
			// groundedBoth, so torque is off right after both wheels touch and is full once the
			// value falls to 0 or below.
			float tiltTorque = tiltAccel * this.bikeBody.inertia;
			tiltTorque = Mathf.Lerp(tiltTorque, 0f, this.groundedBoth);
			this.bikeBody.AddTorque(tiltTorque, ForceMode2D.Force);

		}

		// Scales dragTorque by how flat the back contact is: y - |x|. A flat normal (0,1) gives 1,
		// lerps to 1.2 and is capped at 1; a normal of (0.5, 0.866) gives about 0.76. Clockwise
		// input skips this torque.
		if (this.pridevel.Man.OnBike && tiltInput != -1f)
		{
			Collision2D backCollision = this.BikeSound.IsBackGrounded();
			if (backCollision != null)
			{
				Vector2 contactNormal = backCollision.contacts[0].normal;
				float flatness = contactNormal.y - Mathf.Abs(contactNormal.x);
				if (flatness > 0f)
				{
					flatness = Mathf.Lerp(0.5f, 1.2f, flatness);
					if (flatness > 1f)
					{
						flatness = 1f;
					}
					this.bikeBody.AddTorque(this.dragTorque * this.bikeBody.inertia * flatness, ForceMode2D.Force);
				}
			}
		}

		this.groundedBoth -= this.fadeInDuration * Time.deltaTime;
	}

	/// <summary>
	/// Brake rotates clockwise unless the HUD is inverted, in which case gas does. RotateCCWHeld
	/// mirrors it.
	/// </summary>
	private bool RotateCWHeld()
	{
		return (EKControl.BrakeHeld && !FEHUD.InvertHUDControls) || (EKControl.GasHeld && FEHUD.InvertHUDControls);	
	}

	private bool RotateCCWHeld()
	{
		return (EKControl.GasHeld && !FEHUD.InvertHUDControls) || (EKControl.BrakeHeld && FEHUD.InvertHUDControls);
	}

	/// <summary>
	/// Velocity in the bike's own frame, so x is speed along the bike, positive going forward.
	/// </summary>
	public Vector2 GetVelocity()
	{
		return base.transform.InverseTransformDirection(this.bikeBody.velocity);
	}

	/// <summary>
	/// Returns null when nothing is wrong. A stored fatal collision takes precedence over the
	/// rotation check.
	/// </summary>
	public string AreForcesSafe()
	{
		if (this.FatalCollisionDetected != null)
		{
			return this.FatalCollisionDetected;
		}
		if (Mathf.Abs(this.bikeBody.angularVelocity) > this.bikeParam.maxRotationalVelocityDegreesPerSec)
		{
			return "Rotational velocity = " + this.bikeBody.angularVelocity;
		}
		return null;
	}

	private void SetKinematic(bool isKinematic)
	{
		this.bikeBody.isKinematic = isKinematic;
		this.wheelEKBikeWheels[0].GetComponent<Rigidbody2D>().isKinematic = isKinematic;
		this.wheelEKBikeWheels[1].GetComponent<Rigidbody2D>().isKinematic = isKinematic;
	}

	/// <summary>
	/// animDriven skips all physics control. Control needs the bike to be in play and either player
	/// control or autoDrive. The code below newControl is the older path, which drives the wheels
	/// only through joint motors.
	/// </summary>
	private void FixedUpdate()
	{
		if (this.animDriven)
		{
			return;
		}

		if ((!this.allowPlayerControl && !this.autoDrive) || !this.isInGameBike)
		{
			// Keeps the spin ramp timer pinned to now, so the ramp starts from zero when control
			// resumes.
			UpdateSpin(0f);
			return;
		}

		if (this.newControl)
		{
			this.NewControl();
			return;
		}
		bool hasControl = true;

		if (hasControl)
		{
			this.TiltControl();
		}
		// Fore speed stays 0, so a fore motor with torque acts as a brake.
		float foreSpeed = 0f;
		float foreTorque = this.wheelEKBikeWheels[1].curIdleTorq;
		float rearSpeed = 0f;
		float rearTorque = this.wheelEKBikeWheels[0].curIdleTorq;
		float forwardSpeed = this.GetVelocity().x;
		if (EKControl.BrakeHeld || !hasControl)
		{
			bool aboveBrakeSpeed = forwardSpeed > this.bikeParam.minSpeedToBreak;//	and going over minSpeedToBreak..
			if (aboveBrakeSpeed)
			{
				//	Activate brake
				rearTorque = EKBike.TendTowards(this.rear_motor_torque, this.bikeParam.rearBrakeTorque, this.bikeParam.rearBrakeSpeed);
				foreTorque = this.bikeParam.foreBrakeTorque;
			}
			else if (hasControl)
			{
				//	If we're too slow to brake then accelerate in reverse
				rearSpeed = this.bikeParam.rearMototReverseSpeed;
				rearTorque = this.bikeParam.rearMotoReverseTorque;
				foreTorque = 0f;
			}
		}
		else if (EKControl.GasHeld && hasControl)
		{
			//	Real acceleration happens here
			rearSpeed = -this.bikeParam.rearMotorSpeed;
			rearTorque = EKBike.TendTowards(this.rear_motor_torque, this.bikeParam.rearMotorTorque, this.bikeParam.rearMotorAcceleration);
			foreTorque = 0f;
			EKBikeWheel rearWheel = this.wheelEKBikeWheels[0];
			// Pushes the rear wheel along its contact normal to press it into the ground.
			rearWheel.GetComponent<Rigidbody2D>().AddForce(rearWheel.normal * this.extraGrip);
		}
		this.SetMotor(WheelPos.Fore, foreSpeed, foreTorque);
		this.SetMotor(WheelPos.Rear, rearSpeed, rearTorque);
		// Kept so the next step's TendTowards ramp continues from this torque.
		this.rear_motor_torque = rearTorque;
	}

	/// <summary>
	/// Input counts only while the rider is on the bike and a wheel is grounded. autoDrive
	/// overrides everything, with 1 from EndOfRun and 0 from Stop. On zero input, the engine
	/// acceleration keeps its old value, but the idle paths below do not apply it.
	/// </summary>
	private void NewControl()
	{
		float input = 0f;

		if (this.pridevel.Man.OnBike)
		{
			if (this.IsOnGround(WheelPos.Fore) || this.IsOnGround(WheelPos.Rear))
			{
				if (EKControl.BrakeHeld)
				{
					input = -1f;
				}
				else if (EKControl.GasHeld)
				{
					input = 1f;
				}
				if (this.autoInputEnabled)
				{
					input = this.autoInput;
				}
			}
		}
		if (this.autoDrive)
		{
			input = this.autoDriveSpeed;
		}

        if (input > 0f)
        {
            brake = 0f;
            this.currentEngineAcceleration = this.bikeDef.curStats.acceleration * input;
        }
        else if (input < 0f)
        {
            brake = 0f;
            this.currentEngineAcceleration = this.bikeDef.curStats.acceleration * input * this.backwardAccelerationFactor;
        }
        else
        {
            brake = idleBrake;
        }

        if (this.autoDrive)
        {
            this.UpdateSpin(0);	//	Stop spinning when at true end of run playback
        }
        else
        {
            this.UpdateSpin(input);
        }

        // Order matters for each wheel. The brake is set, AutoBrake may raise it to 1, and an
        // airborne wheel's brake is cleared before ApplyOrReleaseBrake reads it. Skid is then
        // limited before drive force and torque are added.
        for (int i = 0; i < this.wheelEKBikeWheels.Length; i++)
        {
            EKBikeWheel wheel = this.wheelEKBikeWheels[i];
            wheel.brake = this.brake;
            bool isIdle = input == 0f;
            wheel.idleTorque = isIdle;
            if (!isIdle)
            {
                this.AutoBrake(wheel, this.bikeParam.minSpeedToBreak, input);
            }
            if (!wheel.IsOnGround)
            {
                wheel.brake = 0f;
            }
            this.ApplyOrReleaseBrake(wheel);
            this.ManageSkid(wheel, input);
            if (wheel.drive)
            {
                if (wheel.IsOnGround)
                {
                    this.AddWheelForce(wheel, wheel.force, input);
                }
                else
                {
                    // While airborne, the wheel's torque is stored and later added to the drive
                    // force by AddWheelForce once it is back on the ground.
                    wheel.wheelStoredForce = this.wheelEKBikeWheels[i].curWheelTorque;
                }
                this.AddWheelTorque(wheel, input);
            }
        }
        this.TiltControl();
    }

	/// <summary>
	/// curWheelTorque is proportional to the wheel's negated spin times its radius; for example,
	/// spin -1000 with radius 0.5 gives 27. Engine torque is added only under drive input with no
	/// brake, below maxSpeed × torqueSwitch and under the skid limit. The body also gets torque
	/// when torqueSwitch is above 3.
	/// </summary>
	private void AddWheelTorque(EKBikeWheel wheel, float input)
	{
		bool allowWheelTorque = true;
		wheel.curWheelTorque = -(wheel.GetComponent<Rigidbody2D>().angularVelocity) * wheel.GetComponent<CircleCollider2D>().radius * 0.054f;
		if(input == 0f || wheel.brake != 0f || wheel.idleTorque)
		{
			allowWheelTorque = false;
		}
		else
		{
			allowWheelTorque = Mathf.Abs(wheel.curWheelTorque) <= this.bikeDef.curStats.maxSpeed * this.bikeDef.curStats.torqueSwitch; 
		}
		if (allowWheelTorque && Mathf.Abs(wheel.skid) < this.maxSkidRPS)
        {
            wheel.GetComponent<Rigidbody2D>().AddTorque(-this.currentEngineAcceleration * 0.15f * this.curSpinModifier);

            if (wheel.IsOnGround && this.bikeDef.curStats.torqueSwitch > 3 && this.bikeBody.angularVelocity * this.bikeDef.curStats.bikeVelSwitch < 1f)
            {
                this.bikeBody.AddTorque(this.currentEngineAcceleration * 0.15f * this.bikeDef.curStats.torqueSwitch);
            }
        }
    }

	/// <summary>
	/// Called only with non-zero input. It sets full brake when the input points against travel
	/// faster than the threshold; for example, a threshold of 2, forward speed 5 and brake held
	/// give a brake of 1. A speed of exactly zero leaves the brake alone.
	/// </summary>
	private void AutoBrake(EKBikeWheel wheel, float minSpeedToBreak, float input)
	{
		if (this.autoBrake)
		{
			float forwardSpeed = base.transform.InverseTransformDirection(this.bikeBody.velocity).x;
			if (forwardSpeed == 0f)
			{
				return;
			}
			if (input <= 0f && forwardSpeed >= minSpeedToBreak)
			{
				wheel.brake = 1f;
				return;
			}
			if (input >= 0f && forwardSpeed <= -minSpeedToBreak)
			{
				wheel.brake = 1f;
				return;
			}
		}
	}

	/// <summary>
	/// The speed cap tests the wheel body's speed. Drive is current acceleration plus force stored
	/// in the air, times the grip factor from UpdateSpin. Zeroing y keeps only the horizontal part
	/// of the push.
	/// </summary>
	private void AddWheelForce(EKBikeWheel wheel, Vector2 forceTo, float input)
	{
        if (wheel.idleTorque)
        {
            return;
        }

		float maxAccSpeed = this.bikeDef.curStats.maxSpeed;
        if (input < 0f)
        {
            maxAccSpeed *= backwardMaxSpeedFactor;
        }
        if(Mathf.Abs(wheel.GetComponent<Rigidbody2D>().velocity.magnitude) < maxAccSpeed)
        {
			FEHUDDebugVisuals.limitingSpeed = false;
            float driveForce = (currentEngineAcceleration + wheel.wheelStoredForce) * this.curExtraGripForce;
            Vector2 force = forceTo * driveForce;
            force.y = 0f;
            wheel.GetComponent<Rigidbody2D>().AddForce(force);
            Debug.DrawRay(wheel.transform.position, force * 0.01f, Color.magenta);
        }
		else
		{
			FEHUDDebugVisuals.limitingSpeed = true;
		}
    }

    /// <summary>
    /// With drive input, the motor is freed, a grounded wheel gets a force against its velocity,
    /// and spin is lerped toward 0. With brakingForce 20, brake 1 and deltaTime 0.02, t =
    /// 0.00027777777 × 50 × 10, about 0.14 per step. At idle the motor holds the wheel with zero
    /// speed and idle torque.
    /// </summary>
    public void ApplyOrReleaseBrake(EKBikeWheel wheel)
	{
		if (!wheel.idleTorque)
		{
			this.SetMotor(wheel.position, 0f, 0f);
			if (wheel.IsOnGround)
			{
				wheel.GetComponent<Rigidbody2D>().AddForce(-wheel.GetComponent<Rigidbody2D>().velocity * this.brakingForce * wheel.brake);
			}
			float equalToOneFrame = 0.00027777777f * (1f / Time.deltaTime) * (this.brakingForce * wheel.brake * 0.5f);
			wheel.GetComponent<Rigidbody2D>().angularVelocity = Mathf.Lerp (wheel.GetComponent<Rigidbody2D>().angularVelocity, 0f, equalToOneFrame);
        }
		else
		{
			this.SetMotor(wheel.position, 0f, wheel.curIdleTorq);
		}
	}

	/// <summary>
	/// Skid is the wheel's spin minus the spin that rolling over the ground would give, in
	/// revolutions per second. At idle the limit is multiplied by a lerp from itself to 0.01: fully
	/// grounded, a limit of 1 becomes 0.01, and in the air a limit of 2 becomes 4. Past the limit,
	/// with input not reversing, spin is pulled toward the rolling spin plus the limit, and the
	/// change is recorded in managed.
	/// </summary>
	public void ManageSkid(EKBikeWheel wheel, float input)
	{
		float circumference = 6.28318548f * wheel.Radius;
		float skidLimit = this.maxSkidRPS;

		if (wheel.idleTorque)
		{
			skidLimit *= Mathf.Lerp(skidLimit, 0.01f, wheel.dampedIsGrounded);
		}
		Vector2 groundVelocity = wheel.GroundVelocity;
		float rollingSpin = (groundVelocity.x - this.bikeBody.velocity.x) * 360f / circumference;
		float targetSpin = Mathf.Abs(rollingSpin) + skidLimit * 360f;
		wheel.skid = (wheel.GetComponent<Rigidbody2D>().angularVelocity - rollingSpin) / 360f;

		float skidRatio = wheel.skid / skidLimit;
		if (Mathf.Abs(skidRatio) > 1f && input >= 0f)
		{
			if (this.bikeBody.velocity.x - groundVelocity.x > 0f)
			{
				targetSpin = -targetSpin;
			}
			float spinBefore = wheel.GetComponent<Rigidbody2D>().angularVelocity;
			wheel.GetComponent<Rigidbody2D>().angularVelocity = Mathf.Lerp(wheel.GetComponent<Rigidbody2D>().angularVelocity, targetSpin, 0.00027777777f * (1f / Time.deltaTime) * this.maxSkidDamp);
			wheel.managed = wheel.GetComponent<Rigidbody2D>().angularVelocity - spinBefore;
		}
		else
		{
			wheel.managed = 0f;
		}
	}

	/// <summary>
	/// Changes angular velocity directly by 30 degrees per second per call, against the sign of
	/// input, while the spin is within ±angularVelocityForce. It works in the air only, unless
	/// angularAlwaysControl is set.
	/// </summary>
	private void AddAngularForce(float input)
	{
		if (input == 0f)
		{
			return;
		}
		if (!this.angularAlwaysControl)
		{
			if (this.wheelEKBikeWheels[0].IsOnGround || this.wheelEKBikeWheels[1].IsOnGround)
			{
				return;
			}
		}
		float angularVelocity = this.bikeBody.angularVelocity;
		if (angularVelocity > -this.angularVelocityForce && input > 0f)
		{
			this.bikeBody.angularVelocity += -input * 30f;
		}
		if (angularVelocity < this.angularVelocityForce && input < 0f)
		{
			this.bikeBody.angularVelocity += -input * 30f;
		}
	}

	/// <summary>
	/// For each axis beyond the limit, the pull toward velocityLimit grows with the excess; for
	/// example, 110 against a limit of 100 at deltaTime 0.02 gives t = 0.00027777777 × 50 × 10,
	/// about 0.14.
	/// </summary>
	private void LimitVelocity()
	{	
		if (Mathf.Abs(this.bikeBody.velocity.x) > this.velocityLimit)
		{
			float limitedX = Mathf.Lerp(this.bikeBody.velocity.x, this.velocityLimit, 0.00027777777f * (1f / Time.deltaTime) * (Mathf.Abs(this.bikeBody.velocity.x) - this.velocityLimit));
			this.bikeBody.velocity = new Vector2(limitedX, this.bikeBody.velocity.y);
		}
		if (Mathf.Abs(this.bikeBody.velocity.y) > this.velocityLimit)
		{
			float limitedY = Mathf.Lerp(this.bikeBody.velocity.y, this.velocityLimit, 0.00027777777f * (1f / Time.deltaTime) * (Mathf.Abs(this.bikeBody.velocity.y) - this.velocityLimit));
			this.bikeBody.velocity = new Vector2(this.bikeBody.velocity.x, limitedY);
		}
	}

	/// <summary>
	/// Zero input restarts the ramp timer and sets the resting grip and spin values. Otherwise,
	/// inputRamp rises over spinTime, and speed above curStats.spinMaxSpeed pushes the ramp to 1
	/// within spinMaxSpeedDelta. With defaults, 0.25 seconds held at low speed gives a ramp of 0.25
	/// and a spin modifier of 1 + 2.5 = 3.5.
	/// </summary>
	private void UpdateSpin(float driveInput)
	{
		if (driveInput == 0f)
		{
			this.spinTimer = Time.time;
			this.curExtraGripForce = this.scaleExtraGripForce2;
			this.curSpinModifier = this.wheelSpinModifier2;
			return;
		}
		float inputRamp = Mathf.Min(this.spinTime, Time.time - this.spinTimer) / this.spinTime;
		float speedRamp = Mathf.Min(Mathf.Max(0f, this.bikeBody.velocity.magnitude - this.bikeDef.curStats.spinMaxSpeed) / this.bikeDef.curStats.spinMaxSpeedDelta, 1f);
		float ramp = Mathf.Lerp(inputRamp, 1f, speedRamp);
		// At ramp = 0 the bike's extra grip applies, shifting to scaleExtraGripForce2 by ramp = 1,
		// always plus 0.5.
		this.curExtraGripForce = Mathf.Lerp(bikeDef.curStats.extraGripForce, this.scaleExtraGripForce2, ramp) + 0.5f;
		this.curSpinModifier = this.wheelSpinModifier + Mathf.Lerp(this.wheelSpinDuringExtraGripModifier, this.wheelSpinModifier2, ramp);
    }

    /// <summary>
    /// Hands the bike to autoDrive at full forward input. FixedUpdate keeps running, but UpdateSpin
    /// gets zero input.
    /// </summary>
    public void EndOfRun()
    {
        this.autoDrive = true;
        this.autoDriveSpeed = 1f;
        this.allowPlayerControl = false;
    }

    /// <summary>
    /// Hands the bike to autoDrive with zero input, so wheels fall back to idle brake and idle
    /// torque.
    /// </summary>
    public void Stop()
    {
        this.autoDrive = true;
        this.autoDriveSpeed = 0f;
        this.allowPlayerControl = false;
    }

    public bool RequiresCape()
    {
        return this.vehicleType == EKBike.VehicleType.bike;
    }

    public enum VehicleType
    {
        bike,
        skycycle,
        max
    }

    /// <summary>
    /// Shared debug text and value; TiltControl clears the text.
    /// </summary>
    public class DebugVisual
    {
        public string tilt = string.Empty;

        public float tiltValue;
    }

    /// <summary>
    /// Tuning shared by both control paths. The motor, brake and reverse values feed only the older
    /// motor path. minSpeedToBreak feeds both paths, and the rotate values feed TiltControl.
    /// </summary>
    [Serializable]
	public class BikeParameters
    {
        /// <summary>
        /// Passed to SetMotor, so it is in radians per second.
        /// </summary>
        public float rearMotorSpeed = 55f;

        public float rearMotorTorque = 30f;

        public float rearMotorAcceleration = 1f;

        public float wheelIdleTorqueAir = 4f;

        public float wheelIdleTorqueGround = 4f;

        public float idleTorqChangeRate = 1f;

        public float rearBrakeSpeed = 1f;

        public float rearBrakeTorque = 19f;

        public float foreBrakeTorque = 19f;

        public float minSpeedToBreak = 2f;

        public float rearMototReverseSpeed = 15f;

        public float rearMotoReverseTorque = 20f;

        public float backTiltAdjust;

        public float backTiltLimit = 1f;

        public float backTiltUnder = 0.2f;

        public float backTiltOver;

        public float foreTiltAdjust;

        public float foreTiltLimit = 1f;

        public float foreTiltUnder = 0.2f;

        public float foreTiltOver;

        public float idleTiltLimit = 1f;

        public float idleTiltUnder;

        public float idleTiltOver;

        public float maxDownwardsForce = 8f;

        public float maxSidewaysForce = 3.5f;

        /// <summary>
        /// AreForcesSafe reports the bike once its spin exceeds this in either direction.
        /// </summary>
        public float maxRotationalVelocityDegreesPerSec = 500f;

        public float fatalCollisionVelocity = 4.5f;

        public float rotateAccel = 50f;

        /// <summary>
        /// Extra tilt acceleration per degree per second of spin when the input opposes the current
        /// rotation.
        /// </summary>
        public float rotateAccelBoostRate = 0.1f;

        /// <summary>
        /// Rotation cap at zero agility; TiltControl lerps toward rotateSpeedMax as agility rises.
        /// </summary>
        public float rotateSpeed = 100f;

        public float rotateSpeedMax = 600f;
    }

    public enum PlayStates
    {
        None,
        AutoPlayback,
        ManualPlayback,
        Record
    }

    public EKBike.PlayStates playBackState;

    public EKBike.PlayStates curentPlayBackState;
	
    public float frame;

    /// <summary>
    /// When true, FixedUpdate returns at once and applies no forces or torques.
    /// </summary>
    public bool animDriven;

    /// <summary>
    /// Time the current drive input started; UpdateSpin resets it whenever input is zero.
    /// </summary>
    private float spinTimer;
}
