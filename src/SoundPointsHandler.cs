using UnityEngine;

// Note: simpler version of SoundStingHandler. 
public class SoundPointsHandler : MonoBehaviour
{
	public enum PointSound
	{
		LevelPoints,
		TimerPoints
	}
    [SerializeField]
    public PointSound _pointSound;

	public void PlayPoints()
	{
		switch(_pointSound)
		{
			// Note: No special stings for timer points.
			case PointSound.LevelPoints: SoundMgr.PlayStinger("PointsIncrement", true); break;
			case PointSound.TimerPoints: break;
		}
	}
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
