using UnityEngine;

public class Plow : MonoBehaviour {

	private Transform TRANSFORM;
	private Rigidbody RIGIDBODY;
	//the max back and forward
	[SerializeField]
	private float MAX_FOWARD = 0.97f;
	[SerializeField]
	private float MAX_BACK = 2.09f;

	//the speed to move the plow by
	[SerializeField]
	private float SPEED = 0.55f;


	private float m_movement_direction = 1;
	private float FORWARD_SPEED_MID = -1.0f;
	private float BACK_SPEED_MOD = 1.15f;


	private int m_wait_frames = 0;

	public virtual void  Awake (){
		GameState.plow_script = this;
	}
	
	public virtual float Get_Movement_Direction (){
		return m_movement_direction;
	}
	
	public virtual void  Start (){
		m_movement_direction = BACK_SPEED_MOD;

		RIGIDBODY = (rigidbody as Rigidbody);
		TRANSFORM = transform;

		if(GameState.m_machine_is_locked){
			SPEED = 0;
		}else{
			SPEED = SPEED/(float)GameState.unpaused_game_speed;
		}
		RIGIDBODY.useConeFriction = false;
	}
	
	public virtual void  FixedUpdate (){
		//speed the rigidbody moves at
		float speed = Time.deltaTime * SPEED ;

		//temp wait frames variables to determine when plow moves at lower frame rates
		//there's a bug when frame rate drops where the plow movement randomly switches direction
		if(m_wait_frames > 0){
			m_wait_frames --;
		} else {
			//take the rigidbody current position
			Vector3 rb_pos = TRANSFORM.position;

			//change the rigid body position and add movement in the forward and backward direction
			RIGIDBODY.MovePosition(rb_pos + new Vector3(0 , 0 ,speed * m_movement_direction));

			//get the current position of the plow
			Vector3 pos = TRANSFORM.position;
			//if the plow is more or less than the max and min forward and back then switch the movement to the plow
			if(m_movement_direction == FORWARD_SPEED_MID && pos.z <= MAX_FOWARD){
				m_movement_direction = BACK_SPEED_MOD;
			}else if(m_movement_direction == BACK_SPEED_MOD && pos.z >= MAX_BACK){
				m_movement_direction = FORWARD_SPEED_MID;
				m_wait_frames = 4;
			}
		}
		
	}
}
