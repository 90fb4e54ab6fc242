using UnityEngine;

//an enemy's weapon settings (AIControl.weaponSetup)
[System.Serializable]
public class WeaponSetup {
	//the index given to CharController.SelectWeapon: 0 none (melee), 1 revolver, 2 rifle, 3 shotgun
	public enum WeaponToUse {none, revolver, rifle, shotgun}

	public WeaponToUse weaponToUse;
	//magazine size
	public int ammo;
	//seconds between shots
	public float shootCadence;
	//seconds
	public float reloadTime;
	//aim spread radius
	public float randomAimRange;
	//turret volley
	public bool barrageShoot;
	//charge-up effect before a special attack
	public ParticleSystem chargeFX;
}
