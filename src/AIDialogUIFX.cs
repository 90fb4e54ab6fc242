using UnityEngine;

//an enemy's speech bubble: the line follows the speaker on the screen, drawn by the UI camera, then fades out
public class AIDialogUIFX : MonoBehaviour {
	public TextMesh text;
	public float lifeTime = 3f;
	//above the speaker's head, in the world
	public Vector3 offset = new Vector3(0, 3, 0);
	//distance in front of the UI camera
	public float depth = 10f;

	Transform follow;
	Camera uiCamera;

	public void Init(Transform follow, string text, Camera uiCamera){
		this.follow = follow;
		this.uiCamera = uiCamera;
		this.text.text = text;
		transform.rotation = uiCamera.transform.rotation;
		Place();

		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 0.5f, "delay", lifeTime - 0.5f));
		Destroy(gameObject, lifeTime);
	}

	void LateUpdate(){
		if(follow){
			Place();
		}
	}

	void Place(){
		Vector3 screenPos = Camera.main.WorldToScreenPoint(follow.position + offset);
		screenPos.z = depth;
		transform.position = uiCamera.ScreenToWorldPoint(screenPos);
	}
}
