using UnityEngine;

//an item of the category shop
[System.Serializable]
public class ShopItem {
	public string name;
	public string description;
	//owned (for a weapon or an ammo type: owned or selected)
	public bool bought;
	public int price;
	//units added by one purchase, 0 = a one-time item
	public int packSize;
	//units held
	public int quantity;
	//stock cap (a weapon's: its max carried ammo, +100 a belt); only two items set it, so the default can't be 0
	public int max = 100;
	//the item that must be owned first (null = none)
	public ShopItem prereq;
}
