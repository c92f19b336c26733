/*
 * Tracks one currency as two persisted running totals, received and spent, and the balance is
 * their difference. The totals are stored in TDPlayerPrefs under keys built from the enum name and
 * reloaded whenever the prefs change externally. Spend and Reward write back and raise
 * onAmountChanged, and failed affordability checks raise onCantAfford.
 */
using System;

public class Currency {

    public delegate string CustomFormatter(Currency currency, int amount, bool includeSymbol);
    public static CustomFormatter customFormatter = null;

    public Action<int, string> onAmountChanged;
    public Action<int> onCantAfford;

    public Currencies currency;

    public float sortMultiplier = 1;

    int amountSpent;
    int amountReceived;

    private string key;
    private string keySpent;
    private string keyReceived;
    
    public Currency( Currencies currency ) {
        TDPlayerPrefs.onExternalChange += OnExternalChange;

        this.currency = currency;
        // For example, Skull gives the keys CurSkull, CurSkullSpent and CurSkullReceived.
        key = "Cur" + currency;
        keySpent = key + "Spent";
        keyReceived = key + "Received";

        OnExternalChange();
    }
    
    public float SortValue( int amount ) {
        return amount * sortMultiplier;
    }

    ~Currency() {
        TDPlayerPrefs.onExternalChange -= OnExternalChange;
    }

    void OnExternalChange() {
        amountSpent   = TDPlayerPrefs.GetInt(keySpent, 0);
        amountReceived = TDPlayerPrefs.GetInt(keyReceived, 0);

        // Spent above received would mean a negative balance, so the gap is added to the Corrected
        // key and received is raised in memory only, which makes Amount read 0. For example, spent
        // 120 and received 100 adds 20 and sets received to 120.
        if ( amountSpent > amountReceived ) {
            int cor = TDPlayerPrefs.GetInt( key + "Corrected", 0 );
            cor += amountSpent - amountReceived;
            TDPlayerPrefs.SetInt( key + "Corrected", cor, TDPlayerPrefsSyncType.Largest );
            amountReceived = amountSpent;
        }
    }
    
    public int Amount {
        get {
            return amountReceived - amountSpent;
        }
    }

    public int Received {
        get {
            return amountReceived;
        }
    }

    public int Spent {
        get {
            return amountSpent;
        }
    }

    public bool CanAfford( int spend, string reason = "" ) {
        if ( spend < 0 ) {
            throw new ArgumentException( "spend must be positive", "spend" );
        }
        if ( spend <= Amount ) {
            return true;
        }
        // The callback receives the requested amount, not the shortfall.
        if ( onCantAfford != null ) {
            onCantAfford( spend );
        }

	    return false;
    }

    public bool Spend( int spend, string reason = "" ) {

        if ( spend < 0 ) {
            throw new ArgumentException( "spend must be positive", "spend" );
        }

        if ( spend <= Amount ) {
            amountSpent += spend;
	        // The Largest sync type is passed for a counter that this class only increases.
	        TDPlayerPrefs.SetInt( keySpent, amountSpent, TDPlayerPrefsSyncType.Largest );
            // The delta is negative for spending: spending 30 reports -30.
            AmountChanged( -spend, reason );

            return true;
        }
        
        if ( onCantAfford != null ) {
            onCantAfford( spend );
        }

        return false;
    }
    
    public void Reward( int reward, string reason = "" ) {
        if ( reward < 0 ) {
            throw new ArgumentException( "reward must be positive", "reward" );
        }

        amountReceived += reward;
        TDPlayerPrefs.SetInt( keyReceived, amountReceived, TDPlayerPrefsSyncType.Largest );
        AmountChanged( reward, reason );
    }

    private void AmountChanged( int delta, string reason ) {
        if ( onAmountChanged != null ) {
            onAmountChanged( delta, reason );
        }
    }

    public string Format( int amount, bool includeSymbol = true ) {
        if ( customFormatter != null ) {
            return customFormatter( this, amount, includeSymbol );
        }
        // Without a custom formatter, includeSymbol has no effect.
        return Formatter.FormatNumber( amount );
    }
}
