/*
 * Groups the physics bodies, particle systems and LevelObjectBox areas under this object into
 * clusters with shared bounds. It then turns each cluster on or off as the level camera's view
 * moves. Setup builds the clusters: jointed bodies are combined, each box absorbs the clusters
 * inside it, and clusters whose padded bounds overlap are merged until none overlap. Each frame,
 * Update tests every cluster against an area around the camera. Start saves each cluster's bounds,
 * and OnRestart restores them and shows everything again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LevelObjectManager : MonoBehaviour
{
	/// <summary>
	/// A cluster of GameObjects that are switched on and off together. The objects list holds only
	/// the topmost of any nested entries, and the bounds only ever grow.
	/// </summary>
	[Serializable]
	public class ObjPos
	{
		public List<GameObject> objects = new List<GameObject>();
		public Bounds bounds;
		float hideTimer;
		Bounds restoreBounds;
		
		bool curVisState = true;
		
		public ObjPos(GameObject go)
		{
			// Seeds the bounds from the first renderer found, using a unit box for a particle
			// renderer. If there is no renderer it uses the Collider2D, and failing that a unit
			// box at the object. Add then grows the bounds over every child renderer and collider.
			Renderer renderer = go.GetComponentInChildren<Renderer>();
			if (renderer!=null)
			{
				if (renderer is ParticleSystemRenderer)
				{
					bounds = new Bounds(renderer.transform.position, Vector3.one);
				}
				else
				{
					bounds = renderer.bounds;
				}
			}
			else
			{
				Collider2D col = go.GetComponent<Collider2D>();
				if (col!=null)
				{
					bounds = col.bounds;
				}
				else
				{
					Debug.Log("No bounds found for "+go.name);
					bounds = new Bounds(go.transform.position, Vector3.one);
				}
			}
			Add(go);
		}
		
		public float x { get { return bounds.center.x; } }
		
		public void SetRestoreBounds() { restoreBounds = bounds; } 
		public void RestoreBounds() { bounds = restoreBounds;  }
		
		public void UpdateVisible(Bounds visibleB)
		{
			// Hiding is delayed. The first frame out of view starts a 0.25 s timer and later
			// frames count it down. When it runs out, the bounds grow to cover the objects'
			// current positions, since they may have moved, and the cluster hides only if it is
			// still out of view. Coming back into view shows it at once.
			bool visible = bounds.Intersects(visibleB);
			if (visible==curVisState) return;
			
			if (!visible)
			{
				if (hideTimer<=0)
				{
					hideTimer = .25f;
				}
				else
				{
					hideTimer-= Time.deltaTime;
					if (hideTimer<=0)
					{
						for(int i=0;i<objects.Count;i++)
						{
							GameObject go = objects[i];
							Vector3 pos = go.transform.position;
							pos.z = 0;
							bounds.Encapsulate(pos);
						}
						
						if (!bounds.Intersects(visibleB)) Visible = false;
						else hideTimer = 0;
					}
				}
			}
			else if (visible)
			{
				Visible = visible;
			}
		}
		
		public bool Visible
		{
			get
			{
				return curVisState;
			}
			set
			{
				curVisState = value;
				// Clearing the timer means the next time the cluster leaves view, a fresh delay
				// starts.
				hideTimer = 0;
				
				for(int i=objects.Count-1;i>=0;i--)
				{
					objects[i].SetActive(curVisState);
				}
			}
		}
		
		public void Add(GameObject go)
		{
			Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
			for(int i = 0;i<renderers.Length;i++)
			{
				if (renderers[i]==null) continue;
				
				if (renderers[i] is ParticleSystemRenderer)
				{
					RenrivanEmitParticles emit = renderers[i].GetComponent<RenrivanEmitParticles>();
					Vector3 pos = renderers[i].transform.position;
					pos.z = 0;
					Bounds b = new Bounds(pos, Vector3.one);
					bounds.Encapsulate(b);
					
					if (emit!=null)
					{
						for(int j=0;j<emit.points.Length;j++)
						{
							pos = renderers[i].transform.TransformPoint(emit.points[j]);
							pos.z = 0;
							b = new Bounds(pos, Vector3.one);
							bounds.Encapsulate(b);
						}
					}
				}
				else
				{
					bounds.Encapsulate(renderers[i].bounds);
				}
			}
			
			Collider2D[] cols = go.GetComponentsInChildren<Collider2D>();
			for(int i = 0;i<cols.Length;i++)
			{
				bounds.Encapsulate(cols[i].bounds);
			}
			
			// Keeps the list free of nesting. If go already is an entry or lies under one, it is
			// not added again, though its bounds were still merged. Entries lying under go are
			// removed before go is added, because turning go on or off covers them.
			for(int i=0;i<objects.Count;i++)
			{
				Transform childLookingForParent = go.transform;
				Transform curParent = objects[i].transform;
				while(childLookingForParent!=null)
				{
					if (childLookingForParent == curParent) return;
					childLookingForParent = childLookingForParent.parent;
				}
				
				childLookingForParent = go.transform;
				while (curParent!=null)
				{
					if (curParent == childLookingForParent)
					{
						objects.RemoveAt(i);
						i--;
					}
					curParent = curParent.parent;
				}
			}
			
			objects.Add(go);
		}
	}
	
	public Vector3 expand = new Vector3(0.025f, 0.025f,0.025f);
	public List<ObjPos> objects = new List<ObjPos>();
	Bounds visible;
	
	/// <summary>
	/// Maps each body to its current cluster, and is used only during the joint pass; Setup clears
	/// it afterwards.
	/// </summary>
	Dictionary<Rigidbody2D, ObjPos> posByRB = new Dictionary<Rigidbody2D, ObjPos>();
	
	public void Setup()
	{
		objects.Clear();
		posByRB.Clear();
		
		Rigidbody2D[] bodies = GetComponentsInChildren<Rigidbody2D>();
		
		for(int i=0;i<bodies.Length;i++)
		{
			Rigidbody2D body = bodies[i];
			if (ShouldIgnore(body.gameObject)) continue;
			
			ObjPos p = new ObjPos(body.gameObject);
			objects.Add(p);
			posByRB[body] = p;
		}
		
		// Bodies connected by joints end up in one cluster, so jointed parts appear and disappear
		// together.
		for(int i=0;i<bodies.Length;i++)
		{
			Rigidbody2D body = bodies[i];
			if (ShouldIgnore(body.gameObject)) continue;
			Joint2D[] joints = body.GetComponents<Joint2D>();
			
			if (joints!=null && joints.Length>0)
			{
				for(int j=0;j<joints.Length;j++)
				{
					Rigidbody2D connected = joints[j].connectedBody;
					if (connected!=null && !ShouldIgnore(connected.gameObject))
					{
						Merge(body, connected);
					}
				}
			}
		}

		ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in particles)
		{
			// GetComponentsInParent includes the system itself, so a count above one means an
			// ancestor also has a system. Only the outermost system gets a cluster, and systems
			// under a body are already covered by that body's cluster.
			bool somethingHigher =  p.GetComponentsInParent<ParticleSystem>().Length>1;
			if (somethingHigher)
			{
				continue;
			}
			
			bool hasRBParent =  p.GetComponentInParent<Rigidbody2D>() != null;
			if (hasRBParent)
			{
				continue;
			}
			
			if (ShouldIgnore(p.gameObject)) continue;
			
			ObjPos objPos = new ObjPos(p.gameObject);
			objects.Add(objPos);
		}
		
		posByRB.Clear();
		LevelObjectBox[] boxes = gameObject.GetComponentsInChildren<LevelObjectBox>();
		
		foreach(LevelObjectBox box in boxes)
		{
			bool somethingHigher =  box.GetComponentsInParent<LevelObjectBox>().Length>1;
			if (somethingHigher)
			{
				continue;
			}
			
			bool particleParent =  box.GetComponentInParent<ParticleSystem>() != null;
			if (particleParent)
			{
				continue;
			}
			
			bool hasRBParent =  box.GetComponentInParent<Rigidbody2D>() != null;
			if (hasRBParent)
			{
				continue;
			}
			
			if (ShouldIgnore(box.gameObject)) continue;
			
			ObjPos objPos = new ObjPos(box.gameObject);
			Transform linkedToParentTransform = box.transform;
			
			// Clusters with an object at or under this box are folded into the box's cluster. i is
			// stepped back because Merge removes the absorbed cluster from the list.
			for(int i=0;i<objects.Count;i++)
			{
				ObjPos curObjPos = objects[i];
				
				bool linkToParent = false;
				for(int j=0;j<curObjPos.objects.Count;j++)
				{
					GameObject curObjOrChild = curObjPos.objects[j];
					Transform possibleLinkedChild = curObjOrChild.transform;
					
					while (possibleLinkedChild!=null)
					{
						if (possibleLinkedChild==linkedToParentTransform)
						{
							linkToParent = true;
							break;
						}
						possibleLinkedChild = possibleLinkedChild.parent;
					}
				}
				
				if (linkToParent)
				{
					Merge(objPos, curObjPos);
					i--;
				}
			}
			objects.Add(objPos);
		}

		for(int i=0;i<objects.Count;i++)
		{
			ObjPos p = objects[i];
			// Bounds.Expand grows the size, so each side moves out by half of expand. The z extent
			// is forced to 1 so depth never stops two clusters from overlapping.
			p.bounds.Expand(expand);
			Vector3 ext = p.bounds.extents;
			ext.z = 1;
			p.bounds.extents = ext;
		}
		
		int loops = 0;
		bool madeMerge;
		// Repeats full passes, because a merge enlarges bounds that may then reach clusters
		// already checked. j is stepped back after each removal.
		do 
		{	
			loops++;
			madeMerge = false;
			for(int i=0;i<objects.Count;i++)
			{
				ObjPos a = objects[i];
				for(int j=i+1;j<objects.Count;j++)
				{
					ObjPos b = objects[j];
					if (a.bounds.Intersects(b.bounds))
					{
						Merge(a, b);
						j--;
						madeMerge = true;
					}
				}
			}
		} while (madeMerge);
		
		// Sorted left to right by bounds centre x.
		objects.Sort(CompareRB);
	}
	
	bool ShouldIgnore(GameObject go)
	{
		LevelObjectSettings settings = go.GetComponent<LevelObjectSettings>();
		if (settings!=null)
		{
			return settings.ignoreThis;
		}
		
		return false;
	}
		
	/// <summary>
	/// bp leaves the list, so the caller must adjust its loop index.
	/// </summary>
	void Merge(ObjPos ap, ObjPos bp)
	{
		if (ap == bp || ap==null || bp==null) return;
		ap.bounds.Encapsulate(bp.bounds);
		for(int i=0;i<bp.objects.Count;i++)
		{
			ap.Add(bp.objects[i]);
		}
		
		objects.Remove(bp);
	}
	
	void Merge(Rigidbody2D a, Rigidbody2D b)
	{
		ObjPos ap = posByRB[a];
		
		// A connected body from outside this manager's hierarchy has no entry, so that joint is
		// only logged.
		if ( !posByRB.ContainsKey(b) )
		{
			Debug.Log("Can't find "+b.Path()+" linked to "+ a.Path());
			return;
		} 
		
		ObjPos bp = posByRB[b];
		
		if (ap == bp || ap==null || bp==null) return;
		
		// Every object moved out of bp is pointed at ap in posByRB, so later joints to those
		// bodies find the merged cluster.
		for(int i=0;i<bp.objects.Count;i++)
		{
			Rigidbody2D linkedbody = bp.objects[i].GetComponent<Rigidbody2D>();
			posByRB[linkedbody] = ap;
			ap.Add(bp.objects[i]);
		}
		
		objects.Remove(bp);
	}
	
	int CompareRB(ObjPos a, ObjPos b)
	{
		return a.x.CompareTo(b.x);
	}
	
	void Update() 
	{
		////////////first, find what the camera can see		
		Camera cam = EKGame.LevelCamera;
		Vector3 camPos = cam.transform.position;
		camPos.z = 0;
		visible = new Bounds();
		visible.center = camPos;
		// The extents equal the full view height and width, so the tested area reaches one full
		// view past each screen edge. Example: orthographicSize 5 and aspect 1.6 give extents of
		// 16 by 10, while the camera shows 8 by 5.
		float height = cam.orthographicSize*2;
		visible.extents = new Vector3(cam.aspect*height, height, .5f);
		
		for(int i=objects.Count-1;i>=0;i--)
		{
			ObjPos objPos = objects[i];
			objPos.UpdateVisible( visible );
		}
	}
	
	void Start() 
	{
		// Shows every cluster and saves its bounds, so OnRestart can discard any growth gained
		// during play.
		for(int i=objects.Count-1; i>=0;i--)
		{
			ObjPos objPos = objects[i];
			objPos.Visible = true;
			objPos.SetRestoreBounds();
		}
		
		EKGameState.onRestart += OnRestart;
	}

	/// <summary>
	/// Unsubscribes so the static restart event no longer calls a destroyed manager.
	/// </summary>
	void OnDestroy()
	{
		EKGameState.onRestart -= OnRestart;
	}

	void OnRestart()
	{
		for(int i=objects.Count-1; i>=0;i--)
		{
			ObjPos objPos = objects[i];
			objPos.RestoreBounds();
			objPos.Visible = true;
		}
	}

}
