/*
 * Marks its game object to survive scene loads as soon as the component wakes.
 */
using UnityEngine;

/// <summary>
/// Simple script to keep game object from being destroyed between loads. Intended for background like objects
/// that survive scene reloads.
/// </summary>
public class DoNotDestroy : MonoBehaviour {
	
	private void Awake() {
		DontDestroyOnLoad(gameObject);
	}
}
