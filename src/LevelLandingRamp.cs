/*
 * Measures how much of the ramp the bike covered, as a fraction from its first contact point to
 * the point where it left. When the bike goes off screen, it reports that span as a whole-number
 * percentage through onLeftLandingRamp. Restart clears both positions to -1.
 */
using UnityEngine;

public class LevelLandingRamp : MonoBehaviour {
	
	public static System.Action<float> onLeftLandingRamp;
	
	private PolygonCollider2D polygonCollider;
	private float startPos;
	private float endPos;
	
	private void OnEnable()
	{
		EKGameState.onRestart += Restart;
		EKGameState.onBikeOffScreen += EndReached;
	}
	private void OnDisable()
	{
		EKGameState.onRestart -= Restart;
		EKGameState.onBikeOffScreen -= EndReached;
	}
	
	private void Start()
	{
		polygonCollider = GetComponent<PolygonCollider2D>();
	}
	
	private void OnCollisionEnter2D(Collision2D coll)
	{
		// The -1 set by Restart means only the first contact after a restart is recorded.
		if (startPos == -1f)
		{
			float xPos = coll.contacts[0].point.x;
			float xMin = polygonCollider.bounds.min.x;
			float xWidth = polygonCollider.bounds.max.x - polygonCollider.bounds.min.x;
			// The contact x is normalised across the ramp bounds: min 10, max 30 and contact 15
			// give 0.25, clamped to 0 to 1.
			startPos = (xPos - xMin)/xWidth;
			
			startPos = Mathf.Min(1f, startPos);
			startPos = Mathf.Max(0f, startPos);
		}
	}
	
	private void OnCollisionExit2D(Collision2D coll)
	{
		ContactPoint2D[] contacts = coll.contacts;
		float xPos = (contacts != null && contacts.Length > 0) ? contacts[0].point.x : coll.transform.position.x;
		float xMin = polygonCollider.bounds.min.x;
		float xWidth = polygonCollider.bounds.max.x - polygonCollider.bounds.min.x;
		endPos = (xPos - xMin)/xWidth;
		
		endPos = Mathf.Min(1f, endPos);
		endPos = Mathf.Max(0f, endPos);
		
		// A bike that started before 95% and left at or past it counts as having reached the end.
		if(startPos < 0.95f && endPos >= 0.95f)
		{
			endPos = 1f;
		}
	}
	
	private void Restart()
	{
		startPos = -1f;
		endPos = -1f;
	}
	
	private void EndReached(Vector2 bikePosition)
	{
		float landingPercent = GetLandingPercent();
		if (onLeftLandingRamp != null)
		{
			onLeftLandingRamp(landingPercent);
		}
	}
	
	private float GetLandingPercent()
	{
		// A negative start means no contact was recorded, so 0 is reported.
		if (startPos < 0f)
			return 0f;
		
		// For example, start 0.25 and end 1 give 75. The int cast drops any fraction, so 74.9
		// becomes 74.
		float diff = (endPos - startPos) * 100f;
		diff = (int)diff;
		diff = (float)System.Math.Round(diff,1);
		
		return diff;
	}
}
