using UnityEngine;

//coins flying from a world position to the HUD's cash counter
public class CoinUIFX : MonoBehaviour {
	public void Init(Vector3 worldPos, int coins, Camera uiCamera) {
	}
}
