using UnityEngine;

//a points pop-up (the TextMesh on this object) at a world position, in the heart, donzelle, white-flag or plain style
public class ScoreUIFX : MonoBehaviour {
	//the style's icons (children)
	public GameObject heartIcon;
	public GameObject donzelleIcon;
	public GameObject whiteflagIcon;
	public float lifeTime = 1.2f;
	//how far it rises, in the HUD's units
	public float rise = 0.5f;

	//uiCamera: the HUD's camera (UIManager's)
	public void Init(Vector3 worldPos, int points, Camera uiCamera, bool heart, bool donzelle, bool whiteflag) {
		//the place on the screen, at the score counter's depth and facing
		Transform counter = uiCamera.GetComponent<UIManager>().scoreDisplay.transform;
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		screenPos.z = uiCamera.WorldToScreenPoint(counter.position).z;
		transform.position = uiCamera.ScreenToWorldPoint(screenPos);
		transform.rotation = counter.rotation;

		heartIcon.SetActive(heart);
		donzelleIcon.SetActive(donzelle);
		whiteflagIcon.SetActive(whiteflag);
		if(points > 0) {
			GetComponent<TextMesh>().text = "+" + points.ToString();
		} else {
			GetComponent<TextMesh>().text = string.Empty;
		}

		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(gameObject, iTween.Hash("position", transform.position + uiCamera.transform.up * rise, "time", lifeTime, "easetype", iTween.EaseType.easeOutExpo));
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", lifeTime / 2, "delay", lifeTime / 2));
		Destroy(gameObject, lifeTime);
	}
}
