/*
 * On entry, records the last affordable upgrade, then starts the level after a delay.
 */
using UnityEngine;
using System.Collections;

public class FELoadingLevel : MonoBehaviour {
	public void OnEnter() {
		FEResults.SetLastAffordableUpgrade();
		StartCoroutine( LoadLevel() );
	}
	public IEnumerator LoadLevel() {
		// Waits the info bar's show/hide tween time plus 0.4 seconds so its animation can finish
		// before the level loads.
		yield return new WaitForSeconds( FEInfoBar.Instance.showHideTweenSpeed + 0.4f );
		LevelMgr.PlayLevel();
	}
}
