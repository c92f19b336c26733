/*
 * Records the local pose of each Rigidbody2D under this object in Awake and can later snap them
 * all back to that pose, shifted by an offset, with their motion cleared. Awake fills one BoneData
 * per body; ResetAndMoveRigidBodies walks those records to move each bone and restore its hinge
 * motor. SetRotation picks the sign of the stored quaternion that matches the current one.
 */
using UnityEngine;

public class RigidBodyMover : MonoBehaviour
{
	/// <summary>
	/// One record per captured body; the two motor fields stay 0 when the bone has no HingeJoint2D.
	/// </summary>
	private class BoneData
	{
		public Rigidbody2D rigidBody;
		public Vector3 bonePosition;
		public Quaternion boneRotation;
		public string boneName;
		public bool active;
        public HingeJoint2D hingeJoint;
        public float hinge2DMotorSpeed;
        public float hinge2DMaxMotor;
	}
	
	BoneData[] storedTransforms;
	
	void Awake ()
	{
		Rigidbody2D[] rigidBodies = GetComponentsInChildren<Rigidbody2D>();

		storedTransforms = new BoneData[rigidBodies.Length];
		
		// Walks backwards but writes to the same index, so storedTransforms keeps the order
		// GetComponentsInChildren returned.
		for (int i = rigidBodies.Length - 1; i >= 0; -- i)
		{
            rigidBodies[i].interpolation = RigidbodyInterpolation2D.Interpolate;
			BoneData boneData = new BoneData();
			
			boneData.rigidBody = rigidBodies[i];
			
			Transform bone = rigidBodies[i].transform;
			
			boneData.bonePosition = bone.localPosition;
			boneData.boneRotation = bone.localRotation;
			boneData.active = bone.gameObject.activeSelf;
			boneData.boneName = bone.name;
            boneData.hingeJoint = bone.GetComponent<HingeJoint2D>();

            if (boneData.hingeJoint != null)
            {
                boneData.hinge2DMotorSpeed = boneData.hingeJoint.motor.motorSpeed;
                boneData.hinge2DMaxMotor = boneData.hingeJoint.motor.maxMotorTorque;
            }
            else
            {
                boneData.hinge2DMotorSpeed = 0.0f;
                boneData.hinge2DMaxMotor = 0.0f;
            }

			storedTransforms[i] = boneData;
		}
	}
	
	public void ResetAndMoveRigidBodies ( Vector3 offset )
	{
		for (int i = storedTransforms.Length - 1; i >= 0; -- i)
		{
			BoneData boneData = storedTransforms[i];
			Rigidbody2D rigidBody = boneData.rigidBody;
			
			if (rigidBody)
			{
				// The original kinematic flag is saved so that, once the pose is written, the body
				// goes back to the mode it started in.
				bool kinematic = rigidBody.isKinematic;
				
				if (!rigidBody.isKinematic)
				{
                    rigidBody.isKinematic = false;
					rigidBody.velocity = Vector3.zero;
					rigidBody.angularVelocity = 0.0f;
                    rigidBody.isKinematic = true;
				}

                Transform bone = rigidBody.transform;
                Vector3 bonePosition = boneData.bonePosition + offset;
                // Keeps the bone's current local z, and so its world depth, so the stored pose cannot
                // push it onto another depth layer.
                bonePosition.z = bone.localPosition.z;
				
				bone.localPosition = bonePosition;
				
				Quaternion bonePlayRotation = bone.localRotation;

                // The current rotation is passed only so SetRotation can match its sign; the bone
                // receives the stored rotation or its negation, which is the same orientation.
                SetRotation(ref bonePlayRotation, boneData.boneRotation);

				bone.localRotation = bonePlayRotation;
				
                rigidBody.isKinematic = kinematic;
				
                // JointMotor2D is a struct, so it is copied, edited and assigned back to take
                // effect.
                if (boneData.hingeJoint != null)
                {
                    JointMotor2D tmpMotor = boneData.hingeJoint.motor;
                    tmpMotor.motorSpeed = boneData.hinge2DMotorSpeed;
                    tmpMotor.maxMotorTorque = boneData.hinge2DMaxMotor;
                    boneData.hingeJoint.motor = tmpMotor;
                }
			}
		}
	}

    public static void SetRotation(ref Quaternion setMe, Quaternion to)
    {
        Quaternion rot = to;

        // if the signs differ we're in a totally different area of the quaternion, so we need to
        // come round the other way to the new target
        if (rot.w < 0.0f && setMe.w > 0.0f || rot.w > 0.0f && setMe.w < 0.0f)
        {
            rot.x = -rot.x;
            rot.y = -rot.y;
            rot.z = -rot.z;
            rot.w = -rot.w;
        }

        setMe = rot;
    }
}
