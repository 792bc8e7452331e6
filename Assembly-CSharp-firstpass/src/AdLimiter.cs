/*
 * Defines rules that decide whether an ad may be shown. Rules are grouped per placement in
 * AdLimiterSet and combined with a global set. should_show asks every limiter in the set, and
 * every global limiter unless a local one ignores globals, and allows the ad only if all of them
 * agree. After a display, shown records it on the same limiters. Skip and MaxPerPeriod change
 * state inside should_show, so call order matters. Limiters read their settings from a Hashtable
 * whose numbers must be boxed doubles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdLimiterSet
{
    public AdLimiterSet()
    {

    }

    //----------------------------------------------------------------------------------------------
    public void add_limiter(AdLimiter limiter_in)
    {
        m_list_limiters.Add(limiter_in);
    }

    //----------------------------------------------------------------------------------------------
    public bool should_show(AdLimiterSet global_set)
    {
        // Every limiter's should_show is called even after one has said no, because Skip counts
        // requests and MaxPerPeriod prunes its list inside that call, and stopping early would
        // change their state. A single local limiter that ignores globals drops the whole global
        // set.
        bool ignore_globals = false;
        bool ret_val = true;

        foreach(AdLimiter limiter in m_list_limiters)
        {
            if(limiter.should_ignore_global())
            {
                ignore_globals = true;
            }

            if(!limiter.should_show())
            {
                ret_val = false;
            }
        }

        if(!ignore_globals)
        {
            // global_set must be non-null here. It is read only when no local limiter ignores
            // globals.
            foreach(AdLimiter limiter in global_set.m_list_limiters)
            {
                if(!limiter.should_show())
                {
                    ret_val = false;
                }
            }
        }

        return ret_val;
    }

    //----------------------------------------------------------------------------------------------
    public void shown(AdLimiterSet global_set)
    {
        // Picks the same sets that should_show did, so the limiters that allowed the ad are the
        // ones that record it.
        bool ignore_globals = false;

        foreach (AdLimiter limiter in m_list_limiters)
        {
            if (limiter.should_ignore_global())
            {
                ignore_globals = true;
            }

            limiter.shown();
            
        }

        if (!ignore_globals)
        {
            foreach (AdLimiter limiter in global_set.m_list_limiters)
            {
                limiter.shown();
            }
        }
    }

    //----------------------------------------------------------------------------------------------
    List<AdLimiter> m_list_limiters = new List<AdLimiter>();
}

public abstract class AdLimiter
{
    //----------------------------------------------------------------------------------------------
    public abstract void parse_parameters(Hashtable param_in);

    //----------------------------------------------------------------------------------------------
    public abstract bool should_show();

    //----------------------------------------------------------------------------------------------
    public abstract bool should_ignore_global();

    //----------------------------------------------------------------------------------------------
    public abstract void shown();
};

public class AdLimiterSkip : AdLimiter
{
    //----------------------------------------------------------------------------------------------
    public AdLimiterSkip()
    {

    }

    //----------------------------------------------------------------------------------------------
    public override void parse_parameters(Hashtable param_in)
    {
        // The value must be a boxed double; an int or an absent key throws on unboxing.
        // Convert.ToInt32 rounds to the nearest integer, with ties going to even, so 2.5 becomes
        // 2.
        m_interval = System.Convert.ToInt32((double)param_in["Interval"]);
    }

    //----------------------------------------------------------------------------------------------
    public override bool should_show()
    {
        // Each request skipped counts toward the interval, so one request in m_interval shows
        if (m_curr_count < m_interval)
        {
            ++m_curr_count;
            return false;
        }
        return true;
    }

    //----------------------------------------------------------------------------------------------
    public override bool should_ignore_global() { return false; }

    //----------------------------------------------------------------------------------------------
    public override void shown()
    {
        // Trace with m_interval 3: the first two requests move the count 1→2→3 and return false,
        // and the third returns true. shown then takes the count to 4 and back down to 1. If
        // another limiter blocks that third request, shown never runs and the count stays at 3, so
        // the next request passes here again. With an interval of 1, every request passes.
        ++m_curr_count;
        if (m_curr_count > m_interval)
        {
            m_curr_count -= m_interval;
        }
    }

    //----------------------------------------------------------------------------------------------
    int m_curr_count = 1;
    int m_interval = 1;
};

public class AdLimiterTimeout : AdLimiter
{
    //----------------------------------------------------------------------------------------------
    public AdLimiterTimeout()
    {

    }

    //----------------------------------------------------------------------------------------------
    public override void parse_parameters(Hashtable param_in)
    {
        m_seconds = (float)((double)param_in["Seconds"]);
    }

    //----------------------------------------------------------------------------------------------
    public override bool should_show()
    {
        float curr_time = UnityEngine.Time.time;
        // The test is strictly greater. With 30 seconds and a show at time 100, requests pass
        // again only after 130. The last time starts at 0, so requests during the first m_seconds
        // of play are blocked as well.
        return((curr_time - m_last_shown_time) > m_seconds);
    }

    //----------------------------------------------------------------------------------------------
    public override bool should_ignore_global() { return false; }

    //----------------------------------------------------------------------------------------------
    public override void shown()
    {
        m_last_shown_time = UnityEngine.Time.time;
    }

    //----------------------------------------------------------------------------------------------
    float m_last_shown_time = 0f;
    float m_seconds = 1f;
};

public class AdLimiterMaxPerPeriod : AdLimiter
{
    //----------------------------------------------------------------------------------------------
    public AdLimiterMaxPerPeriod()
    {

    }

    //----------------------------------------------------------------------------------------------
    public override void parse_parameters(Hashtable param_in)
    {
        m_times_per_period = System.Convert.ToInt32((double)param_in["Times"]);
        m_seconds_in_period = (float)((double)param_in["Seconds"]);
    }

    //----------------------------------------------------------------------------------------------
    public override bool should_show()
    {
        float curr_time = UnityEngine.Time.time;
        
        //clean the list of viable entries
        float valid_period_start = curr_time - m_seconds_in_period;
        // Sliding window example, with 2 shows per 60 seconds and shows at 10 and 20. A request at
        // 65 keeps both entries, because the window starts at 5, so it fails. At 71 the window
        // starts at 11, the entry at 10 is dropped and the request passes. Pruning happens only
        // here.
        m_last_shown_times.RemoveAll(item => item < valid_period_start);

        return (m_last_shown_times.Count < m_times_per_period);
    }

    //----------------------------------------------------------------------------------------------
    public override bool should_ignore_global() { return false; }

    //----------------------------------------------------------------------------------------------
    public override void shown()
    {
        m_last_shown_times.Add(UnityEngine.Time.time);
    }

    //----------------------------------------------------------------------------------------------
   
    int m_times_per_period = 1;
    float m_seconds_in_period = 1f;

    /// <summary>
    /// Times of past shows, in ascending order because shown only appends Time.time.
    /// </summary>
    List<float> m_last_shown_times = new List<float>();
};

/// <summary>
/// Always allows and records nothing. Its one effect is that its set skips the global limiters in
/// both should_show and shown.
/// </summary>
public class AdLimiterIgnoreGlobal : AdLimiter
{
    //----------------------------------------------------------------------------------------------
    public AdLimiterIgnoreGlobal()
    {

    }

    //----------------------------------------------------------------------------------------------
    public override void parse_parameters(Hashtable param_in)
    {

    }

    //----------------------------------------------------------------------------------------------
    public override bool should_show()
    {
        return true;
    }

    //----------------------------------------------------------------------------------------------
    public override bool should_ignore_global() { return true; }

    //----------------------------------------------------------------------------------------------
    public override void shown()
    {

    }
};

public class AdLimiterHasInternet : AdLimiter
{
    //----------------------------------------------------------------------------------------------
    public AdLimiterHasInternet()
    {

    }

    //----------------------------------------------------------------------------------------------
    public override void parse_parameters(Hashtable param_in)
    {

    }

    //----------------------------------------------------------------------------------------------
    public override bool should_show()
    {
        // Checks connectivity on every call and keeps no state, so shown has nothing to record.
        return NetworkStateManager.isConnected;
    }

    //----------------------------------------------------------------------------------------------
    public override bool should_ignore_global() { return false; }

    //----------------------------------------------------------------------------------------------
    public override void shown()
    {

    }
};
