/*
 * Serialized purchase entry whose Amount is the stored amount scaled by a multiplier from Insights
 * (default 1), fetched on first read; 100 with 1.5 gives 150.
 */
using UnityEngine;

[System.Serializable]
public class CurrencyIAP {
    public string iapID;
    public Currencies currency;

    [SerializeField]
    int amount;

    public string projectID;
    public string multiplierID;
    float multiplier;

    public int Amount {
        get {
            if ( multiplier == 0 ) {
                multiplier = Insights.GetProjectFloat(projectID, multiplierID, 1f);
            }
            return Mathf.RoundToInt( amount * multiplier );
        }
    }
}
