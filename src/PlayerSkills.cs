using UnityEngine;

public class PlayerSkills : MonoBehaviour {
	//run speed (CharacterMotorC.movement.maxForwardSpeed follows it)
	public float playerMoveSpeed = 6f;
	//seconds to recharge a roll
	public float playerRollSpeed = 2f;
	//seconds to revive a teammate
	public float playerRezSpeed = 3f;

	//bullet speed, reload seconds, range
	public float revolverSpeed = 20f;
	public float revolverReload = 1.5f;
	public float revolverDistance = 10f;

	//damage multiplier, reload seconds, range (also the camera height while the rifle is drawn)
	public float rifleDamage = 1f;
	public float rifleReload = 2f;
	public float rifleDistance = 20f;
	public bool riflePierce;

	//shells, pellets a shot, range
	public float shotgunCapacity = 8f;
	public float shotgunSpread = 5f;
	public float shotgunDistance = 6f;
	public bool shotgunSlug;

	float[] weaponBase;

	void Awake() {
		weaponBase = new float[] {revolverSpeed, revolverReload, revolverDistance, rifleDamage, rifleReload, rifleDistance, shotgunCapacity, shotgunSpread, shotgunDistance};
	}

	//the local player gets back what he bought in the upgrade shop (saved as stat_1..stat_17)
	void Start() {
		if(!networkView.isMine){
			return;
		}
		ShopNavigation shop = GameObject.Find("GameManager").GetComponent<GameManager>().shop;
		for(int n = 1; n <= 17; n++){
			if(PlayerPrefs.GetInt("stat_" + n) > 0){
				shop.ForceSetStat(n, PlayerPrefs.GetInt("stat_" + n));
			}
		}
	}

	//back to the values before the weapon's stats are applied
	public void ResetSkills() {
		revolverSpeed = weaponBase[0];
		revolverReload = weaponBase[1];
		revolverDistance = weaponBase[2];
		rifleDamage = weaponBase[3];
		rifleReload = weaponBase[4];
		rifleDistance = weaponBase[5];
		shotgunCapacity = weaponBase[6];
		shotgunSpread = weaponBase[7];
		shotgunDistance = weaponBase[8];
		riflePierce = false;
		shotgunSlug = false;
	}
}
