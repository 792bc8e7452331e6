/// <summary>
/// Sets one render queue value on the material of every renderer listed in RENDERERS.
/// </summary>
[System.Serializable]
public class Multipart_Prize : UnityEngine.MonoBehaviour
{
    public UnityEngine.Renderer[] RENDERERS;
    
    public Multipart_Prize()
    {
    }
    
    public virtual void Set_RenderQueues(int queue_value)
    {
        {
            for (int i = 0; i < UnityScript.Lang.Extensions.get_length(RENDERERS); i++)
            {
                // Reading .material gives the renderer its own material instance, so the shared
                // material is left unchanged.
                RENDERERS[i].material.renderQueue = queue_value;
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
