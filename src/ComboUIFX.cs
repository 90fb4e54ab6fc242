using UnityEngine;

//a combo pop-up ("+N") at a world position
public class ComboUIFX : MonoBehaviour {
	public void Init(Vector3 worldPos, string text, Camera uiCamera) {
	}
}
