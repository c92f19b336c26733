/*
 * Shows frames per second on the sibling Text, computed from real time between consecutive Update
 * calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class UtilsFPS : MonoBehaviour {

	private float lastTime;
	private Text label;

	private void Start() {
		label = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		var time = Time.realtimeSinceStartup;
		// Zero means no previous frame has been recorded yet.
		if (lastTime != 0)
		{
			var delta = time - lastTime;
			var fps = 1f/delta;
			label.text = fps.ToString();
		}
		lastTime = time;

	}
}
