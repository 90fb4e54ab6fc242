using UnityEngine;

//a damsel's cage, opened by a melee hit
public class DonzelleCage : MonoBehaviour {
	public CharController donzelle;

	public void Action() {
	}
}
