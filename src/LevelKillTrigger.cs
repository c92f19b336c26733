using UnityEngine;

/// <summary>
/// A trigger to automatically kill pridevel (make him RagDoll) when he enters it.
/// Can also have some options that make stuff catch on fire.
/// </summary>
public class LevelKillTrigger : MonoBehaviour {
	
	public bool isTrigger = true;
	public bool setAlight;
	public bool triggerWhenInvincible;
	private string[] pridevelLayerStrings = new string[]{"BikeWheels", "BikeBody", "Pridevel", "PridevelTorso"};
	private int[] pridevelLayerInts;// the various layers to apply the forcefield too
	
	private void Awake()
	{
		// send the kill trigger to the ground layer
		// the bike driving code needs the killer triggers and the pridevel to be on different layers (so that the bike doesn't crash when in the air a little)
		// but we also need the killer triggers be on the same layer as the ground.
		
		if (gameObject.layer != LayerMask.NameToLayer("Ground"))
			gameObject.layer = LayerMask.NameToLayer("Ground");
		
		// nasty fix to change to a BoxCollider as a trigger
		GetComponent<Collider2D>().isTrigger = isTrigger;
		
	}
	
	private void Start()
	{
		// get the layers for the relevent colliders
		pridevelLayerInts = new int[pridevelLayerStrings.Length];
		for(int j=0; j<pridevelLayerStrings.Length; j++)
		{
			pridevelLayerInts[j] = LayerMask.NameToLayer(pridevelLayerStrings[j]);
		}
		
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		OnTrigger(other.gameObject);
	}
	private void OnTriggerEnter2D(Collider2D other)
	{
		OnTrigger(other.gameObject);
	}

	private void OnTrigger(GameObject go)
	{
		if(pridevelLayerInts == null)
			return;

		for(int i=0; i<pridevelLayerInts.Length; i++)
		{
			if(pridevelLayerInts[i] == go.layer)
			{
				// Reacts to the first matching layer only; break stops a second eject for the same
				// object.
				EKGame.Pridevel.Man.EjectPridevel("kill_trigger", gameObject.name, triggerWhenInvincible);

				if (setAlight)
				{
					EKFlamable flamable = go.GetComponent<EKFlamable>();
					if (flamable != null)
					{
						flamable.SetAlight();
					}
				}
				break;
			}
		}
	}
}
