using UnityEngine;

public class PlayerSkills : MonoBehaviour {
	public float playerMoveSpeed;
	//seconds to recharge a roll
	public float playerRollSpeed;
	//seconds to revive a teammate
	public float playerRezSpeed;

	public float revolverSpeed;
	public float revolverReload;
	public float revolverDistance;

	public float rifleDamage;
	public float rifleReload;
	public float rifleDistance;
	public bool riflePierce;

	public float shotgunCapacity;
	public float shotgunSpread;
	public float shotgunDistance;
	public bool shotgunSlug;

	//back to the values before the weapon's stats are applied
	public void ResetSkills() {
	}
}
