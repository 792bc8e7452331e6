/// <summary>
/// Holds Inspector-assigned references to coin drop objects, the main floor collider and the plow
/// object.
/// </summary>
[System.Serializable]
public class MachineCollisionHandler : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject[] m_coin_drop_objects;
    public UnityEngine.GameObject m_main_floor_collider;
    public UnityEngine.GameObject m_plow_object;
    
    public MachineCollisionHandler()
    {
    }
    
    public virtual void Main()
    {
    }
}
