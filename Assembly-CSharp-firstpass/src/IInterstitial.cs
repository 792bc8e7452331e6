/*! \brief Defines interface for a single interstitial
 * 
 * */
public interface IInterstitial
{
	// Handling the UI
    void show(string placement_alias);
    void cache(string placement_alias);
    void unpaused();
}
