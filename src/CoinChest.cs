using UnityEngine;

//opened by a melee hit: coins fly out, away from the kick, for the players to pick up
//every machine simulates the kick: each drops its own coins, as CharController.DropCoin does
public class CoinChest : MonoBehaviour {
	//the pick-up tagged "coin" that CharController.DropCoin drops
	public GameObject coinPrefab;
	public int nCoins = 10;

	bool opened = false;

	//origin = where the hit came from
	public void Action(Vector3 origin){
		if(opened){
			return;
		}
		opened = true;
		animation.Play();
		audio.Play();

		Vector3 away = transform.position - origin;
		away.y = 0;
		away.Normalize();
		for(int i = 0; i < nCoins; i++){
			Vector3 start = transform.position + Vector3.up;
			Vector2 r = Random.insideUnitCircle;
			Vector3 land = transform.position + away * Random.Range(1.5f, 3f) + new Vector3(r.x, 0.5f, r.y);
			Vector3 top = (start + land) / 2 + Vector3.up * 2;
			GameObject coin = Instantiate(coinPrefab, start, Quaternion.identity) as GameObject;
			iTween.MoveTo(coin, iTween.Hash("path", new Vector3[] {start, top, land}, "time", Random.Range(0.5f, 0.8f), "easetype", iTween.EaseType.linear));
		}
	}
}
