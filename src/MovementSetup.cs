using UnityEngine;

//an enemy's movement settings (AIControl.movementSetup)
[System.Serializable]
public class MovementSetup {
	//detection radius
	public float AggroDistance;
	//detection radius once the enemy has been hit
	public float OptionnalAggroDistOnceHit;
	//fighting distance
	public float ContactDistance;
	//flying unit
	public bool aero;
	//approach from the side
	public bool flank;
	public float changePositionOnContactDelayMin;
	public float changePositionOnContactDelayMax;
	//seconds between dodge rolls, 0 = never
	public float rollDelay;
	//pause after attacking
	public float moveDelayAfterShooting;
	//leash distance from the start position
	public float maxCampDistance;
	//sprint between contacts
	public bool drunkSpeedBoost;
	//wander when idle
	public bool roam;
	public float roamDelayMin;
	public float roamDelayMax;
	public float roamDistance;
}
