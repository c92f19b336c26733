using UnityEngine;

public class EKRagdollSound : MonoBehaviour
{
	private const float maxImpactVelocity = 25f;

	private void OnCollisionEnter2D(Collision2D other)
	{
		PlayBodyCrashAudio(base.transform, other.relativeVelocity);
	}

	/// <summary>
	/// Volume scales linearly with impact speed, capped at 25: speed 10 gives 0.4, speed 40 gives
	/// 1.
	/// </summary>
	public static void PlayBodyCrashAudio(Transform boneTransform, Vector3 relativeVelocity)
	{
		float num = relativeVelocity.magnitude;
		float num2 = 1f;
		if (num > 25f)
		{
			num = 25f;
		}
		float num3 = num / 25f;
		num2 *= num3;
		SoundMgr.PlayRagDollSound(num2);
	}
}
