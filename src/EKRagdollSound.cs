/*
 * Plays the ragdoll crash sound on each collision, with volume proportional to impact speed capped
 * at 25; e.g. speed 10 gives 0.4 and speed 40 gives 1.
 */
using UnityEngine;

public class EKRagdollSound : MonoBehaviour
{
	private const float maxImpactVelocity = 25f;

	private void OnCollisionEnter2D(Collision2D other)
	{
		PlayBodyCrashAudio(base.transform, other.relativeVelocity);
	}

	public static void PlayBodyCrashAudio(Transform boneTransform, Vector3 relativeVelocity)
	{
		float speed = relativeVelocity.magnitude;
		float volume = 1f;
		if (speed > 25f)
		{
			speed = 25f;
		}
		volume *= speed / 25f;
		SoundMgr.PlayRagDollSound(volume);
	}
}
