using UnityEngine;

//an enemy's speech bubble, drawn by the UI camera
public class AIDialogUIFX : MonoBehaviour {
	public void Init(Transform follow, string text, Camera uiCamera) {
	}
}
