using UnityEngine;

[System.Serializable]
public class RenderQueueSetter : MonoBehaviour {
	//want your renderqueue in the 2000s, 3000s, 4000s or 5000s. Depending on when you think it should come up. or usually use 4000 or 5000
	public int m_my_renderqueue;
	
	public RenderQueueSetter() {
		m_my_renderqueue = 5000;
	}
	// Use this for initialization
	public void Start () {
		if(renderer && renderer.material)
			renderer.material.renderQueue = m_my_renderqueue;
		else
			Debug.LogError(gameObject.name + " no renderer or material to set renderqueue");
	}
}
