using UnityEngine;

//moves the player's CharacterController (a C# port of the Standard Assets' CharacterMotor)
public class CharacterMotorC : MonoBehaviour {

	[System.Serializable]
	public class CharacterMotorMovement {
		public float maxForwardSpeed = 6f;
		public float gravity = 20f;
		public float maxFallSpeed = 20f;
	}

	public CharacterMotorMovement movement = new CharacterMotorMovement();
	//wanted direction of movement, length 0-1
	public Vector3 inputMoveDirection;

	CharacterController controller;
	float fallSpeed;

	void Awake() {
		controller = GetComponent<CharacterController>();
	}

	void Update() {
		if(controller.isGrounded){
			fallSpeed = 0;
		}
		else{
			fallSpeed = Mathf.Min(fallSpeed + movement.gravity*Time.deltaTime, movement.maxFallSpeed);
		}
		Vector3 velocity = inputMoveDirection*movement.maxForwardSpeed;
		velocity.y = -fallSpeed;
		controller.Move(velocity*Time.deltaTime);
	}
}
