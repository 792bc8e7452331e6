/*
 * Empty component that adds no behavior beyond being a MonoBehaviour.
 */
using UnityEngine;

[System.Serializable]
public class Automations : MonoBehaviour {
}
