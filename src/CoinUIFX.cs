using UnityEngine;

//coins flying from a world position to the HUD's cash counter
public class CoinUIFX : MonoBehaviour {
	//one coin, copied for each coin
	public GameObject coinPrefab;
	public float flyTime = 0.6f;
	//between two coins
	public float interval = 0.05f;

	//uiCamera: the HUD's camera (UIManager's)
	public void Init(Vector3 worldPos, int coins, Camera uiCamera) {
		Vector3 cashPos = uiCamera.GetComponent<UIManager>().cashText.transform.position;
		//the pick-up's place on the screen, at the cash counter's depth
		transform.position = ScoreUIFX.OnHUD(worldPos, cashPos, uiCamera);

		for(int i = 0; i < coins; i++) {
			GameObject c = Instantiate(coinPrefab, transform.position + Random.insideUnitSphere * 0.2f, coinPrefab.transform.rotation) as GameObject;
			c.transform.parent = transform;
			iTween.MoveTo(c, iTween.Hash("position", cashPos, "time", flyTime, "delay", i * interval, "easetype", iTween.EaseType.easeInCubic));
		}
		Destroy(gameObject, flyTime + coins * interval);
	}
}
