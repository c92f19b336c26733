using UnityEngine;

/// <summary>
/// Level loop layer.
/// Ensure that the layer is big enough to accommodate the camera view otherwise there
/// will be a flashing of the background.
/// </summary>
public class LevelLoopLayer : MonoBehaviour {
	
	public float width;
	public float center;
	
	private bool initialised;
	private int leftMostCopy;
	private Vector3 startPosition;
	private GameObject[] copies;
	private float frustrumWidth;
	
	private void Awake()
	{
		EKGameState.onRestart += ResetPositions;
	}
	
	private void OnDestroy()
	{
		EKGameState.onRestart -= ResetPositions;
	}
	
	private void Start()
	{
		CreateCopies();
	}
	
	private void Update()
	{
		if (!initialised)
			return;
		
		// Left edge of the camera view, compared with the right edge of the leftmost copy.
		float camPos = EKGame.LevelCamera.transform.position.x - frustrumWidth/2;
		float spritePos = copies[leftMostCopy].transform.position.x + center + width/2;

		if(camPos > spritePos)
		{
			// A copy that has gone fully out of view jumps ahead by the whole strip length, so it
			// becomes the rightmost copy.
			copies[leftMostCopy].transform.position = new Vector3(copies[leftMostCopy].transform.position.x + width*copies.Length, startPosition.y, startPosition.z);
			// leftMostCopy walks through copies in a ring, because copies are recycled in the
			// order they were laid out.
			leftMostCopy++;
			if(leftMostCopy >= copies.Length)
			{
				leftMostCopy =0;
			}
		}
	}
	
	private void ResetPositions()
	{
		if(!initialised)
			return;
		for(int i=0; i<copies.Length; i++)
		{
			float xPos = startPosition.x + width * i;
			copies[i].transform.position = new Vector3(xPos, startPosition.y, startPosition.z);		
		}
		leftMostCopy = 0;
	}
	
	private void CreateCopies()
	{
		startPosition = transform.position;
		frustrumWidth = GetMaximumViewableWidth();
		// Truncating and adding one gives at least enough copies to cover the view plus one. For
		// example a width of 25 over a view 60 wide gives 3, and a view narrower than the width
		// still gets 2 copies.
		int numCopies = (int)(frustrumWidth / width); // a way of doing the integer equivalent of Mathf.ceil
		numCopies++;
		if(numCopies==1)
			numCopies++;
		copies = new GameObject[numCopies];

		// The original itself is the first copy, so it gets moved too.
		copies[0] = transform.gameObject;

		for(int i=1; i<numCopies; i++)
		{
			copies[i] = new GameObject(name+"copy"+i);
			
			copies[i].transform.parent = transform.parent;
			copies[i].transform.localPosition = transform.localPosition;

			copies[i].transform.rotation = transform.rotation;
			copies[i].transform.localScale = transform.localScale;
			copies[i].layer = gameObject.layer;

			// Only BoxCollider2D is copied onto the new object; its other components are not
			// copied to the copies.
			DuplicateComponenets(gameObject, copies[i]);

			// duplicate any kids that this layer has
			for(int j=0; j<transform.childCount; j++)
			{
				Transform kid = transform.GetChild (j);
				if (kid != null)
				{
					// Instantiate already copies the child's components, so DuplicateComponenets
					// adds no second BoxCollider2D to the child copy.
					GameObject kidcopy = Instantiate(kid.gameObject, kid.position, kid.rotation) as GameObject;
					kidcopy.transform.parent = copies[i].transform;
					kidcopy.transform.localScale = kid.localScale;
					DuplicateComponenets(kid.gameObject, kidcopy);
				}
			}
		}
		
		initialised = true;
		// Lays the copies out side by side from startPosition, one width apart.
		ResetPositions();
	}
	
	private void DuplicateComponenets(GameObject original, GameObject duplicate)
	{
		BoxCollider2D origCollider = original.GetComponent<BoxCollider2D>();
		if (origCollider != null && duplicate.GetComponent<BoxCollider2D>() == null)
		{
			BoxCollider2D newCollider = duplicate.AddComponent<BoxCollider2D>();
			newCollider.isTrigger = origCollider.isTrigger;
			newCollider.offset = origCollider.offset;
			newCollider.size = origCollider.size;
		}
	}
	
	private void OnDrawGizmos()
	{
		DebugDrawRect(transform, Color.blue);
	}

	private void DebugDrawRect(Transform objTransform, Color colour)
	{
		Vector3 posOfObj = objTransform.parent.TransformPoint(objTransform.localPosition);

		float xL = posOfObj.x + center - width/2;
		float yD = posOfObj.y - 10;
		float xR = posOfObj.x + center + width/2;
		float yU = posOfObj.y + 10;
		
		Debug.DrawLine(new Vector3(xL, yD, posOfObj.z), new Vector3(xR, yD, posOfObj.z), colour);
		Debug.DrawLine(new Vector3(xR, yD, posOfObj.z), new Vector3(xR, yU, posOfObj.z), colour);
		Debug.DrawLine(new Vector3(xR, yU, posOfObj.z), new Vector3(xL, yU, posOfObj.z), colour);
		Debug.DrawLine(new Vector3(xL, yU, posOfObj.z), new Vector3(xL, yD, posOfObj.z), colour);
		
	}
	
	private float GetMaximumViewableWidth()
	{
		float distance = GetDistance(transform);
		
		// Then get the view width at that depth
		float fieldViewHeight = 2*distance*Mathf.Tan(EKGame.LevelCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float fieldViewWidth = fieldViewHeight * EKGame.LevelCamera.aspect;
		
		return fieldViewWidth;
	}
	// get the depth of the deepest object in this layer
	private float GetDistance(Transform objTrans)
	{
		float distance = Mathf.Abs(objTrans.position.z - EKGame.LevelFollowMan.transform.position.z);
		Debug.Log("GetDistance "+objTrans.name+", distance = "+distance);
		
		for(int i=0; i<objTrans.childCount; i++)
		{
			float childDist = GetDistance (objTrans.GetChild(i));
			// Keeps the largest distance, so the result is the deepest object in the layer.
			if (childDist > distance) 
			{
				distance = childDist;
				Debug.Log("GetDistance "+objTrans.GetChild(i).name+", distance = "+childDist);
			}
		}
		return distance;
		
	}
}
