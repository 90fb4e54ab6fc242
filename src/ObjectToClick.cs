using UnityEngine;

//an object that a melee hit activates: a clicker of a click objective (CheckPoint/Objects/ClickerN), or a lever
//that sends its message to its target (the shutters' lever: GameManager, "toggleVolet")
public class ObjectToClick : MonoBehaviour {
	public GameObject target;
	public string message;

	//the checkpoint counts it once (on the server) and disables it on every machine
	public void Action(){
		if(target){
			target.SendMessage(message);
			return;
		}
		transform.parent.parent.GetComponent<CheckPoint>().ObjectClicked(gameObject);
	}
}
