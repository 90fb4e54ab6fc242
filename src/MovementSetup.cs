using UnityEngine;

//an enemy's movement settings (AIControl.movementSetup)
[System.Serializable]
public class MovementSetup {
	//detection radius
	public float AggroDistance = 15f;
	//detection radius once the enemy has been hit (0 = unchanged)
	public float OptionnalAggroDistOnceHit = 0f;
	//fighting distance
	public float ContactDistance = 8f;
	//flying unit
	public bool aero;
	//approach from the side
	public bool flank;
	//seconds at contact before moving to another spot
	public float changePositionOnContactDelayMin = 2f;
	public float changePositionOnContactDelayMax = 5f;
	//seconds between dodge rolls, 0 = never
	public float rollDelay = 0f;
	//pause after attacking
	public float moveDelayAfterShooting = 0f;
	//leash distance from the start position
	public float maxCampDistance = 30f;
	//sprint between contacts
	public bool drunkSpeedBoost;
	//wander when idle
	public bool roam;
	public float roamDelayMin = 3f;
	public float roamDelayMax = 6f;
	public float roamDistance = 5f;
}
