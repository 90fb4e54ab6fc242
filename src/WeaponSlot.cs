using UnityEngine;

//one weapon of CharController.weaponList (0 revolver, 1 rifle, 2 shotgun)
[System.Serializable]
public class WeaponSlot {
	//rounds in the magazine
	public int currentAmmo;
	//reserve of the special ammo (the standard ammo, type 0, never runs out)
	public int carryAmmo;
	//magazine size
	public int capacity;
	//0 standard, 1 and 2 the special ammo types
	public int currentAmmoType;
	public float reloadTime;
	public float meleeDamageMod = 1f;
	//the Shot prefab of each ammo type
	public Shot[] shots;
}
