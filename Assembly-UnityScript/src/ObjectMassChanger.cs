[System.Serializable]
public class ObjectMassChanger : UnityEngine.MonoBehaviour {
	/// <summary>u have to set this in china scene to 5</summary>
	[UnityEngine.SerializeField]
	private float m_new_mass_of_objects_entering_cube;
	/// <summary>used to set the first scene for 0.9</summary>
	[UnityEngine.SerializeField]
	private bool m_is_first_cube;
	
	public virtual void Start() {
		// at this time we use this generic logic to ensure we didn't forget to set the mass.
		if (m_new_mass_of_objects_entering_cube == 0) {
			UnityEngine.Debug.LogError("m_new_mass_of_objects_entering_cube not set on " + this.gameObject.name);
		}
	}
	
	public virtual void OnTriggerEnter(UnityEngine.Collider other) {		
		if (other.rigidbody) {
			if (m_is_first_cube == true) {			
				if (other.rigidbody.mass != m_new_mass_of_objects_entering_cube) {
					other.rigidbody.mass = m_new_mass_of_objects_entering_cube;
				}
			} else {			
				if (other.rigidbody.mass <= m_new_mass_of_objects_entering_cube) {
					return;
				} else { 
					other.rigidbody.mass = m_new_mass_of_objects_entering_cube;
				}//if, else mass has to go down
			}//if, else this is the first cube (so we can test a second prize that is heavier for second scene)
		}//if something has a rigidbody
	}
	
	public virtual void Main() {
	}
}
