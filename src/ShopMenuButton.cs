/*
 * Drives one shop menu row, switching its text meshes between grayed-out and unbuyable, owned, and
 * buyable looks, and placing an item image at a marker.
 */
using UnityEngine;

public class ShopMenuButton : MonoBehaviour {
	
	public TextMesh tile;
	public TextMesh description;
	public TextMesh price;
	public TextMesh quantity;
	public TextMesh buy;
	public bool unavailable;
	
	public GameObject img;
	public ShopItem shopItem;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void SetUnavailable(){
		tile.renderer.material.color = Color.gray;
		description.renderer.material.color = Color.gray;
		price.renderer.material.color = Color.gray;
		quantity.renderer.material.color = Color.gray;
		buy.gameObject.SetActive(false);
		unavailable = true;
	}
	public void SetBought(){
		price.gameObject.SetActive(false);
		// Buy hides once quantity reaches max, e.g. 3 of 3, or when packSize is 0.
		if(shopItem.quantity >= shopItem.max || shopItem.packSize == 0){
			buy.gameObject.SetActive(false);
		}
		quantity.text = "Owned";
		quantity.renderer.material.color = Color.green;
	}
	public void setImage(GameObject g){
		// The image takes the img marker's position and becomes this row's child, so it moves with
		// the row.
		g.transform.position = img.transform.position;
		g.transform.parent = gameObject.transform;	
		g.SetActive(true);
	}
	public void SetBuyAble(){
		tile.renderer.material.color = Color.white;
		description.renderer.material.color = Color.white;
		price.renderer.material.color = Color.white;
		quantity.renderer.material.color = Color.white;
		if(shopItem.bought){
			quantity.renderer.material.color = Color.green;
		}
		price.gameObject.SetActive(true);
		buy.gameObject.SetActive(true);
		buy.text = "BUY";
		buy.collider.enabled = true;
		// This runs after buy is activated, so an item at its max still ends hidden.
		if(shopItem.quantity >= shopItem.max){
			buy.gameObject.SetActive(false);
		}
	}
}
