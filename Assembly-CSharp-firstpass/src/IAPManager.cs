/*
 * Central in-app purchase controller on a persistent GameObject. Awake gathers the IAPOffer and
 * IAPSale components on that object and loads the lifetime-purchase flag from PlayerPrefs. Start
 * picks the Amazon or Google platform, subscribes to its events, and initializes it at once if
 * online, or otherwise after a polling coroutine sees a connection. Platform events are relayed
 * through the manager's own events; successful purchases are also tracked in analytics and set the
 * session and lifetime flags. Enumerating the manager yields only enabled offers, and
 * process_sales keeps at most one sale active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections;

public class IAPManager : MonoBehaviour, IEnumerable, IEnumerable<IAPOffer>
{
    // Interval between connectivity checks before the platform is initialized.
    private const float INIT_COROUTINE_CHECK_INTERVAL = 10.0f;

    // Singleton
    private static IAPManager s_instance;

    // Default IAP Manager properties
    private static readonly string IAP_MANAGER_NAME = "IAPManager";
    public static readonly string IAP_ASSET_NAME = "IAPManager";
    public static readonly string IAP_ASSET_PATH = "Assets/Resources/IAPManager.prefab";

    [SerializeField]
    private string m_offer_spreadsheet_name = string.Empty;
    [SerializeField]
    private string m_sale_spreadsheet_name = string.Empty;

    /// <summary>
    /// PlayerPrefs key that holds 1 once any purchase has completed; this class never writes it
    /// back to 0.
    /// </summary>
    private const string LIFETIME_PURCHASE_MADE_KEY = "LIFETIME_PURCHASE_MADE";
    private bool m_has_made_purchase_ever = false;
    /// <summary>
    /// Cleared by on_resume_listener when a resume begins a new session.
    /// </summary>
    private bool m_has_made_purchase_this_session = false;

    [SerializeField]
    private bool m_enforce_receipt_validation = false; // Whether we should handle server side receipt validation

    public event Action on_initialized_event;

    public event Action<IAPOffer> on_purchase_successful_event;
    public event Action<string> on_purchase_failed_event;
    public event Action<string> on_purchase_initiated_event;
    public event Action<IIAPSale, IIAPSale> on_active_sale_changed_event;

    // IAP Platform
    private IIAPPlatform m_iap_platform;

    // IAP Members
    private List<IAPOffer> m_offers = new List<IAPOffer>();
    private List<IAPSale> m_sales = new List<IAPSale>();
    private IAPSale m_current_sale = null;

    private IAPManager()
    {
    }

    /*
     * IEnumerable overrides
     */

    IEnumerator IEnumerable.GetEnumerator()
    {
        return get_offer_enumerator();
    }

    public string OfferSpreadsheetName
    {
        get { return m_offer_spreadsheet_name; }
    }

    public string SaleSpreadsheetName
    {
        get { return m_sale_spreadsheet_name; }
    }

    public bool EnforceReceiptValidation
    {
        get { return m_enforce_receipt_validation; }
    }

    public static IAPManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                // Instantiating the prefab runs its Awake at once, and Awake already assigns
                // s_instance and marks the object DontDestroyOnLoad; GetComponent then returns
                // that same component.
                GameObject iap_manager_object = GameObject.Find(IAP_MANAGER_NAME);
                if (iap_manager_object == null)
                {

                    UnityEngine.Object prefab = Resources.Load(IAP_ASSET_NAME);
                    iap_manager_object = UnityEngine.Object.Instantiate(prefab) as GameObject;
                    iap_manager_object.name = IAP_MANAGER_NAME;
                }

                s_instance = iap_manager_object.GetComponent<IAPManager>();
                if (s_instance == null)
                {
                    s_instance = iap_manager_object.AddComponent<IAPManager>();
                }
            }

            return s_instance;
        }
    }

    private IIAPPlatform IAP
    {
        get { return m_iap_platform; }
    }

    /* 
     * Gettors from platform 
     */

    public bool Initialized { get { return m_iap_platform.Initialized; } }

    public bool ReadyForPurchases { get { return m_iap_platform.ReadyForPurchases; } }

    /// <summary>
    /// A purchase counts as in progress while the platform holds an ongoing transaction object.
    /// </summary>
    public bool PurchaseInProgress { get { return m_iap_platform.OngoingTransaction != null; } }

    public IIAPSale CurrentSale { get { return m_current_sale; } }

    public bool MadePurchaseThisSession { get { return m_has_made_purchase_this_session; } }

    public bool MadePurchaseEver
    {
        get
        {
            return m_has_made_purchase_ever;
        }

        private set
        {
            // Setting false changes only the field; PlayerPrefs is written only for true, so a
            // lifetime purchase stays recorded.
            m_has_made_purchase_ever = value;
            if (m_has_made_purchase_ever)
            {
                PlayerPrefs.SetInt(LIFETIME_PURCHASE_MADE_KEY, 1);
            }
        }
    }

    /*
     * Unity Functions
     */
    void Awake()
    {
        // The first Awake claims the singleton; a later duplicate still gathers its components and
        // persists, but Instance never returns it.
        if (s_instance == null)
        {
            s_instance = this;
        }

        //Get IAPOffer on GameObject
        IAPOffer[] offers = GetComponents<IAPOffer>();
        m_offers.AddRange(offers);

        //Get IAPSale on GameObject
        IAPSale[] sales = GetComponents<IAPSale>();
        m_sales.AddRange(sales);

        // A missing key reads as 0, and any stored value other than 1 means no purchase has been
        // recorded.
        m_has_made_purchase_ever = PlayerPrefs.GetInt(LIFETIME_PURCHASE_MADE_KEY, 0) == 1;

        DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
        // Amazon builds get the Amazon store; every other platform falls back to the Google
        // implementation.
        if (Platforms.IsAmazon)
            m_iap_platform = new IAPPlatformAmazon();
        else
            m_iap_platform = new IAPPlatformGoogle();

        // Handlers are attached before init, so no event raised from init onward is missed.
        m_iap_platform.on_initialized_event += on_initialized_internal;
        m_iap_platform.on_purchase_initiated_event += on_purchase_initiated_internal;
        m_iap_platform.on_purchase_complete_event += on_purchase_successful_internal;
        m_iap_platform.on_purchase_failed_event += on_purchase_failed_internal;

        SessionManager.OnApplicationResumeEvent += on_resume_listener;

        // When offline at start, init is deferred to init_coroutine, which polls every 10 seconds
        // until NetworkStateManager reports a connection.
        if (NetworkStateManager.isConnected)
            m_iap_platform.init();
        else
            StartCoroutine(init_coroutine());

        //Set platform on offers
        foreach (var offer in m_offers)
        {
            offer.set_iap_platform(m_iap_platform);
        }
    }

    /*
     * IAP Getter functions
     */
    public IAPOffer get_offer_by_name(string name)
    {
        // Case-insensitive match on the offer name; returns the first match, or null when none
        // match.
        return m_offers.Find(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }

    public IAPOffer get_offer_by_offer_id(string id)
    {
        return m_offers.Find(m => m.OfferID.Equals(id, StringComparison.OrdinalIgnoreCase));
    }

    public void process_sales()
    {
        IAPSale current_sale = m_current_sale;
        IAPSale new_sale = null;

        if (new_sale == null)
        {
            // Scans sales in component order and takes the first whose should_activate returns
            // true, so earlier sales win when several qualify; if none qualify, no sale is active.
            foreach (IAPSale sale in m_sales)
            {
                if (sale.should_activate())
                {
                    new_sale = sale;
                    break;
                }
            }
        }

        // Work happens only when the sale changes: the old sale is deactivated before the new one
        // activates, then listeners get (old, new), either of which may be null. For example, with
        // sale A active and nothing qualifying now, A is deactivated and the event gets (A, null).
        if (current_sale != new_sale)
        {
            if (current_sale != null)
            {
                current_sale.deactivate();
            }

            if (new_sale != null)
            {
                new_sale.activate();
            }

            m_current_sale = new_sale;

            invoke_active_sale_changed_event(current_sale, new_sale);
        }
    }

    public string[] get_all_offer_ids()
    {
        return m_offers.Select(x => x.OfferID).ToArray();
    }

    /// <summary>
    /// Disabled offers are skipped, so foreach over the manager sees only enabled offers, while
    /// get_all_offer_ids and the lookups still cover all offers.
    /// </summary>
    private IEnumerator<IAPOffer> get_offer_enumerator()
    {
        foreach (var offer in m_offers)
        {
            if (offer.OfferEnabled)
                yield return offer;
            else
                continue;
        }
    }

    public IEnumerator<IAPOffer> GetEnumerator()
    {
        return get_offer_enumerator();
    }

    private void on_initialized_internal()
    {
        if (on_initialized_event != null)
        {
            on_initialized_event();
        }
    }

    private void on_purchase_initiated_internal(string sku)
    {
        if (on_purchase_initiated_event != null)
        {
            on_purchase_initiated_event(sku);
        }
    }

    private void on_purchase_successful_internal(IAPReceiptValidator validator)
    {
        IAPOffer current_offer = get_offer_by_offer_id(validator.SKU);
        // Analytics are sent only for a valid receipt; the session and lifetime flags and the
        // success event still follow for an invalid one.
        if(validator.Valid && current_offer != null)
        {
            AppsFlyer.track_event("PurchaseCompleted", current_offer.Price);
            // Price is the offer's text price; if it does not parse as a number, for example text
            // carrying a currency symbol, 0 is reported to ABTestManager.
            double price;
            if(!Double.TryParse(current_offer.Price, out price))
            {
                price = 0;
            }
            ABTestManager.track_event ("Purchase", price);
        }
        m_has_made_purchase_this_session = true;
        if (!MadePurchaseEver)
        {
            MadePurchaseEver = true;
        }

        if (on_purchase_successful_event != null)
        {
            on_purchase_successful_event(current_offer);
        }
    }

    private void on_purchase_failed_internal(string reason)
    {
        if (on_purchase_failed_event != null)
        {
            on_purchase_failed_event(reason);
        }
    }

    /// <summary>
    /// new_session comes from SessionManager on resume; a resume within the same session keeps the
    /// flag.
    /// </summary>
    private void on_resume_listener(bool new_session)
    {
        if (new_session)
            m_has_made_purchase_this_session = false;
    }

    private void invoke_active_sale_changed_event(IIAPSale old_sale, IIAPSale new_sale)
    {
        if (on_active_sale_changed_event != null)
        {
            on_active_sale_changed_event(old_sale, new_sale);
        }
    }

    private IEnumerator init_coroutine()
    {
        while (!NetworkStateManager.isConnected)
        {
            yield return new WaitForSeconds(INIT_COROUTINE_CHECK_INTERVAL);
        }

        m_iap_platform.init();
    }

    public void restore_transactions()
    {
        m_iap_platform.restore_transactions();
    }

    private void set_made_purchase_ever_true()
    {
        MadePurchaseEver = true;
    }
}
