/*
 * When a collider that is not on a grounded layer enters, this turns off the bike's auto input and
 * sets the rider's lean to StandForwards. With AddToEditParams, its X is exposed as a float value
 * in a shared "Stop Test Input" group under BindItem.root, and removed again on disable.
 */
using UnityEngine;

public class LevelDisableBikeInput : MonoBehaviour
{
	public bool AddToEditParams = false;
	static BindItem levelStartRoot = null;
	BindItem bindItem;
	
	void OnEnable()
	{
		if( AddToEditParams )
		{
			if( levelStartRoot == null )
			{
				levelStartRoot = new BindItem( "Stop Test Input" );
				BindItem.root.AddChild( levelStartRoot );
			}
			
			bindItem = BindFloat.Create<LevelDisableBikeInput>(-50.0f, 500.0f, this, "X", name,false);
			levelStartRoot.AddChild( bindItem );
		}
	}
	
	void OnDisable()
	{
		if( bindItem != null )
		{
			levelStartRoot.RemoveChild( bindItem );
			
			// Once removing this item leaves the group with no children list, the group is removed
			// from the root and the static is cleared, so the next enable builds it again.
			if( levelStartRoot.children == null )
			{
				BindItem.root.RemoveChild( levelStartRoot );
				levelStartRoot = null;
			}
		}
	}
	
	void OnTriggerEnter2D( Collider2D other )
	{
		if( EKBikeWheel.IsGroundedLayer( other.gameObject.layer ) )
			return;
		
		EKGame.Pridevel.Bike.autoInputEnabled = false;
		EKGame.Pridevel.Man.lean = EKLeanValues.Leans.StandForwards;
	}
	
	public float X
	{
		get { return transform.position.x; }
		set
		{
			if( transform.position.x != value )
			{
				Vector3 p = transform.position;
				p.x = value;
				p.y = 1000.0f; // Almost 'infinite'
				// Casts straight down from y = 1000 against the ground mask and snaps the marker
				// to the hit point. If nothing is hit, the default hit point puts y at 0.
				RaycastHit2D ray = Physics2D.Raycast( p,new Vector2( 0, -1 ), 1000000.0f, EKBikeWheel.GroundMask );
				p.y = ray.point.y;
				
				transform.position = p;
			}
		}
	}
}
