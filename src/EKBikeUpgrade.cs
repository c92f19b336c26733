/*
 * Bike upgrade item: after each purchase it has the sibling EKBikeDef recompute its level from
 * owned upgrades. DebugSetOwned writes the owned flag directly as 1 or 0.
 */
using UnityEngine;

[RequireComponent(typeof(EKBikeDef))]
public class EKBikeUpgrade : CurrencyItem
{
	protected override void IncNumBought(string reason)
	{
		base.IncNumBought(reason);

		EKBikeDef bikeDef = GetComponent<EKBikeDef>();
		if (bikeDef != null)
		{
			bikeDef.UpdateLevelFromOwnedUpgrades();
			UpdateAchievementProgress(bikeDef);
		}
	}

	private void UpdateAchievementProgress(EKBikeDef bikeDef)
	{
	}

	public void DebugSetOwned(bool owned)
	{
		TDPlayerPrefs.SetInt(Key, owned ? 1 : 0, TDPlayerPrefsSyncType.Largest, -1);
	}
}
