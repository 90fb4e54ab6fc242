/*
 * Sets this object's Shop as the game manager's current shop and displays it, or removes the
 * object across the legacy network.
 */
using UnityEngine;

public class ShopClicker : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	void DisableUpdatePos(){
		GetComponent<NavMeshAgent>().updatePosition = false;
	}
	public void Action () {
		GameManager gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		gameMgr.currentShop = gameObject.GetComponent<Shop>();
		gameObject.GetComponent<Shop>().DisplayShop(gameMgr);
	}
	public void DestroyThis(){
		// Clears buffered calls first so they aren't replayed.
		Network.RemoveRPCs(networkView.viewID);
		Network.Destroy(this.gameObject);
	}
	
}
