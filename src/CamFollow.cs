using UnityEngine;

//the main camera follows its target from above
public class CamFollow : MonoBehaviour {
	public Transform target;
	public float height;
	//the player's transform, kept while the camera travels to a boss
	public Transform selfPlayerTransform;

	//1 high, 2 right, 3 left (custom game camera)
	public void SetCamRot(int mode, UIManager uimgr) {
	}

	public void StartShake(float intensity, float duration) {
	}

	//travels to the boss (changes target)
	public void DoTraveling(Transform boss) {
	}
}
