/*
 * Destroys its own GameObject in Start, so the object and its children are removed once the scene
 * begins.
 */
using System;
using UnityEngine;

[Serializable]
public class ChinaRenderQueueManager : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer CoinShopButton;
	[SerializeField]
	private MeshRenderer TicketIcon;
	public virtual void Start()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}
	public virtual void Main()
	{
	}
}
