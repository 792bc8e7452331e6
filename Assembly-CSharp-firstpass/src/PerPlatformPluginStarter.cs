/*
 * In Awake, creates the plugin prefab for the running platform (iPhone, iPad or Android) and then
 * destroys its own object. On any other platform nothing is created.
 */
using UnityEngine;

public class PerPlatformPluginStarter : MonoBehaviour
{
	public GameObject iPhoneFree;
	public GameObject iPadFree;
	public GameObject Android;
	
	void Awake()
	{
		if(Platforms.platform == Platform.iPhone)
		{
            Instantiate(iPhoneFree);
		}
		else if(Platforms.platform == Platform.iPad)
		{
            Instantiate(iPadFree);
		}
		else if(Platforms.platform == Platform.Android)
		{
            Instantiate(Android);
		}
        Destroy(gameObject);
	}
}
