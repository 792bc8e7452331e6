using UnityEngine;

// Positions
public enum AdSystemBannerPosition
{
    Bottom,
    Top
}

/*! \brief Defines the interface for a single banner
 * 
 * */
public interface IBanner
{
    // Show/hide
    bool enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in);
    void disable();
    void show();
    void hide();
    void next();
}
