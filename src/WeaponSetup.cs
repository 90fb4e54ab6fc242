using UnityEngine;

//an enemy's weapon settings (AIControl.weaponSetup)
[System.Serializable]
public class WeaponSetup {
	//the index given to CharController.SelectWeapon: 0 none (melee), 1 revolver, 2 rifle, 3 shotgun
	public enum WeaponToUse {none, revolver, rifle, shotgun}

	public WeaponToUse weaponToUse = WeaponToUse.revolver;
	//magazine size
	public int ammo = 6;
	//seconds between shots (> 0, melee too)
	public float shootCadence = 2f;
	//seconds
	public float reloadTime = 2f;
	//aim spread radius
	public float randomAimRange = 1f;
	//turret volley
	public bool barrageShoot;
	//charge-up effect before a special attack
	public ParticleSystem chargeFX;
}
