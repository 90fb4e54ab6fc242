using UnityEngine;

public class Chat : MonoBehaviour {
	//true while the player types a chat line
	public bool OnInput;
}
