/*
 * Shows its object only when a replay video exists; a release opens the replay.
 */
using UnityEngine;

public class FEShareVideoButton : MonoBehaviour {

	[SerializeField] GameObject visibility;

	void OnEnable() {
		visibility.SetActive(VideoReplay.HaveVideo);
	}

	public void OnRelease() {
		VideoReplay.Show();
	}
}
