/*
 * Restores store purchases from a button and shows a processing overlay until the billing library
 * reports completion. The restoring flag blocks repeat requests and makes the callback act only
 * for a request this component started.
 */
using UnityEngine;

public class FERestorePurchases : MonoBehaviour
{
    public UnityEngine.UI.VerticalLayoutGroup verticalLayoutGroup;
    public float spacingVisible;
    public float spacingHidden;

    bool restoring;

    public void Awake()
    {
        var hide = false;
        if (verticalLayoutGroup)
        {
            verticalLayoutGroup.spacing = hide ? spacingHidden : spacingVisible;
        }

    }

    private void OnRestored(bool restored)
    {
        // Unsubscribes right after the first report so the handler runs once per request.
        if (restoring)
        {
            restoring = false;
            Unibiller.onTransactionsRestored -= OnRestored;
            UIProcessing.Close();
        }
    }

    public void OnRestorePurchases()
    {
        if (!restoring)
        {
            UIProcessing.Open();
            Unibiller.onTransactionsRestored += OnRestored;
            restoring = true;
            Unibiller.restoreTransactions();
        }
    }
}
