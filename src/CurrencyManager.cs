/*
 * Creates one Currency per Currencies value below Count in its static constructor, and passes each
 * call to that Currency by enum index.
 */
using UnityEngine;

public static class CurrencyManager {

    static Currency[] currencies;

    static CurrencyManager() {
        // Count sets the array size, so valid indices run from 0 to Count minus 1 and Count itself
        // has no entry.
        currencies = new Currency[ (int)Currencies.Count ];
        for ( int v = 0; v < (int)Currencies.Count; v++ ) {
            currencies[v] = new Currency( (Currencies)v );
        }
    }

    public static Currency GetCurrency( Currencies currency ) {
        return currencies[(int)currency];
    }

    public static int Amount( Currencies currency ) {
        return GetCurrency( currency ).Amount;
    }

    public static bool CanAfford( Currencies currency, int spend, string reason = "" ) {
        return GetCurrency( currency ).CanAfford( spend, reason );
    }

    public static bool Spend( Currencies currency, int spend, string reason = "" ) {
        return GetCurrency( currency ).Spend( spend, reason );
    }

    public static void Reward(Currencies currency, int reward, string reason = "") {
        GetCurrency(currency).Reward(reward, reason);

        // Skull rewards also report helmet progress as the received total over one million, capped
        // at 1; 250,000 received gives 0.25.
        if ( currency == Currencies.Skull ) {
            EKHelmetMgr.SetHelmetProgress( EKHelmetMgr.ID.Skulls, Mathf.Min(GetCurrency(currency).Received / 1000.0f / 1000.0f, 1.0f) );
        }
    }
    
    public static string Format( Currencies currency, int amount, bool includeSymbol = true ) {
        return GetCurrency( currency ).Format( amount, includeSymbol );
    }
}
