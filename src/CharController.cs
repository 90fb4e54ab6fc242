using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharController : MonoBehaviour {

	//HUD events (UIManager subscribes to them)
	public delegate void UIEventHandler1(int hp);
	public static event UIEventHandler1 onHpChange;
	//boss HP, boss max HP, start = first announcement (shows the bar), boss name
	public delegate void UIEventHandler2(int hp, int baseHP, bool start, string name);
	public static event UIEventHandler2 onHpBossChange;
	//ammo in clip, clip capacity, time, carried ammo (-1 = infinite), weapon (1 revolver, 2 rifle, 3 shotgun), ammo type (0..2)
	public delegate void UIEventHandler3(int ammo, int capacity, float time, int carry, int weapon, int ammoType);
	public static event UIEventHandler3 onShoot;
	//reload progress text, "" when the reload is done
	public delegate void UIEventHandler4(string t);
	public static event UIEventHandler4 onReload;
	//weapon holstered
	public delegate void UIEventHandler5();
	public static event UIEventHandler5 onNoWeapon;
	//non-empty message = died, "" = respawned or revived
	public delegate void UIEventHandler6(string t, bool showCamMsg);
	public static event UIEventHandler6 onDeath;
	//total cash, world position of the pick-up (Vector3.zero = no FX), number of coins
	public delegate void UIEventHandler7(int cash, Vector3 pos, int coins);
	public static event UIEventHandler7 onCash;
	public delegate void UIEventHandler8(int n);
	public static event UIEventHandler8 onHPPotion;
	public delegate void UIEventHandler9(int n);
	public static event UIEventHandler9 onFXPotion;

	public Animator anim;
	//the model root (Bip001 skeleton, Animator)
	public GameObject thisObject;
	public Marker markerScript;
	public PlayerSkills pSkills;
	//the boss logic on this character (null for others)
	public BossAIScript bossAIScript;
	//the spawner that owns this character; adds inherit the boss's
	public SpawnManager spawnManager;

	public bool AI;
	public bool isAddCreature;
	public bool isCanon;
	public bool isStarShoot;
	public bool isGatling;
	public bool isAero;
	public bool noIK;
	public bool specialKamikazeAchievement;

	public int hitPoints;
	public int baseHP;
	public int AIextraLife;
	public bool canNotDie;
	public bool dead;
	public bool emoting;
	//stunned by a stopEffect shot
	public bool stoppedEffect;
	public bool rolling;
	public bool lucky;
	public bool hasShield;
	public int shieldHP;
	public int nHPPotion;
	public int nFXPotion;

	public Vector3 respawnPosition;
	public Quaternion respawnRotation;

	//weapons: 0 revolver, 1 rifle, 2 shotgun
	public WeaponSlot[] weaponList;
	//weapon ids owned: 1 revolver, 2 rifle, 3 shotgun
	public List<int> boughtWeapon;
	//animator layer of the drawn weapon (2 = rifle)
	public int currentWeaponLayer;
	public int currentWeaponCapacity;
	public float currentReloadTime;
	public bool switchingWeapon;
	public bool reloading;
	public bool aimMirror;
	public Vector3 currentAimPosition;
	public Transform lookAtTarget;
	public float projectileSpeedModifier = 1f;
	//weapon level of the revolver, rifle, shotgun
	public int wLevel1;
	public int wLevel2;
	public int wLevel3;

	public int totalCheckpointMoneyEarned;
	public int currentCheckpointMoneyEarned;

	public Color[] charColors;
	public AudioClip[] aggroSFX;
	public AudioClip[] spawnSFX;
	public AudioClip gunEmpty;

	//raises onHPPotion
	public static void HPPotionUpdate(int n) {
	}

	public void SetStartHP(int hp) {
	}

	public void SetHp(int hp) {
	}

	public void AddHp(int hp) {
	}

	//hitPos, damage, origin of the shot, attacker, flyOnDeath, then the shot's kind; playerID -1 = not from a player
	public void DoDamage(Vector3 hitPos, int damage, Vector3 origin, NetworkPlayer attacker, bool flyOnDeath, bool isFusil = false, bool stopEffect = false, int shotID = 0, bool isShotgun = false, int playerID = -1, bool isMelee = false, bool p12 = false) {
	}

	public void KillPlayer() {
	}

	public void FakeDeath() {
	}

	public void DisableRagDoll() {
	}

	public void DestroyCharacter() {
	}

	//true = revived by a teammate
	public void ForceRespawn(bool revived) {
	}

	public void LevelRespawn(bool b) {
	}

	//0 = no weapon, 1 revolver, 2 rifle, 3 shotgun
	public IEnumerator SelectWeapon(int weapon, bool b) {
		yield break;
	}

	public void Shoot(Vector3 aim) {
	}

	public void ManualReloadWeapon(bool play) {
	}

	//re-raises onShoot / onNoWeapon
	public void UpdateAmmoDisplay() {
	}

	public void SetDualPistol() {
	}

	public void UnSetDualPistol() {
	}

	public void SetSkillsWhenExitShop() {
	}

	public void Melee() {
	}

	public void DoMeleeAnim() {
	}

	//throw an explosive at a point
	public void LaunchExplo(Vector3 target) {
	}

	public void PlayerInput(float x, float z) {
	}

	//viewport offset of the aim from the player (-0.5..0.5)
	public void PlayerTurnInput(float x, float y) {
	}

	public void SetaimMirror(bool on) {
	}

	public void Roll(Vector3 dir) {
	}

	public void PlayerCheckCamDistance() {
	}

	//null clears it
	public void SetLookAtTarget(Transform t) {
	}

	public void AITurn() {
	}

	public void SetAeroDestination(Vector3 pos) {
	}

	public void AeroShoot(Vector3 pos) {
	}

	public void BarrageShoot(Vector3 aim) {
	}

	public void Canon() {
	}

	public void StarShoot() {
	}

	public void GatlingShoot() {
	}

	public void LaunchKnife(Vector3 aim) {
	}

	public void LaunchGrenade() {
	}

	public void DropCoin(int n) {
	}

	public void startBossHP() {
	}

	public void stopBossHP() {
	}

	public void SurrenderWave() {
	}

	public void DonzelleWave() {
	}

	public void BlowEmote() {
	}

	//gun jam
	public void StuckEmote() {
	}

	public void SetBigHead() {
	}

	//seconds; 0 = until StopNetInvincible
	[RPC]
	public void SetNetInvincible(int seconds) {
	}

	[RPC]
	public void StopNetInvincible() {
	}

	[RPC]
	public void SetWeaponByserver(int weapon, bool b1, bool b2) {
	}

	[RPC]
	public void RPCMelee() {
	}

	[RPC]
	public void PlayerReloadAnimation() {
	}
}
