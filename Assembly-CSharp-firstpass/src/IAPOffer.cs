/*
 * Holds one purchasable offer set up in the Inspector: an enabled flag, a name, a store offer ID,
 * and IAPOfferAction entries that state what the purchase grants. purchase logs an initiation
 * metric, checks the ID and availability, and asks the platform supplied by IAPManager to start a
 * transaction. A coroutine then polls the returned ITransactionInfo each frame. On success the
 * actions are unlocked and the success event fires; otherwise a failure metric and event follow.
 * The remaining methods sum the actions' consumables and entitlements by attribute name.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

public sealed class IAPOffer : MonoBehaviour
{
    public event Action<IAPOffer> on_purchase_successful_event;
    public event Action<IAPOffer, string> on_purchase_failed_event;

    private IIAPPlatform m_iap_platform;

    [SerializeField]
    private bool m_enabled = false;

    [SerializeField]
    private string m_name = string.Empty;
    [SerializeField]
    private string m_offer_id = string.Empty;
    [SerializeField]
    List<IAPOfferAction> m_offer_actions = new List<IAPOfferAction>();

    /// <summary>
    /// Not serialized; it stays empty until something assigns Price, which IAPManager parses for
    /// analytics.
    /// </summary>
    private string m_price = string.Empty;

    public string Name { get { return m_name; } }
    public string OfferID { get { return m_offer_id; } }
    public string Price { get { return m_price; } set { m_price = value; } }

    // These are the properties that control if an offer is available for use or not
    // We use OfferEnabled to modify if an offer is unavailable for use or not
    public bool OfferEnabled { get { return m_enabled; } set { m_enabled = value; } }

    public void set_iap_platform(IIAPPlatform platform)
    {
        m_iap_platform = platform;
    }

    /// <summary>
    /// Returns null when the offer cannot be bought, after the failure metric and event have fired,
    /// so callers must check the result.
    /// </summary>
    public ITransactionInfo purchase(Dictionary<string, string> extra_metrics = null)
    {
        // Setup the additional metrics
        Dictionary<string, string> additional_metrics = new Dictionary<string, string>
                                                         {
                                                             {"offer", Name}
                                                         };
        if (extra_metrics != null)
        {
            // Caller metrics are merged in, but keys that are already present are skipped, so a
            // caller's own "offer" entry never replaces Name.
            foreach (var metric in extra_metrics)
            {
                if (additional_metrics.ContainsKey(metric.Key))
                    continue;
                additional_metrics.Add(metric.Key, metric.Value);
            }
        }

        // The initiation metric is sent before any checks, so a rejected purchase records both
        // PurchaseInitiated and PurchaseFailed.
        Metrics.track_event(new MetricEventData
                            (
                                "PurchaseInitiated",
                                "Monetization",
                                "IAP",
                                additional_metrics
                            ));

        if (String.IsNullOrEmpty(m_offer_id))
        {
            string error = "No offer ID found for IAPOffer " + Name;
            // The caller's original extra_metrics are passed on rather than the merged set,
            // because invoke_purchase_failed_event adds the offer name itself.
            invoke_purchase_failed_event(error, extra_metrics);
            return null;
        }

        if (!available_for_purchase())
        {
            string error = "Offer " + Name + " ID " + OfferID + " unavailable for purchase";
            invoke_purchase_failed_event(error, extra_metrics);
            return null;
        }

        ITransactionInfo transaction_info = m_iap_platform.make_purchase(this, extra_metrics);

        // The coroutine runs on this component, so it stops if the offer's GameObject is disabled
        // or destroyed before the transaction ends.
        StartCoroutine(purchase_coroutine(transaction_info));

        return transaction_info;
    }

    private IEnumerator purchase_coroutine(ITransactionInfo info)
    {
        // Checked once per end of frame; any final status other than Successful is treated as a
        // failure.
        while (info.Status == TransactionResult.Ongoing)
        {
            yield return new WaitForEndOfFrame();
        }

        if (info.Status == TransactionResult.Successful)
        {
            unlock();
            invoke_purchase_successful_event();
        }
        else
        {
            invoke_purchase_failed_event(info.Error, info.AdditionalMetrics);
        }
    }

    private void unlock()
    {
        foreach (var action in m_offer_actions)
        {
            action.unlock_from_purchase();
        }
    }

    /// <summary>
    /// True when at least one action is an IAPOfferActionEntitlement; the check uses as, so
    /// subclasses count too.
    /// </summary>
    public bool has_entitlements()
    {
        foreach (var action in m_offer_actions)
        {
            IAPOfferActionEntitlement entitlement = action as IAPOfferActionEntitlement;
            if (entitlement != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Calls unlock_from_update instead of unlock_from_purchase, and touches only entitlement
    /// actions, so consumables are not granted here.
    /// </summary>
    public void unlock_entitlements()
    {
        foreach (var action in m_offer_actions)
        {
            IAPOfferActionEntitlement entitlement = action as IAPOfferActionEntitlement;
            if (entitlement != null)
            {
                entitlement.unlock_from_update();
            }
        }
    }

    private void invoke_purchase_successful_event()
    {
        if (on_purchase_successful_event != null)
        {
            on_purchase_successful_event(this);
        }
    }

    private void invoke_purchase_failed_event(string error, Dictionary<string, string> extra_metrics)
    {
        Dictionary<string, string> additional_metrics = new Dictionary<string, string>
                                                         {
                                                             {"reason", error},
                                                             {"offer", Name}
                                                         };
        // The existing "reason" and "offer" keys win over any caller metric with the same name.
        if (extra_metrics != null)
        {
            foreach (var metric in extra_metrics)
            {
                if (additional_metrics.ContainsKey(metric.Key))
                    continue;
                additional_metrics.Add(metric.Key, metric.Value);
            }
        }

        Metrics.track_event(new MetricEventData
                            (
                                "PurchaseFailed",
                                "Monetization",
                                "IAP",
                                additional_metrics
                            ));

        if (on_purchase_failed_event != null)
        {
            on_purchase_failed_event(this, error);
        }
    }

    /// <summary>
    /// An offer is buyable only if it is enabled and every action's can_purchase agrees; with no
    /// actions, only the enabled flag matters.
    /// </summary>
    public bool available_for_purchase()
    {
        if (OfferEnabled == false)
            return false;

        foreach (var action in m_offer_actions)
        {
            if (action.can_purchase() == false)
                return false;
        }

        return true;
    }

    public Dictionary<string, int> get_consumable_info()
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        foreach (var action in m_offer_actions)
        {
            string attribute_name = action.get_attribute_name();
            int num_consumables = action.get_num_consumables();

            // Counts for the same attribute are summed, and a zero count is skipped only when it
            // would create a new key. For example, actions (gems,0), (gems,5), (gems,0) give
            // gems=5, while (gems,0) alone gives no entry.
            int current_value = 0;

            if (result.TryGetValue(attribute_name, out current_value))
            {
                current_value += num_consumables;
                result[attribute_name] = current_value;
            }
            else
            {
                if (num_consumables == 0)
                    continue;

                result.Add(attribute_name, num_consumables);
            }
        }

        return result;
    }

    public Dictionary<string, List<string>> get_entitlement_info()
    {
        Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
        foreach (var action in m_offer_actions)
        {
            string attribute_name = action.get_attribute_name();
            string entitlement_description = action.get_entitlement_description();

            List<string> new_entitlements = null;
            // Descriptions are grouped by attribute; an empty description is dropped only when it
            // would start a new list, so once an attribute has a list, later empty descriptions
            // are appended as they are.
            if (result.TryGetValue(attribute_name, out new_entitlements))
            {
                new_entitlements.Add(entitlement_description);
            }
            else
            {
                if (string.IsNullOrEmpty(entitlement_description))
                    continue;

                new_entitlements = new List<string>();
                new_entitlements.Add(entitlement_description);
                result.Add(attribute_name, new_entitlements);
            }
        }

        return result;
    }
}
