// The commone settings for our game.
using UnityEngine;

public class EKGameSettings : MonoBehaviour
{
	static BindItem itemRoot;
	
	public PhysicsMaterial2D[] groundMaterials;
	public PhysicsMaterial2D[] wheelMaterials;

	private float physicsFPS = 0f;

	// Use this for initialization
	void Awake ()
	{
		// Reads the current physics rate, so the default 0.02 s step gives 50.
		physicsFPS = 1/Time.fixedDeltaTime;
		// Only on the first insance.
		if ( itemRoot == null )
		{
			itemRoot = new BindItem( "Game Settings" );
			BindItem.root.AddChild( itemRoot );

			// All this modifiers actualize the material values. So there is no need for a separate Apply..
			itemRoot.AddChild( BindFloat.Create<EKGameSettings>( 0f, 10f, this, "Gravity" ) );
			// Default 60.
			itemRoot.AddChild( BindFloat.Create<EKGameSettings>( 10f, 480f, this, "PhysicsFPS" ) );
			// Normal and Turbo speed change.
			itemRoot.AddChild( BindFloat.Create<EKGameSettings>( 0.1f, 1, this, "TimeScale" ) );
			itemRoot.AddChild( BindFloat.Create<EKGameSettings>( 0f, 1f, this, "GroundBounce" ) );
			itemRoot.AddChild( BindFloat.Create<EKGameSettings>( 0f, 1f, this, "GroundFriction" ) );
			itemRoot.AddChild( BindFloat.Create<EKGameSettings>( 0f, 1f, this, "WheelBounce" ) );
			itemRoot.AddChild( BindFloat.Create<EKGameSettings>( 0f, 1f, this, "WheelFriction" ) );
		}
	}

	/// <summary>
	/// Setting 120 makes the fixed step 1/120 s; a value of 0 would divide by zero, though the
	/// binding keeps it between 10 and 480.
	/// </summary>
	public float PhysicsFPS
	{
		get { return physicsFPS; }
		set { physicsFPS = value;
			Time.fixedDeltaTime = 1f/physicsFPS;
			Time.timeScale = Time.timeScale;
		}
	}
	
	// TimeScale change.
	public float TimeScale
	{
		get
		{
			return Time.timeScale; 
		}
		set
		{
			Time.timeScale = value; 
		}
	}
	
	// Physics Gravity.
	public float Gravity
	{
		get
		{
			// Exposed as a positive number: a Physics2D gravity of (0, -9.81) reads as 9.81.
			return -Physics2D.gravity.y;
		}
		set
		{
			Vector2 gravity = Physics2D.gravity;
			gravity.y = -value;
			Physics2D.gravity = gravity;
		}


	}
	
	// Ground bounce.
	public float GroundBounce
	{
		// The getters read only the first material and need at least one entry in the array; the
		// setters write the value to every material.
		get { return groundMaterials[0].bounciness; }
		set
		{ 
			for ( int i=0; i<groundMaterials.Length; i++ )
				groundMaterials[i].bounciness = value;
		}
	}

	// Ground Friction.
	public float GroundFriction
	{
		get { return groundMaterials[0].friction; }
		set
		{
			for ( int i=0; i<groundMaterials.Length; i++ )
				groundMaterials[i].friction = value;
		}
	}

	// Wheel bounce.
	public float WheelBounce
	{
		get { return wheelMaterials[0].bounciness; }
		set
		{
			for ( int i=0; i<wheelMaterials.Length; i++ )
				wheelMaterials[i].bounciness = value;
		}
	}
	
	// Wheel Friction.
	public float WheelFriction
	{
		get { return wheelMaterials[0].friction; }
		set
		{
			for ( int i=0; i<wheelMaterials.Length; i++ )
				wheelMaterials[i].friction = value;
		}
	}	
}
