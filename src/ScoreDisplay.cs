using UnityEngine;

//the HUD's score
public class ScoreDisplay : MonoBehaviour {
	//vanish: the score went down
	public void Display(string score, bool vanish) {
	}

	//the checkpoint flourish
	public void CheckPoint() {
	}
}
