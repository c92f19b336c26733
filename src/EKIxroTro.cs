/*
 * Builds and runs a rider-and-bike assembly. Create makes an inactive GameObject, and Setup loads
 * a bike and an outfit (a rider plus an optional cape) as its children through EKBikeMgr and
 * EKOutfitMgr; either one is reused when its ID is unchanged. After a bike or outfit change,
 * UpdateBinds re-registers the rider and bike in a BindItem tree, and then the rider is handed the
 * bike and cape. The tutorial methods freeze physics across the whole child hierarchy, either
 * reversibly (Stop and Resume) or for good (Setup). The checkpoint methods snapshot every
 * Rigidbody2D in the hierarchy once and later write the snapshot back, gated by a flag that
 * ValidateChekpoint sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class EKIxroTro : MonoBehaviour {

	/// <summary>
	/// Base coin cost of a paid checkpoint, before paidCheckpointCost scales it by checkpointMult.
	/// </summary>
	public const int baseCheckpointCost = 1000;

	private EKBike bike = null;
	private EKOutfit outfit = new EKOutfit();
	/// <summary>
	/// A value of -1 means no outfit is loaded yet, so the first LoadOutfit call always loads.
	/// </summary>
	private int currentLoadedOutfitID = -1;
	private int currentLoadedBikeID = -1;
	/// <summary>
	/// Whether the loaded outfit was built with a cape. If the cape requirement changes, LoadOutfit
	/// rebuilds even an outfit with the same ID.
	/// </summary>
	private bool hasCape = false;

	public int CurrentLoadedOutfitID
	{
		get { return currentLoadedOutfitID; }
	}	
	
	[System.Obsolete("EKIxroTro.Pridevel is deprecated, please use EKGame.Pridevel instead.", false)]
	public static EKIxroTro Pridevel
	{
		get { return EKGame.Pridevel; }
	}
	
	
	public static GameObject PridevelGo
	{
		get { return EKGame.PridevelGo; }
	}

	/// <summary>
	/// Shared by all instances. Setting it to 0 makes the next read of paidCheckpointCost fetch it
	/// from Insights.
	/// </summary>
	public static float checkpointMult = 1.0f;

	/* Use this to create an Pridevel. */
	public static EKIxroTro Create(int bikeID, int outfitID, Transform parent=null)
	{
		
		GameObject go = null;
		
		go = new GameObject ("IxroTro");
		// The object is inactive when the component is added, so Unity defers the component's
		// Awake until the caller activates it. Setup runs before that, and the returned object is
		// still inactive.
		go.SetActive(false);
		
		EKIxroTro ek = go.AddComponent<EKIxroTro>();
		
		// With worldPositionStays false the local transform is kept as is. With a null parent the
		// object sits at the scene root.
		go.transform.SetParent(parent,false);
		go.transform.localPosition = Vector3.zero;

		ek.Setup(bikeID, outfitID);
		
		return ek;
	}


	public void ChangeOutfit(int outfitID)
	{
		// The cape stays only if the current bike wants one and the new outfit defines a cape
		// prefab.
		bool requireCape = bike.RequiresCape();
		EKOutfitDef outfitDef = EKOutfitMgr.GetOutfitByID(outfitID);
		if (outfitDef.capePrefab == null)
		{
			requireCape = false;
		}
		
		// Binds are refreshed before the rider receives the bike and cape, so the BindItem tree
		// already holds the new rider's items.
		LoadOutfit(outfitID, requireCape, bike.vehicleType);

		UpdateBinds();

		outfit.man.SetupBikeAndCape(bike, outfit.cape);
	}
	
	public void ResetAt(Vector3 pos, Quaternion rotation)
	{
		transform.position = pos;
		transform.localPosition = Vector3.zero;

		outfit.man.ResetRiderAndBike(pos,rotation);
	}

	public void Setup (int bikeID, int outfitID)
	{
		// LoadBike must run first, because the cape requirement and the vehicle type both come
		// from the loaded bike.
		LoadBike(bikeID);

		bool requireCape = bike.RequiresCape();
		
		LoadOutfit(outfitID, requireCape, bike.vehicleType);

		// destroy cape if we don't need it
		if (requireCape == false && outfit.cape != null)
		{
			outfit.cape.name += "_Destroyed";
			// Destroy takes effect only after the current frame update. Clearing the field at once
			// keeps the rest of Setup from handing the dying cape to the rider.
			Destroy(outfit.cape.gameObject);
			outfit.cape = null;
		}

		UpdateBinds();

		outfit.man.SetupBikeAndCape(bike, outfit.cape);
	}
	
	
	public void SetupCapeForBikeSelection()
	{
		// force the cape to behave on the bike selection screen
		for (int i = 0; i < outfit.cape.points.Length; ++i)
		{
			outfit.cape.points[i].GetComponent<Rigidbody2D>().isKinematic = true;
		}
		
		// this may not work if we change the cape setup
		if (outfit.cape.points[2] != null)
		{		
			// Shifts the third point 0.3 left and 0.3 up in world space. For example, a point at
			// (1, 2, 0) moves to (0.7, 2.3, 0).
			Vector3 capeStart = new Vector3(outfit.cape.points[2].transform.position.x-0.3f, 
			                                outfit.cape.points[2].transform.position.y+0.3f, 
			                                outfit.cape.points[2].transform.position.z);
			
			outfit.cape.points[2].transform.position = capeStart;				
		}		
	}
	
	
	
	private void LoadOutfit(int outfitID, bool requiresCape, EKBike.VehicleType vehicleType)
	{
		// The same outfit with the same cape requirement is a no-op, so repeated Setup or
		// ChangeOutfit calls keep the existing rider.
		if (currentLoadedOutfitID != outfitID || requiresCape != hasCape)
		{		
			if (outfit.man != null)
			{
				outfit.man.Unlink();
				outfit.man.name += "_Destroyed";
				Destroy(outfit.man.gameObject);
				outfit.man = null;
			}
			
			if (outfit.cape != null)
			{
				outfit.cape.name += "_Destroyed";			
				Destroy(outfit.cape.gameObject);			
				outfit.cape = null;
			}

			outfit.outfitDef = null;

			// A negative ID only destroys the rider and cape. The outfit container stays with null
			// members, and the negative ID is still recorded.
			if (outfitID >= 0) {
				// The returned outfit replaces the container as a whole and is parented under this
				// transform.
				outfit = EKOutfitMgr.InstantiateOutfitByID (outfitID, requiresCape, vehicleType, transform);
			}
			
			currentLoadedOutfitID = outfitID;
			hasCape = requiresCape;
		}		
	}
	
	
	
	private void LoadBike(int bikeID)
	{
		// The bike is rebuilt only when the ID differs from the one loaded. A negative ID just
		// destroys the current bike and leaves the field null.
		if (currentLoadedBikeID != bikeID)
		{		
			if (bike != null)
			{
				// The old bike's link back to this assembly is cleared before the bike is
				// destroyed.
				bike.LinkToPridevel(null);
				bike.name += "_Destroyed";
				Destroy(bike.gameObject);
				bike = null;
			}

			if (bikeID >= 0) {
				bike = EKBikeMgr.InstantiateBikeByID (bikeID, transform);
				bike.LinkToPridevel (this);
			}
			
			currentLoadedBikeID = bikeID;
		}		
	}
	
	
	[System.Obsolete("EKIxroTro.GetLevelCamera() is deprecated, please use EKGame.LevelCamera instead.", false)]
	public static Camera GetLevelCamera()
	{
		return EKGame.LevelCamera;
	}
	
	[System.Obsolete("EKIxroTro.GetLevelFollow() is deprecated, please use EKGame.LevelFollow instead.", false)]
	public static Transform GetLevelFollow()
	{
		return EKGame.LevelFollow;
	}
	
	/* Show or hide this pridevel. */
	[System.Obsolete("EKIxroTro.Show() is deprecated, please use EKIxroTro.SetActive instead and also consider EKGame.LevelCamera.gameObject.SetActive.", false)]
	public void Show(bool show = true)
	{
		// Also toggles the level camera's GameObject when a camera exists.
		gameObject.SetActive(show);
		
		if (EKGame.LevelCamera != null)
		{
			EKGame.LevelCamera.gameObject.SetActive(show);
		}
	}
	
	
	#region MembersInterface
	public EKBike Bike
	{
		get{ return bike; }
	}
	
	public EKCape Cape
	{
		get{ return outfit.cape; }
	}
	
	public EKMan Man
	{
		get{ return outfit.man; }
	}

    BindItem itemRootPridevel;
    BindItem itemRootBike;
    BindItem itemRoot;
    /// <summary>
    /// Keeps two child nodes under root: "Pridevel", which is created once and moved between roots,
    /// and "Bike_&lt;name&gt;", which is created anew on each call. Passing the same root again
    /// only refreshes both nodes.
    /// </summary>
    public void BindItems(BindItem root)
    {
        // When the root changes, the existing Pridevel node moves from the old root to the new one.
        if (this.itemRoot != null && this.itemRootPridevel != null && (object)this.itemRoot != (object)root)
        {
            this.itemRoot.RemoveChild(this.itemRootPridevel);
            if (root != null)
            {
                root.AddChild(this.itemRootPridevel);
            }
        }

        if(this.itemRootPridevel == null)
        {
            this.itemRootPridevel = new BindItem("Pridevel");
            if (root != null)
            {
                root.AddChild(this.itemRootPridevel);
            }
        }
        // The Pridevel node is rebuilt from scratch on every call.
        itemRootPridevel.Clear();
        outfit.man.BindItems(itemRootPridevel);

        if(this.itemRootBike != null)
        {
            // This removes the node from the previous root, because itemRoot is only updated at
            // the end of this method.
            this.itemRoot.RemoveChild(this.itemRootBike);
            this.itemRootBike = null;
        }
        if(Bike != null && root != null)
        {
            Utils.StripCloneFromName(Bike.gameObject);
            // For example, a bike object named "Dirt" after StripCloneFromName gives a node named
            // "Bike_Dirt".
            this.itemRootBike = new BindItem("Bike_" + Bike.gameObject.name);
            root.AddChild(this.itemRootBike);
            Bike.BindItems(this.itemRootBike);
        }

        // Stored so that UpdateBinds can rebuild against the same root after a bike or outfit
        // change.
        this.itemRoot = root;
    }

    void UpdateBinds()
    {
        // This does nothing until BindItems has been called once with a non-null root.
        if(itemRoot != null)
        {
            BindItems(itemRoot);
        }
    }
	#endregion
	
	// TUTORIAL
	#region TutorialMethods
	public void StopPridevelForTutorial()
	{
		// Each call starts a new list. Calling it twice without resuming records bodies that are
		// already kinematic, so Resume would then leave them kinematic.
		restoreRbs = new List<RestoreRb>();
		SetKinematic(transform);	
	}
	
	public void ResumePridevelForTutrial()
	{
		if(restoreRbs == null)
		{
			return;
		}	
	
		foreach (RestoreRb restore in restoreRbs)
		{			
			// Puts back the kinematic flag and linear velocity recorded by SetKinematic.
			restore.rb.isKinematic = restore.isKinematic;
			restore.rb.velocity = restore.velocity;
			// clear angular velocity to prevent spin.
			restore.rb.angularVelocity = 0;
			// WakeUp undoes the Sleep applied in SetKinematic.
			restore.rb.WakeUp();
		}
		
		restoreRbs.Clear();
		restoreRbs = null;
	}
	
	/// <summary>
	/// Visits the transform and then its descendants depth-first. Each Rigidbody2D found is
	/// recorded in restoreRbs, put to sleep and made kinematic.
	/// </summary>
	private void SetKinematic(Transform objTransform)
	{
		Rigidbody2D body = objTransform.GetComponent<Rigidbody2D>();
		
		if (body != null)
		{
			RestoreRb restoreRb = new RestoreRb();
			restoreRb.rb = body;
			restoreRb.isKinematic = body.isKinematic;
			restoreRb.velocity = body.velocity;
			
			restoreRbs.Add(restoreRb);
			
			body.Sleep();
			body.isKinematic = true;
		}
		
		int childCount = objTransform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			SetKinematic(objTransform.GetChild(i));
		}		
	}
	
	public void SetupPridevelForTutorial()
	{
		// Unlike StopPridevelForTutorial, this stores nothing first.
		SetupPridevelBoneForTutorial(transform);
	}
	
	/// <summary>
	/// Unlike StopPridevelForTutorial, this saves nothing. Joints, colliders and scripts stay disabled,
	/// and there is no matching resume.
	/// </summary>
	private void SetupPridevelBoneForTutorial(Transform objTransform)
	{
		// disable rigidbody
		Rigidbody2D body = objTransform.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			body.interpolation = RigidbodyInterpolation2D.None;
			body.isKinematic = true;
		}
		
		// disable physics joints
		HingeJoint2D[] hingeJoints = objTransform.GetComponents<HingeJoint2D>();
		for (int i = 0; i < hingeJoints.Length; ++i)
		{
			hingeJoints[i].enabled = false;
		}
		
		DistanceJoint2D[] distJoints = objTransform.GetComponents<DistanceJoint2D>();
		for (int i = 0; i < distJoints.Length; ++i)
		{
			distJoints[i].enabled = false;
		}
		
		// disable polygon collider
		PolygonCollider2D[] polyColliders = objTransform.GetComponents<PolygonCollider2D>();
		for (int i = 0; i < polyColliders.Length; ++i)
		{
			polyColliders[i].enabled = false;
		}
		
		// disable circle collider
		CircleCollider2D[] circColliders = objTransform.GetComponents<CircleCollider2D>();
		for (int i = 0; i < circColliders.Length; ++i)
		{
			circColliders[i].enabled = false;
		}
		
		// disable wheel joints
		WheelJoint2D[] wheelJoints = objTransform.GetComponents<WheelJoint2D>();
		for (int i = 0; i < wheelJoints.Length; ++i)
		{
			wheelJoints[i].enabled = false;
		}
		
		// disable compoents
		RigidBodyMover[] bodyMovers = objTransform.GetComponents<RigidBodyMover>();
		for (int i = 0; i < bodyMovers.Length; ++i)
		{
			bodyMovers[i].enabled = false;
		}
		
		// disable scripts
		EKBikeCollider bikeCollider = objTransform.GetComponent<EKBikeCollider>();
		if (bikeCollider != null) bikeCollider.enabled = false;
		
		EKPridevelStateAndScoring pridevelStates = objTransform.GetComponent<EKPridevelStateAndScoring>();
		if (pridevelStates != null) pridevelStates.enabled = false;
		
		EKBike pridevelBike = objTransform.GetComponent<EKBike>();
		if (pridevelBike != null) pridevelBike.enabled = false;
		
		EKMan pridevelMan = objTransform.GetComponent<EKMan>();
		if (pridevelMan != null) pridevelMan.enabled = false;
		
		EKCape capeComponent = objTransform.GetComponent<EKCape>();
		if (capeComponent != null) capeComponent.enabled = false;
		
		EKCapePoint capePointComponent = objTransform.GetComponent<EKCapePoint>();
		if (capePointComponent != null) capePointComponent.enabled = false;
		
		EKCapeVisual capeVisualComponent = objTransform.GetComponent<EKCapeVisual>();
		if (capeVisualComponent != null) capeVisualComponent.enabled = false;
		
		EKSetCenterOfMass setCoMComponent = objTransform.GetComponent<EKSetCenterOfMass>();
		if (setCoMComponent != null) setCoMComponent.enabled = false;
		
		int childCount = objTransform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			SetupPridevelBoneForTutorial(objTransform.GetChild(i));
		}		
	}
	#endregion
	#region CheckpointMethods
	public void StorePridevelForCheckpoint()
	{	
		// Man and Bike store their own data on every call. The rigidbody snapshot is taken only
		// when none exists, that is, for the first time or after ClearCheckpoint.
		Man.StoreDataForCheckpoint();
		Bike.StoreDataForCheckpoint();
		
		if(checkpointRbs == null)
		{
			checkpointRbs = new List<RestoreCheckpointRb>();
			StorePridevelForCheckpoint(transform);
		}
	}
	
	private void StorePridevelForCheckpoint(Transform objTransform)
	{
		Rigidbody2D body = objTransform.GetComponent<Rigidbody2D>();
		
		if (body != null)
		{
			RestoreCheckpointRb restoreRb = new RestoreCheckpointRb();
			restoreRb.rb = body;
			restoreRb.isKinematic = body.isKinematic;
			restoreRb.velocity = body.velocity;
			restoreRb.angularVelocity = body.angularVelocity;
			// Local values are saved so that each bone is restored relative to its parent bone.
			restoreRb.bonePosition = objTransform.localPosition;
			restoreRb.boneRotation = objTransform.localRotation;
			restoreRb.active = objTransform.gameObject.activeSelf;
			
			// store the hinge motor settings alongside the body
			restoreRb.hingeJoint = objTransform.GetComponent<HingeJoint2D>();
			if(restoreRb.hingeJoint != null)
			{
				restoreRb.hinge2DMotorSpeed = restoreRb.hingeJoint.motor.motorSpeed;
				restoreRb.hinge2DMaxMotor = restoreRb.hingeJoint.motor.maxMotorTorque;
			}
			else
			{
				restoreRb.hinge2DMotorSpeed = 0;
				restoreRb.hinge2DMaxMotor = 0;
			}
			
			checkpointRbs.Add(restoreRb);
		}
		
		int childCount = objTransform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			StorePridevelForCheckpoint(objTransform.GetChild(i));
		}	
	}
	
	/// <summary>
	/// Snapshot of one body and its bone: physics state, local pose, active flag, and the motor
	/// values of its first hinge.
	/// </summary>
	struct RestoreCheckpointRb
	{
		public Rigidbody2D rb;
		public bool isKinematic;
		public Vector2 velocity;
		public float angularVelocity;
		public Vector3 bonePosition;
		public Quaternion boneRotation;
		public bool active;
		public HingeJoint2D hingeJoint;
		public float hinge2DMotorSpeed;
		public float hinge2DMaxMotor;
	}

	public static int paidCheckpointCost {
		get { 
			// Only a multiplier of exactly 0 is refetched, with 1.0 as the default. For example, a
			// multiplier of 1.5 gives RoundToInt(1500) = 1500 coins.
			if(checkpointMult == 0) {
				checkpointMult = Insights.GetProjectFloat("Coins", "CheckpointMult", 1.0f);
			}
			return Mathf.RoundToInt(checkpointMult * baseCheckpointCost); 
		}
	}

	bool CanAffordOrBuyCheckpoint()
	{
		return true;
	}

	public bool CheckpointReached()
	{
		// A snapshot must exist, and ValidateChekpoint must have marked it valid.
		if (checkpointRbs != null && checkpointValid && CanAffordOrBuyCheckpoint()) {
			return true;
		}
		return false;
	}

	public void RestorePridevelCheckpoint()
	{
		if (checkpointRbs == null) {
			return;
		}

		// The rider and bike are reset before the loop, so the saved body states written below
		// take precedence over whatever the resets set.
		Man.ResetRiderAndBike ();
		Bike.ResetForCheckpoint ();
		Man.ResetForCheckpoint ();

		foreach (RestoreCheckpointRb restoreCheckpoint in checkpointRbs) {
			if (restoreCheckpoint.rb != null) {
				if (restoreCheckpoint.rb.isKinematic == false) {
					//sets everything before restoring so that the same exact milestone results
					restoreCheckpoint.rb.isKinematic = false;
					restoreCheckpoint.rb.velocity = Vector3.zero;
					restoreCheckpoint.rb.angularVelocity = 0.0f;
					restoreCheckpoint.rb.isKinematic = true;
				}
				// The active flag and pose are applied while the body is kinematic with zero
				// velocity. The saved kinematic flag and velocities are written only afterwards.
				restoreCheckpoint.rb.gameObject.SetActive (restoreCheckpoint.active);
				Vector3 bonePos = restoreCheckpoint.bonePosition;
				restoreCheckpoint.rb.transform.localPosition = bonePos;
				Quaternion boneRot = restoreCheckpoint.rb.transform.localRotation;
				// The current rotation is passed in so that the stored quaternion's sign can be
				// matched to it.
				SetRotation (ref boneRot, restoreCheckpoint.boneRotation);
				restoreCheckpoint.rb.transform.localRotation = boneRot;
				restoreCheckpoint.rb.isKinematic = restoreCheckpoint.isKinematic;
				restoreCheckpoint.rb.velocity = restoreCheckpoint.velocity;
				restoreCheckpoint.rb.angularVelocity = restoreCheckpoint.angularVelocity;
			}
		}
	}

	/// <summary>
	/// q and -q describe the same rotation. This flips the target when its w sign is opposite to
	/// the current one. For example, current w = 0.9 and target (0, 0, 0.6, -0.8) gives (0, 0,
	/// -0.6, 0.8). A w of exactly 0 on either side flips nothing.
	/// </summary>
	public static void SetRotation(ref Quaternion setMe, Quaternion to)
	{
		Quaternion tempQuat = to;
		if ((tempQuat.w < 0 && setMe.w > 0) || (tempQuat.w > 0 && setMe.w < 0))
		{
			tempQuat.x = -tempQuat.x;
			tempQuat.y = -tempQuat.y;
			tempQuat.z = -tempQuat.z;
			tempQuat.w = -tempQuat.w;
		}
		setMe = tempQuat;
	}
	
	public void ClearCheckpoint()
	{
		if(checkpointRbs != null)
		{
			// Dropping the snapshot lets the next StorePridevelForCheckpoint take a fresh one.
			checkpointRbs.Clear();
			checkpointRbs = null;
		}
		
		checkpointValid = false;
	}
	
	public void ValidateChekpoint()
	{
		// The checkpoint becomes valid only once a snapshot exists and the rider is on the bike.
		// It stays valid until ClearCheckpoint.
		if(Man.OnBike && checkpointRbs != null && !checkpointValid)
		{
			checkpointValid = true;
		}
	}

	/// <summary>
	/// Null means no snapshot. StorePridevelForCheckpoint fills it only from null, and
	/// ClearCheckpoint resets it.
	/// </summary>
	List<RestoreCheckpointRb> checkpointRbs = null;
	bool checkpointValid = false;
	
	#endregion
	/// <summary>
	/// Only what ResumePridevelForTutrial restores: the kinematic flag and linear velocity.
	/// </summary>
	struct RestoreRb
	{
		public Rigidbody2D rb;
		public bool isKinematic;
		public Vector2 velocity;
	}
	
	/// <summary>
	/// Null outside a tutorial pause, so ResumePridevelForTutrial returns early if no Stop came
	/// before it.
	/// </summary>
	List<RestoreRb> restoreRbs = null;
}
