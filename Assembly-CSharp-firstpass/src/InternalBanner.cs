/*
 * Shows in-house promotional banners drawn from texture atlases and opens a store page when one is
 * tapped. initialize sizes the screen and UV rectangles. enable picks a random enabled banner and
 * starts two named coroutines: one draws the current banner each frame while it is showing, and
 * one rotates to the next enabled banner after each display interval. show and hide register the
 * object as an input layer, through which a finished tap inside the banner raises the touched
 * event, logs a metric and opens the banner's URL. disable stops both coroutines, and shutdown
 * also empties the banner list.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public sealed class InternalBanner : AdWrapperBase, IBanner, IInputLayer
{
    private const string BANNER_ID = "INTERNAL_AD_BANNER";
    /// <summary>
    /// Sizes are in atlas pixels: each atlas is ATLAS_HEIGHT tall and holds NUM_BANNERS_PER_ATLAS
    /// banners of BANNER_HEIGHT, each followed by BANNER_SEPARATION.
    /// </summary>
    private const float BANNER_HEIGHT = 80f;
    private const float BANNER_WIDTH = 512f;
    private const float ATLAS_HEIGHT = 256f;
    private const float BANNER_SEPARATION = 5f;
    private const int NUM_BANNERS_PER_ATLAS = 3;

    /// <summary>
    /// Seconds between rotations; set on every enable call and re-read by update_banner before each
    /// wait.
    /// </summary>
    private float m_banner_display_time = 0;
    private bool m_ads_enabled = false;
    private bool m_is_showing = false;
    /// <summary>
    /// Index into m_banner_list of the banner being drawn and hit-tested.
    /// </summary>
    private int m_current_banner = 0;

    private float m_normalized_banner_height;
    private float m_normalized_true_height;

    private UnityEngine.GameObject m_callback_object;

    /// <summary>
    /// Backing delegate shared by the OnTouchedBannerEvent accessors and
    /// add_touched_banner_listener; invoked with the tapped banner's AppType.
    /// </summary>
    private static Action<AppType> on_touched_banner_event;
    public static event Action<AppType> OnTouchedBannerEvent
    {
        add { on_touched_banner_event += value; }
        remove { on_touched_banner_event -= value; }
    }

    private Rect m_display_rect;
    private Rect m_source_rect;

    [Serializable]
    public class Banner
    {
        public string m_name;
        /// <summary>
        /// Index into m_banner_atlas of the atlas holding this banner; its slot within that atlas
        /// is the banner's list index modulo NUM_BANNERS_PER_ATLAS.
        /// </summary>
        public int m_texture_id;
        public bool m_is_enabled;
        public AppType m_url_type;

        public Banner(string name, int texture_id, AppType type, bool enabled)
        {
            m_name = name;
            m_is_enabled = enabled;
            m_texture_id = texture_id;
            m_url_type = type;
        }
    }

    [SerializeField]
    private List<Banner> m_banner_list = new List<Banner>();

    [SerializeField]
    private List<Texture> m_banner_atlas = new List<Texture>();

    public InternalBanner()
    {
    }

    public static void add_touched_banner_listener(Action<AppType> listener)
    {
        on_touched_banner_event += listener;
    }

    bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position,  string params_in)
    {
        // "HasInternet" enables only while connected and "NoInternet" only while offline; any
        // other value skips the network check.
        if (params_in == "HasInternet")
        {
            if (!NetworkStateManager.isConnected)
            {
                return false;
            }
        }
        else if (params_in == "NoInternet")
        {
            if (NetworkStateManager.isConnected)
            {
                return false;
            }
        }

        // Set before the early return, so a repeat enable still changes the rotation interval.
        m_banner_display_time = refresh_frequency_in_sec;

        if(m_ads_enabled)
        {
            return true;
        }

        // Fails when no banner is enabled; passing this check guarantees the search loop below
        // finds one.
        if (null == m_banner_list.Find(x => x.m_is_enabled))
        {
            return false;
        }

        m_ads_enabled = true;
        System.Random rng = new System.Random();
        // Random start, then a forward walk with wraparound to the first enabled entry; e.g. with
        // 4 banners where only index 1 is enabled, a start of 3 steps to 0 and then to 1.
        m_current_banner = rng.Next(0, m_banner_list.Count);

        while (m_banner_list[m_current_banner].m_is_enabled == false)
        {
            ++m_current_banner;
            m_current_banner %= m_banner_list.Count;
        }

        // Uses the rect height computed in initialize, so initialize must run first; Top sets y to
        // Screen.height minus that height, and any other position sets it to 0.
        if (position == AdSystemBannerPosition.Top)
        {
            m_display_rect.y = Screen.height - m_display_rect.height;
        }
        else
        {
            m_display_rect.y = 0;
        }

        // Started under names that disable uses to stop them.
        CoroutineManager.Instance.start_coroutine(this, "internal_banner_display_coroutine", display_banner());
        CoroutineManager.Instance.start_coroutine(this, "internal_banner_update_coroutine", update_banner());
        return true;
    }

    void IBanner.disable()
    {
        if(!m_ads_enabled)
        {
            return;
        }

        m_ads_enabled = false;

        // Drops the input layer so taps no longer hit a banner that is no longer running.
        if(m_is_showing)
        {
            m_is_showing = false;
            InputManager.remove_input_layer(this);
        }

        CoroutineManager.Instance.stop_coroutine(this, "internal_banner_display_coroutine");
        CoroutineManager.Instance.stop_coroutine(this, "internal_banner_update_coroutine");
    }

    /// <summary>
    /// The m_is_showing guard keeps the input layer from being added twice.
    /// </summary>
    void IBanner.show()
    {
        if(!m_is_showing)
        {
            m_is_showing = true;
            InputManager.add_input_layer(this);
        }
    }

    /// <summary>
    /// The guard keeps the layer from being removed when it was never added.
    /// </summary>
    void IBanner.hide()
    {
        if(m_is_showing)
        {
            m_is_showing = false;
            InputManager.remove_input_layer(this);
        }
    }

    void IBanner.next()
    {
        bool all_disabled = null == m_banner_list.Find(x => x.m_is_enabled);
        // if this is true, then all banners are disabled and we should not consider the loop below to automatically increment the counter
        if(!all_disabled)
        {
            // Steps to the next enabled banner with wraparound; if the current banner is the only
            // enabled one, the loop comes back to it.
            do
            {
                m_current_banner = ++m_current_banner % m_banner_list.Count;
            } while(!m_banner_list[m_current_banner].m_is_enabled);
        }
    }

    bool IInputLayer.should_continue_processing(List<TouchResult> touches)
    {
        // Returning true passes the touch on to other layers; only a touch that ends inside the
        // banner rect is consumed.
        if (touches.Count < 1)
            return true;

        if (!m_display_rect.Contains(touches[0].ScreenTouchPosition))
            return true;

        if (touches[0].Phase != TouchPhase.Ended)
            return true;

        // Looked up at tap time, so the type matches the banner currently shown.
        AppType app_type = m_banner_list[m_current_banner].m_url_type;

        if (on_touched_banner_event != null)
            on_touched_banner_event.Invoke(app_type);

        Metrics.track_event(new MetricEventData(app_type.ToString(), "Ads", "InternalBannerClicked"));

        // The event and metric fire even offline; the tap is still consumed, but nothing opens.
        if (!NetworkStateManager.isConnected)
            return false;

        string url = URLData.Instance.get_url_by_app_type(app_type);

        if (!string.IsNullOrEmpty(url))
        {
            // Keeps the return from the store from starting a new session.
            SessionManager.set_start_new_session_on_resume(false);
            UtilityToolsAndroid.openMarket(url, Platforms.IsAmazon);
        }
        else
        {
        }

        return false;
    }

    #region AdWrapperBase requirements

    public override string get_identity()
    {
        return "InternalBanner";
    }

    public override void initialize(string callback_handler)
    {
        // Worked numbers: 80 / 255 ≈ 0.3137 of the atlas height per banner, and (80 + 5) / 255 ≈
        // 0.3333 per slot including the gap.
        m_normalized_banner_height = BANNER_HEIGHT / (ATLAS_HEIGHT - 1f);
        m_normalized_true_height = (BANNER_HEIGHT + BANNER_SEPARATION) / (ATLAS_HEIGHT - 1f);

        // Setup the display rect (screen space)
        m_display_rect.width = Screen.width;
        // Keeps the 512:80 aspect at full screen width; e.g. a 1080 px wide screen gives a 168.75
        // px tall banner.
        m_display_rect.height = (BANNER_HEIGHT / BANNER_WIDTH) * Screen.width;
        m_display_rect.x = 0;

        // Setup the source rect to grab the texture (UV space)
        m_source_rect = new Rect();
        m_source_rect.width = 1.0f;
        // The negative height makes the UV rect extend downward from y, which display_banner sets
        // to the top edge of the banner's slot.
        m_source_rect.height = -m_normalized_banner_height;
        m_source_rect.x = 0.0f;

        // May be null if no object has that name; update_banner checks before sending.
        m_callback_object = GameObject.Find(callback_handler);
    }

    public override void shutdown()
    {
        (this as IBanner).disable();
        // After clearing, enable returns false until the list is refilled.
        m_banner_list.Clear();
    }

    public override void enable_test_mode()
    {
    }

    public override void create_platform_banner(Hashtable value_table)
    {
    }

    public override void create_platform_interstitial(Hashtable value_table)
    {
    }

    #endregion AdWrapperBase requirements
    #region coroutines

    public IEnumerator display_banner()
    {
        while(m_ads_enabled)
        {
            // Nothing is drawn while hidden or with an empty atlas list, but the loop keeps
            // running until disable.
            if(m_is_showing && m_banner_atlas.Count > 0)
            {
                GL.PushMatrix();
                GL.LoadPixelMatrix();

                // E.g. banner index 4 sits in slot 4 % 3 = 1, so y = 0.3333 + 0.3137 ≈ 0.647 and
                // the UV rect covers about 0.333 to 0.647.
                m_source_rect.y = m_normalized_true_height * (m_current_banner % NUM_BANNERS_PER_ATLAS) + m_normalized_banner_height;
                Graphics.DrawTexture(m_display_rect, m_banner_atlas[m_banner_list[m_current_banner].m_texture_id], m_source_rect, 0, 0, 0, 0);

                GL.PopMatrix();
            }

            // Resumes after the frame is rendered, so the banner is drawn over it.
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator update_banner()
    {
        while(m_ads_enabled)
        {
            // The interval is read on each pass, so a later enable changes the next wait.
            yield return new WaitForSeconds(m_banner_display_time);

            // Rechecked because disable may have run during the wait.
            if(m_ads_enabled)
            {
                bool all_disabled = null == m_banner_list.Find(x => x.m_is_enabled);
                // if this is true, then all banners are disabled and we should not consider the loop below to automatically increment the counter
                if(!all_disabled)
                {
                    do
                    {
                        m_current_banner = ++m_current_banner % m_banner_list.Count;
                    } while(!m_banner_list[m_current_banner].m_is_enabled);
                }

                // Tells the callback object that a rotation happened; DontRequireReceiver avoids
                // an error when no object handles "closedBanner".
                if (m_callback_object != null)
                {
                    string param = "InternalBanner:";
                    m_callback_object.SendMessage("closedBanner", param, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    #endregion
}
