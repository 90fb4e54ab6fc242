using UnityEngine;

//the boss title card: shows (fading in) when its object is activated, fades out after showTime or at FadeAll
public class BossIntro : MonoBehaviour {
	//a title card is showing (UIManager shows it again when the HUD comes back)
	public bool running;
	public float showTime = 4f;
	public float fadeTime = 0.5f;
	//the boss's name, title and intro line
	public TextMesh nameText;
	public TextMesh tagText;
	public TextMesh introText;

	//shows the card of a boss (its DoBossIntro)
	public void Show(string bossName, string tag, string intro) {
		nameText.text = bossName;
		tagText.text = tag;
		introText.text = intro;
		//the previous card is fading out: its hide is cancelled and this one fades in
		if(gameObject.activeInHierarchy && !running) {
			OnEnable();
		}
		gameObject.SetActive(true);
	}

	void OnEnable() {
		if(running) {
			return;
		}
		running = true;
		iTween.Stop(gameObject);
		foreach(Renderer r in GetComponentsInChildren<Renderer>()) {
			Color c = r.material.color;
			c.a = 0;
			r.material.color = c;
		}
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "time", fadeTime));
		Invoke("FadeAll", showTime);
	}

	public void FadeAll() {
		CancelInvoke("FadeAll");
		running = false;
		//hidden with the HUD: stays hidden
		if(gameObject.activeInHierarchy) {
			iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", fadeTime, "oncomplete", "Hide"));
		}
	}

	private void Hide() {
		gameObject.SetActive(false);
	}
}
