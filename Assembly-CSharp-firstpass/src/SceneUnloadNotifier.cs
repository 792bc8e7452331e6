/*
 * Static relay: on_scene_unload raises OnSceneUnloadEvent for every subscriber, or does nothing
 * when there are none.
 */
using System;

public class SceneUnloadNotifier
{
	public static event Action OnSceneUnloadEvent;
	
	public static void on_scene_unload()
	{
		if(OnSceneUnloadEvent != null)
		{
			OnSceneUnloadEvent();
		}			
	}
}
