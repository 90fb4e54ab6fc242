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
		heartIcon.SetActive(heart);
		donzelleIcon.SetActive(donzelle);
		whiteflagIcon.SetActive(whiteflag);
		if(points > 0) {
			GetComponent<TextMesh>().text = "+" + points.ToString();
		} else {
			GetComponent<TextMesh>().text = string.Empty;
		}

		Pop(gameObject, worldPos, uiCamera.GetComponent<UIManager>().scoreDisplay.transform, uiCamera, 0.3f, lifeTime, rise);
	}

	//a HUD pop-up over a world position, at a counter's depth and facing: it pops, rises, fades and goes
	public static void Pop(GameObject fx, Vector3 worldPos, Transform counter, Camera uiCamera, float popTime, float lifeTime, float rise) {
		fx.transform.position = OnHUD(worldPos, counter.position, uiCamera);
		fx.transform.rotation = counter.rotation;
		iTween.ScaleFrom(fx, iTween.Hash("scale", Vector3.zero, "time", popTime, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(fx, iTween.Hash("position", fx.transform.position + uiCamera.transform.up * rise, "time", lifeTime, "easetype", iTween.EaseType.easeOutExpo));
		iTween.FadeTo(fx, iTween.Hash("alpha", 0, "time", lifeTime / 2, "delay", lifeTime / 2));
		Destroy(fx, lifeTime);
	}

	//where a world position shows on the HUD, at the depth of a point of the HUD
	public static Vector3 OnHUD(Vector3 worldPos, Vector3 depthOf, Camera uiCamera) {
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		screenPos.z = uiCamera.WorldToScreenPoint(depthOf).z;
		return uiCamera.ScreenToWorldPoint(screenPos);
	}
}
