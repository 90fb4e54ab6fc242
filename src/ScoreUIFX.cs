using UnityEngine;

//a points pop-up at a world position, in the heart, donzelle, white-flag or plain style
public class ScoreUIFX : MonoBehaviour {
	public void Init(Vector3 worldPos, int points, Camera uiCamera, bool heart, bool donzelle, bool whiteflag) {
	}
}
