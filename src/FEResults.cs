/*
 * The "Results" screen after a successful run. Before each level FELoadingLevel records the
 * upgrade of the bike in use that could already be afforded; if the coins won on the run make an
 * upgrade newly affordable, the results point it out. Continue leaves the level for its level
 * list.
 */
using UnityEngine;

public class FEResults : MonoBehaviour
{
	/// <summary>
	/// Shown when an upgrade became affordable during the run.
	/// </summary>
	public GameObject upgradeAffordable;
	public UIText upgradeText;

	static CurrencyItem lastAffordableUpgrade;

	/// <summary>
	/// Remembers the selected bike's next upgrade if it can be paid for now, else nothing.
	/// </summary>
	public static void SetLastAffordableUpgrade()
	{
		lastAffordableUpgrade = AffordableUpgrade();
	}

	static CurrencyItem AffordableUpgrade()
	{
		EKBikeDef bike = EKBikeMgr.SelectedBike;
		if (bike == null)
		{
			return null;
		}
		CurrencyItem upgrade = bike.UpgradeItem();
		if (upgrade == null || upgrade.Owned || upgrade.prices == null || upgrade.prices.Count == 0 || upgrade.GetPriceWeCanAfford() == null)
		{
			return null;
		}
		return upgrade;
	}

	void OnEnter()
	{
		CurrencyItem upgrade = AffordableUpgrade();
		bool newlyAffordable = upgrade != null && upgrade != lastAffordableUpgrade;
		if (upgradeAffordable != null)
		{
			upgradeAffordable.SetActive(newlyAffordable);
		}
		if (newlyAffordable && upgradeText != null)
		{
			upgradeText.Text = Language.Get("ButtonUpgrade") + " " + upgrade.Name;
		}
		// Shown once: the next run starts from what can be afforded now.
		lastAffordableUpgrade = upgrade;
	}

	public void OnContinue()
	{
		EKGame.Quit(true, false);
	}
}
