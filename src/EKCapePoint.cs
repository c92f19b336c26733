/*
 * Handles one cape particle. Its collider is turned off when a grounded-layer contact has a normal
 * with negative y, or when the cape calls Disable. Update turns the collider back on once the
 * cape's reenableTime has passed. The joint and parent cape are found in Awake, and the cape's
 * FixedUpdate reads Joint.
 */
using UnityEngine;

public class EKCapePoint : MonoBehaviour
{
	private DistanceJoint2D joint;

	private EKCape cape;

	private float disabledTime;

	public DistanceJoint2D Joint => joint;

	private void Awake()
	{
		joint = GetComponent<DistanceJoint2D>();
		cape = GetComponentInParent<EKCape>();
	}

	private void OnEnable()
	{
		EKGameState.onRestart += ResetGame;
		EKGameState.onStartRun += StartRun;
	}

	private void OnDisable()
	{
		EKGameState.onRestart -= ResetGame;
		EKGameState.onStartRun -= StartRun;
	}

	private void StartRun(Vector2 startPos)
	{
	}

	private void ResetGame()
	{
	}

	private void Update()
	{
		// A disabledTime of zero means the collider is enabled and there is nothing to time.
		if (disabledTime == 0f)
		{
			return;
		}
		float disabledFor = Time.time - disabledTime;
		if (disabledFor > cape.reenableTime)
		{
			disabledTime = 0f;
			GetComponent<Collider2D>().enabled = true;
		}
	}

	private void OnCollisionStay2D(Collision2D col)
	{
		if (!EKBikeWheel.IsGroundedLayer(col.gameObject.layer))
		{
			return;
		}
		// Every contact with a downward normal y disables the point; each contact's normal is also
		// drawn in the scene view.
		for (int i = col.contacts.Length - 1; i >= 0; i--)
		{
			ContactPoint2D contact = col.contacts[i];
			if (contact.normal.y < 0f)
			{
				Disable();
			}
			Debug.DrawRay(contact.point, contact.normal, Color.cyan);
		}
	}

	public void Disable()
	{
		GetComponent<Collider2D>().enabled = false;
		disabledTime = Time.time;
	}
}
