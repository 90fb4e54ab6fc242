using UnityEngine;

//refills the potions on a melee hit (Shot gives them), then is spent
public class BombCrate : MonoBehaviour {
	//the bombs shown in the crate
	public GameObject bombs;

	public void Desactivate(){
		collider.enabled = false;
		bombs.SetActive(false);
		audio.Play();
	}
}
