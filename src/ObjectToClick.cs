using UnityEngine;

//an object that a melee hit activates
public class ObjectToClick : MonoBehaviour {
	public void Action() {
	}
}
