using UnityEngine;

//moves the player's CharacterController (a C# port of the Standard Assets' CharacterMotor)
public class CharacterMotorC : MonoBehaviour {

	[System.Serializable]
	public class CharacterMotorMovement {
		public float maxForwardSpeed;
	}

	public CharacterMotorMovement movement = new CharacterMotorMovement();
	//wanted direction of movement, length 0-1
	public Vector3 inputMoveDirection;
}
