using UnityEngine;

//refills the potions on a melee hit, then is spent
public class BombCrate : MonoBehaviour {
	public void Desactivate() {
	}
}
