using UnityEngine;

//an object that a melee hit activates: a clicker of a click objective (CheckPoint/Objects/ClickerN)
public class ObjectToClick : MonoBehaviour {
	//the checkpoint counts it once (on the server) and disables it on every machine
	public void Action(){
		transform.parent.parent.GetComponent<CheckPoint>().ObjectClicked(gameObject);
	}
}
