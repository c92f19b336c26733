/*
 * At start, scales the object uniformly by the screen aspect divided by usualAspect, clamped to
 * the limits. For example, 16:9 over 4:3 gives 1.333.
 */
using UnityEngine;

public class FEAspectScale : MonoBehaviour {
    
    public Vector2 usualAspect = new Vector3(4,3);
    public float minScale = 0.01f;
    public float maxScale = 1000f;
    
	void Start () {
        float aspect = (float)Screen.width / (float)Screen.height / (usualAspect.x/usualAspect.y);
        aspect = Mathf.Max(minScale, aspect);
        aspect = Mathf.Min(maxScale, aspect);
		transform.localScale = new Vector3(aspect, aspect, aspect);
	}
}
