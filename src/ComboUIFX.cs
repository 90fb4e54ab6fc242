using UnityEngine;

//a combo pop-up ("+N", the TextMesh on this object) at a world position
public class ComboUIFX : MonoBehaviour {
	public float lifeTime = 1f;
	//how far it rises, in the HUD's units
	public float rise = 0.5f;

	//uiCamera: the HUD's camera (UIManager's)
	public void Init(Vector3 worldPos, string text, Camera uiCamera) {
		//the place on the screen, at the combo counter's depth and facing
		Transform counter = uiCamera.GetComponent<UIManager>().comboText.transform;
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		screenPos.z = uiCamera.WorldToScreenPoint(counter.position).z;
		transform.position = uiCamera.ScreenToWorldPoint(screenPos);
		transform.rotation = counter.rotation;
		GetComponent<TextMesh>().text = text;

		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(gameObject, iTween.Hash("position", transform.position + uiCamera.transform.up * rise, "time", lifeTime, "easetype", iTween.EaseType.easeOutExpo));
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", lifeTime / 2, "delay", lifeTime / 2));
		Destroy(gameObject, lifeTime);
	}
}
