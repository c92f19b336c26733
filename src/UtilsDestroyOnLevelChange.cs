/*
 * Sits on the root of a loaded level. The level manager keeps the last level loaded but hidden
 * while the menus show, shows it again when the same level is replayed, and unloads it when
 * another level is wanted.
 */
using UnityEngine;

public class UtilsDestroyOnLevelChange : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Unload()
	{
		Destroy(gameObject);
	}
}
