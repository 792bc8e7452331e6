/*
 * Holds one revenue event: an amount in cents, a transaction type (Direct unless given) and
 * optional extra data. Metrics.track_event sends it, with the type in lower case as "tu" and the
 * data as JSON.
 */
using System.Collections.Generic;

public class RevenueEventData
{
    public RevenueEventData(int revenue_amount_in_cents)
        : this(revenue_amount_in_cents, RevenueTransactionType.Direct, null)
    { }
    public RevenueEventData(int revenue_amount_in_cents, RevenueTransactionType transaction_type)
        : this(revenue_amount_in_cents, transaction_type, null)
    { }
    public RevenueEventData(int revenue_amount_in_cents, RevenueTransactionType transaction_type, Dictionary<string, string> additional_data)
    {
        RevenueAmount = revenue_amount_in_cents;
        RevenueType = transaction_type;
        AdditionalData = additional_data;
    }

    public int RevenueAmount
    {
        get { return m_revenue_amount; }
        // Values of zero or less are ignored and the previous amount is kept, so new
        // RevenueEventData(-5) keeps the starting amount of 0.
        set
        {
            if (value > 0)
            {
                m_revenue_amount = value;
            }
        }
    }
    public RevenueTransactionType RevenueType
    {
        get { return m_transaction_type; }
        set { m_transaction_type = value; }
    }
    public Dictionary<string, string> AdditionalData
    {
        get { return m_additional_data; }
        set { m_additional_data = value; }
    }

    int m_revenue_amount;
    RevenueTransactionType m_transaction_type;
    Dictionary<string, string> m_additional_data;
}
