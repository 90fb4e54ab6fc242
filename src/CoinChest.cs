using UnityEngine;

//opened by a melee hit: coins fly out
public class CoinChest : MonoBehaviour {
	//origin = where the hit came from
	public void Action(Vector3 origin) {
	}
}
