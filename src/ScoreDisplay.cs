using UnityEngine;

//the HUD's score (the TextMesh on this object)
public class ScoreDisplay : MonoBehaviour {
	//the scale at rest, read at the first pop (Display can come before the HUD is first shown)
	private Vector3 initScale = Vector3.zero;

	//vanish: the score went down
	public void Display(string score, bool vanish) {
		GetComponent<TextMesh>().text = score;
		Pop(1.2f);
		if(vanish) {
			//the score vanishes and comes back with the lower value
			iTween.FadeFrom(gameObject, iTween.Hash("alpha", 0, "time", 0.8f));
		}
	}

	//the checkpoint flourish; UIManager shows the score again 2 s later
	public void CheckPoint() {
		if(PlayerPrefs.GetString("lang") == "fr") {
			GetComponent<TextMesh>().text = "POINT DE CONTROLE !";
		} else {
			GetComponent<TextMesh>().text = "CHECKPOINT!";
		}
		Pop(1.5f);
	}

	private void Pop(float f) {
		if(initScale == Vector3.zero) {
			initScale = transform.localScale;
		}
		iTween.Stop(gameObject);
		transform.localScale = initScale;
		//a fade cut short
		Color c = renderer.material.color;
		c.a = 1;
		renderer.material.color = c;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", initScale * f, "time", 0.15f));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", initScale, "time", 0.2f, "delay", 0.15f));
	}
}
