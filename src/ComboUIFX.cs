using UnityEngine;

//a combo pop-up ("+N", the TextMesh on this object) at a world position
public class ComboUIFX : MonoBehaviour {
	public float lifeTime = 1f;
	//how far it rises, in the HUD's units
	public float rise = 0.5f;

	//uiCamera: the HUD's camera (UIManager's)
	public void Init(Vector3 worldPos, string text, Camera uiCamera) {
		GetComponent<TextMesh>().text = text;
		ScoreUIFX.Pop(gameObject, worldPos, uiCamera.GetComponent<UIManager>().comboText.transform, uiCamera, 0.2f, lifeTime, rise);
	}
}
