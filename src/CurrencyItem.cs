/*
 * A purchasable item whose owned count is kept in TDPlayerPrefs under Key; live instances register
 * in allItems. AskBuy stores a reason and a callback, picks a price with GetBestPrice and goes
 * through OnAnswerBuy to Buy, which spends through CurrencyManager and then calls IncNumBought. If
 * the purchase fails, a character dialog is shown. OnFinished hands the item to the callback once,
 * and may open a level first. Prices are ordered by each currency's SortValue, and
 * GetPriceWeCanAfford sorts the list in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class CurrencyItem : MonoBehaviour, IComparable {
    public static List<CurrencyItem> allItems = new List<CurrencyItem>();

    public int numericID;
    public string stringID = string.Empty;
    public List<Price> prices;

    private string reason = string.Empty;
    private Action<CurrencyItem> onComplete;
    private Price buyingPrice;

    private LevelDef goToLevel;

    /// <summary>
    /// Static and shared by every IncNumBought call, and overwritten before each log.
    /// </summary>
    static Dictionary<string, object> eventParams = new Dictionary<string, object>();

    int IComparable.CompareTo(object obj) {
        CurrencyItem y = obj as CurrencyItem;
        if ( y != null ) {
            // Ordered by numericID; anything that is not a CurrencyItem sorts before this one.
            return numericID.CompareTo( y.numericID );
        }

        return 1;
    }

    public virtual void Awake() {
        allItems.Add( this );
    }

    public void OnDestroy() {
        allItems.Remove( this );
    }
    
    public static void UnlockAll() {
        foreach ( CurrencyItem item in allItems ) {
            item.Give( false );
        }
    }    
    
    public string Key {
        get {
            // For example, stringID Car and numericID 3 give ItemCar3, and items with the same Key
            // share one saved count.
            return "Item" + stringID + numericID;
        }
    }

    public string Formatted( Price price = null ) {
        // With a single price or an explicit price the affordability search is skipped; the
        // fallback is the first price, which is the cheapest once sorted.
        if ( prices.Count > 1 && price == null ) {
            price = GetPriceWeCanAfford();
        }
        if ( price == null && prices.Count > 0 ) {
            price = prices[0];
        }
        if ( price != null ) {
            return price.Formatted;
        }
        return string.Empty;
    }    

    public bool Buy( string reason = "" ) {
        return Buy( GetPriceWeCanAfford(), reason );
    }

    public bool Buy( Price price, string reason = "" ) {
        if ( CanBuy == false ) {
            return false;
        }

        // Short-circuit order matters: Spend runs, and deducts, only for a non-zero price when the
        // list is non-empty.
        if ( price == null || prices == null || prices.Count == 0 || price.Amount == 0 || CurrencyManager.Spend( price.currency, price.Amount, reason ) ) {
            IncNumBought( reason );

            return true;
        }

        // Called only to raise the currency's onCantAfford callback for the first price.
        CurrencyManager.CanAfford( prices[0].currency, prices[0].Amount, string.Empty );

        return false;
    }

    protected virtual void IncNumBought( string reason ) {
        int numBought = NumBought + 1;

        eventParams[ "Item" ] = Key;
        eventParams[ "Reason" ] = reason;
        eventParams[ "Total" ] = numBought;
        RenrivanMetrics.LogEvent( "CurrencyItem", eventParams );
        
        // The count grows from the saved value, so repeated Give(true) calls stack: 2 becomes 3.
        TDPlayerPrefs.SetInt( Key, numBought, TDPlayerPrefsSyncType.Largest );
    }

    public void Give( bool allowDuplicates = false ) {
        if ( allowDuplicates || !Owned ) {
            IncNumBought( "Give" );
        }
    }
    
    public Price GetBestPrice() {
        Price p = GetPriceWeCanAfford();
        if ( p == null && prices != null && prices.Count > 0 ) {
            p = prices[0];
        }
        return p;
    }

    public Price GetPriceWeCanAfford() {
        // Sorts the shared list in place by SortValue, so prices[0] holds the lowest-valued price
        // afterwards. For example, 100 of a currency with multiplier 1 sorts before 5 of one with
        // multiplier 50 (value 250); when holding 80 and 10 of them, the second price is returned.
        prices.Sort();
        
        for ( int i = 0; i < prices.Count; i++ ) {
            Price p = prices[i];
            // Free prices match at once, and negative amounts never match.
            if ( p.Amount == 0 || ( p.Amount > 0 && CurrencyManager.Amount( p.currency ) >= p.Amount ) ) {
                return p;
            }
        }

        return null;
    }

    [System.Serializable]
    public class Price : IComparable {
        public Currencies currency = Currencies.Skull;

        [UnityEngine.SerializeField]
        private int amount;
        
        [UnityEngine.SerializeField]
        private int amountFree;
        
        public Price( Currencies currency, int amount ) {
            this.currency = currency;
            Amount = amount;
        }

        /// <summary>
        /// Compares across currencies by amount times each currency's sortMultiplier.
        /// </summary>
        int IComparable.CompareTo( object obj ) {
            Price y = obj as Price;
            if ( y != null ) {
                return CurrencyManager.GetCurrency( currency ).SortValue( this.Amount ).CompareTo( CurrencyManager.GetCurrency( y.currency ).SortValue( y.Amount ) );
            }
            return 1;
        }

        public int Amount {
            get {
                // A non-zero amountFree overrides amount; the setter writes both, so they agree
                // after any set.
                if ( amountFree == 0 ) {
                    return amount;
                }
                return amountFree;
            }
            set {
                amount = value;
                amountFree = value;
            }
        }

        public string Formatted {
            get {
                if ( Amount == 0 ) {
                    return Language.Get( "PriceFree" );
                }
                return CurrencyManager.GetCurrency( currency ).Format( Amount );
            }
        }
    }

    public int NumBought {
        get {
            return TDPlayerPrefs.GetInt( Key, 0 );
        }
    }

    public bool Owned {
        get {
            return NumBought > 0;
        }
    }

    public string Name {
        get {
            return Language.Get( Key );
        }
    }

    public bool CanBuy {
        get {
            if ( Locked ) {
                return false;
            }
            if ( Owned ) {
                return false;
            }
            if ( prices == null || prices.Count == 0 ) {
                return true;
            }
            for ( int i = 0; i < prices.Count; i++ ) {
                Price p = prices[i];
                // Any non-negative price, free included, keeps the item buyable.
                if ( p.Amount >= 0 ) {
                    return true;
                }
            }
            return false;
        }
    }

    public virtual bool Locked {
        get {
            return false;
        }
    }

    public virtual string LockReason {
        get {
            return string.Empty;
        }
    }

    /// <summary>
    /// The reason and callback are kept in fields because the dialogs answer later through
    /// OnFinished; a new AskBuy before then replaces them.
    /// </summary>
    public virtual void AskBuy( Action<CurrencyItem> onComplete, string reason = "" ) {
        this.reason = reason;
        this.onComplete = onComplete;

        if ( Locked ) {
            string lockedReason = LockReason;
            if ( lockedReason != null && lockedReason.Length > 0 ) {
                UIQuestion.Ask( lockedReason, UIQuestion.Ok, string.Empty, OnFinished );
            }
            else {
                OnFinished( 0 );
            }
            return;
        }

        Price price = GetBestPrice();
        buyingPrice = price;

        if ( price == null ) {
            OnFinished( 0 );
            return;
        }

        // Free and paid prices both go straight to OnAnswerBuy with answer 1, without a
        // confirmation dialog.
        if ( price.Amount == 0 ) {
            OnAnswerBuy( 1 );
            return;
        }

        OnAnswerBuy( 1 );
    }

    public virtual string BuyMessage {
        get {
            // Looks up the most specific text first: for stringID Car and numericID 3 it tries
            // BuyCar3, then BuyCar, then Buy.
            string message = "Buy" + stringID + numericID;
            if ( Language.Has(message) ) {
                return Language.Get( message );
            }

            message = "Buy" + stringID;
            if ( Language.Has(message) ) {
                return Language.Get( message );
            }

            return Language.Get( "Buy" );            
        }
    }

    void OnAnswerBuy( int answer ) {
        if ( answer == 1 ) {
            // Owned is checked because Buy also fails for an item already owned. Returning early
            // leaves the call to OnFinished to the dialog's answer.
            if ( Buy( buyingPrice, reason ) == false && Owned == false ) {
                LevelDef level = LevelMgr.Instance.FindLevelWithHigherAttainableTrophy();

                goToLevel = level;
                if ( level != null ) {
                    string msg = string.Format( Language.Get( "CantAffordBetterTrophy" ), Name, buyingPrice.Formatted );
                    UIQuestionCharacter.Ask( msg, UIQuestion.Ok, UIQuestionCharacter.ButtonIcon.none, Language.Get( "ButtonPlayLevel" ), UIQuestionCharacter.ButtonIcon.none, OnFinished, UIQuestionCharacter.Character.mechanic, true );
                }
                else {
                    string msg = string.Format( Language.Get( "CantAfford" ), Name, buyingPrice.Formatted ); 
                    UIQuestionCharacter.Ask( msg, UIQuestion.Ok, UIQuestionCharacter.ButtonIcon.none, OnFinished, UIQuestionCharacter.Character.mechanic, true );
                }

                return;
            }
        }

        OnFinished( 0 );
    }

    void OnFinished( int answer ) {
        // An answer of 1 or less only completes; a higher answer opens goToLevel before
        // completing.
        if ( answer <= 1 ) {
            if ( onComplete != null ) {
                // Cleared before the call, so the callback runs once and a callback that starts
                // another AskBuy keeps its new one.
                Action<CurrencyItem> tmp = onComplete;
                onComplete = null;
                tmp( this );
            }
        }
        else {
            // Uses the level's parent LevelDef when there is one, otherwise the level itself; it
            // fills the last of four history slots.
            LevelDef parent = goToLevel.transform.parent.GetComponent<LevelDef>();
            if ( parent == null ) {
                parent = goToLevel;
            }

            object[] stack = new object[4];

            stack[ stack.Length - 1 ] = parent;
            LevelMgr.CurSelectedLevelID = goToLevel.numericID;
            UtilsHistory.ResetAndTransitionTo( "Main/Setup/Levels/SubLevels", stack, true );

            if ( onComplete != null ) {
                Action<CurrencyItem> tmp = onComplete;
                onComplete = null;
                tmp( this );
            }
        }
    }

    public void ZeroPrice() {
        for ( int i = 0; i < prices.Count; i++ ) {
            prices[i].Amount = 0;
        }
    }
}
