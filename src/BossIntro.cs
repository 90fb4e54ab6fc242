using UnityEngine;

//the boss title card
public class BossIntro : MonoBehaviour {
	//a title card is showing
	public bool running;

	public void FadeAll() {
	}
}
