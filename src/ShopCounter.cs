using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//a counter of the level that the local player's melee opens: the item shop (ItemManager, on the GameManager) or the
//upgrade shop (GameManager.shop). Its screen is a child of the shop screen (UIManager.shopUI) and the only one shown
//while it is open; UIManager.HideShop (the shops' quit) closes it
public class ShopCounter : MonoBehaviour {
	//the shop's screen: the ShopNavigation's object for the upgrade shop
	public GameObject screen;

	GameManager gameMgr;

	void OnTriggerEnter(Collider other) {
		Shot shot = other.GetComponent<Shot>();
		if(!shot || !shot.isMelee || (shot.side != "Player" && shot.side != "InactivePlayer")){
			return;
		}
		gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		//the local player's hit: his melee strikes just in front of him
		if(Vector3.Distance(other.transform.position, gameMgr.selfPlayer.transform.position) > 2f || gameMgr.uimgr.shopUI.activeSelf){
			return;
		}
		StartCoroutine("Open");
	}

	IEnumerator Open() {
		List<GameObject> others = new List<GameObject>();
		foreach(Transform t in gameMgr.uimgr.shopUI.transform){
			if(t.gameObject != screen && t.gameObject.activeSelf){
				t.gameObject.SetActive(false);
				others.Add(t.gameObject);
			}
		}
		screen.SetActive(true);
		gameMgr.uimgr.DisplayShop();
		if(screen != gameMgr.shop.gameObject){
			gameMgr.GetComponent<ItemManager>().inShop = true;
			gameMgr.GetComponent<ItemManager>().SetMenu();
		}
		while(gameMgr.uimgr.shopUI.activeSelf){
			yield return null;
		}
		screen.SetActive(false);
		foreach(GameObject g in others){
			g.SetActive(true);
		}
	}
}
