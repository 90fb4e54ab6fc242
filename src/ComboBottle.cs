using UnityEngine;

//a bottle that gives combo points when shot
public class ComboBottle : MonoBehaviour {
	//already hit: the combo point is given once
	public bool touched;

	public void Action() {
	}
}
