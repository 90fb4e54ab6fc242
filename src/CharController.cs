using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//the character of a player or of an enemy: hit points, death, weapons, attacks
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
	//explosives left (refilled by the bomb crates)
	public int nHPPotion = 3;
	public int nFXPotion;

	public Vector3 respawnPosition;
	public Quaternion respawnRotation;

	//weapons: 0 revolver, 1 rifle, 2 shotgun
	public WeaponSlot[] weaponList = {
		new WeaponSlot {capacity = 6, currentAmmo = 6, reloadTime = 1.5f},
		new WeaponSlot {capacity = 5, currentAmmo = 5, reloadTime = 2f},
		new WeaponSlot {capacity = 8, currentAmmo = 8, reloadTime = 2.5f}};
	//weapon ids owned: 1 revolver, 2 rifle, 3 shotgun
	public List<int> boughtWeapon = new List<int> {1, 2, 3};
	//the drawn weapon, also its animator layer: 0 none, 1 revolver, 2 rifle, 3 shotgun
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

	//the Shot prefabs of the attacks
	public Shot meleeShot;
	public Shot exploShot;
	public Shot barrageShot;
	public Shot aeroShot;
	public Shot canonShot;
	public Shot starShot;
	public Shot gatlingShot;
	public Shot knifeShot;
	public Shot grenadeShot;
	//a pick-up tagged "coin" (a trigger)
	public GameObject coinPrefab;
	//coins an enemy drops, dollars a coin is worth to the player
	public int nCoin = 3;
	public int coinValue = 5;
	//points for killing this enemy (times the combo)
	public int killPoints = 100;

	public float switchTime = 0.3f;
	public float rollSpeed = 12f;
	public float rollTime = 0.4f;
	public float stopEffectTime = 1.5f;
	//seconds of death screen before the checkpoint restarts
	public float respawnDelay = 4f;
	//seconds before the owner removes a dead enemy (its model, thisObject, stays as a corpse)
	public float corpseDelay = 2f;

	public Color[] charColors = {Color.red, Color.blue, Color.green, Color.yellow};
	public AudioClip[] aggroSFX;
	public AudioClip[] spawnSFX;
	public AudioClip gunEmpty;

	GameManager gameMgr;
	AIControl ai;
	PlayerControl pc;
	CharacterMotorC cmotor;
	NavMeshAgent agent;
	bool invincible;
	bool dualPistol;
	Vector3 moveInput;
	int volley;

	void Awake() {
		gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		ai = GetComponent<AIControl>();
		pc = GetComponent<PlayerControl>();
		pSkills = GetComponent<PlayerSkills>();
		cmotor = GetComponent<CharacterMotorC>();
		agent = GetComponent<NavMeshAgent>();
		hitPoints = baseHP;
		anim = thisObject.GetComponent<Animator>();
	}

	//a teammate who leaves the game takes his head off the HUD
	void OnDestroy() {
		if(pc && pc.playerID > 0 && !networkView.isMine && gameMgr && gameMgr.uimgr){
			gameMgr.uimgr.RemoveHeadID(pc.playerID);
		}
	}

	void Update() {
		if(agent){
			anim.SetFloat("Speed", agent.velocity.magnitude);
			return;
		}
		if(dead || rolling || !LocalPlayer()){
			return;
		}
		Vector3 dir = moveInput;
		if(aimMirror){
			dir = currentAimPosition - transform.position;
			dir.y = 0;
		}
		if(dir != Vector3.zero){
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime*15);
		}
	}

	bool LocalPlayer() {
		return !ai && networkView.isMine;
	}

	//the local player's score, if this player id is the local player
	MyCharacter LocalScore(int playerID) {
		if(playerID < 1 || !gameMgr.selfPlayer || gameMgr.selfPlayer.GetComponent<PlayerControl>().playerID != playerID){
			return null;
		}
		return gameMgr.selfPlayer.GetComponent<MyCharacter>();
	}

	//raises onHPPotion
	public static void HPPotionUpdate(int n) {
		if(onHPPotion != null) onHPPotion(n);
	}

	#region Hit points

	public void SetStartHP(int hp) {
		baseHP = hp;
		SetHp(hp);
	}

	public void SetHp(int hp) {
		networkView.RPC("RPCSetHp", RPCMode.All, hp);
	}

	[RPC]
	void RPCSetHp(int hp) {
		bool hurt = hp < hitPoints;
		hitPoints = hp;
		if(LocalPlayer() && onHpChange != null) onHpChange(hp);
		if(ai && ai.bossHpStarted && onHpBossChange != null) onHpBossChange(hp, baseHP, false, ai.bossName);
		if(hurt) StartCoroutine("Flash");
	}

	//the meshes flash red
	IEnumerator Flash() {
		GameObject[] meshes = GetComponent<Outliner>().mesh;
		foreach(GameObject m in meshes){
			m.renderer.material.SetColor("_Color", Color.red);
		}
		yield return new WaitForSeconds(0.1f);
		foreach(GameObject m in meshes){
			m.renderer.material.SetColor("_Color", Color.white);
		}
	}

	public void AddHp(int hp) {
		if(dead){
			return;
		}
		SetHp(Mathf.Min(hitPoints + hp, baseHP));
	}

	//hitPos, damage, origin of the shot, attacker, flyOnDeath, then the shot's kind; playerID -1 = not from a player
	public void DoDamage(Vector3 hitPos, int damage, Vector3 origin, NetworkPlayer attacker, bool flyOnDeath, bool isFusil = false, bool stopEffect = false, int shotID = 0, bool isShotgun = false, int playerID = -1, bool isMelee = false, bool p12 = false) {
		if(dead || invincible){
			return;
		}
		if(ai){
			if(isMelee && ai.immuneToMelee) return;
			if(!isMelee && playerID != -1 && ai.immuneToBullet) return;
			if(!isMelee && playerID == -1 && flyOnDeath && ai.immuneToExplosive) return;
			//every machine simulates the shots: the shooter's machine counts its hits
			MyCharacter score = LocalScore(playerID);
			if(score) score.AddHit(shotID, hitPos);
		}
		//the owner applies the damage (the server for enemies)
		if(!networkView.isMine){
			return;
		}
		if(!ai){
			if(hasShield){
				shieldHP--;
				hasShield = shieldHP > 0;
				return;
			}
			if(GetComponent<MyCharacter>()) GetComponent<MyCharacter>().ResetCombo();
		}
		if(stopEffect){
			stoppedEffect = true;
			CancelInvoke("EndStopEffect");
			Invoke("EndStopEffect", stopEffectTime);
		}
		int newHp = hitPoints - damage;
		if(canNotDie && newHp < 1){
			newHp = 1;
		}
		//an extra life: back to full, never reported as 0
		if(newHp < 1 && !dead && AIextraLife > 0){
			AIextraLife--;
			newHp = baseHP;
		}
		if(bossAIScript){
			bossAIScript.HpLoss(newHp);
		}
		SetHp(newHp);
		if(hitPoints > 0 || dead){
			return;
		}
		if(gameMgr.gameParams && gameMgr.gameParams.custoBulletKinetic == 1){
			flyOnDeath = true;
		}
		networkView.RPC("RPCDie", RPCMode.All, origin, flyOnDeath, playerID);
	}

	void EndStopEffect() {
		stoppedEffect = false;
	}

	#endregion

	#region Death and respawn

	[RPC]
	void RPCDie(Vector3 origin, bool flyOnDeath, int killerID) {
		if(dead){
			return;
		}
		dead = true;
		hitPoints = 0;
		StopCoroutine("Reload");
		StopCoroutine("DoRoll");
		StopCoroutine("Gatling");
		rolling = false;
		reloading = false;
		stoppedEffect = false;
		if(markerScript) markerScript.Deactivate();
		FakeDeath();
		if(flyOnDeath){
			Vector3 dir = transform.position - origin;
			dir.y = 0;
			iTween.MoveTo(gameObject, iTween.Hash("position", transform.position + dir.normalized*3, "time", 0.4f));
		}
		if(ai){
			EnemyDied(killerID);
		}
		else{
			PlayerDied();
		}
	}

	void EnemyDied(int killerID) {
		ai.CancelInvoke();
		ai.StopAllCoroutines();
		ai.enabled = false;
		agent.enabled = false;
		collider.enabled = false;
		if(ai.bossHpStarted) stopBossHP();
		//the spawn manager sees it dead
		gameMgr.AddCorpse(thisObject);
		if(ai.donselleType == 0){
			int n = nCoin;
			if(gameMgr.gameParams) n *= gameMgr.gameParams.custoMoneyDrop;
			DropCoin(n);
			MyCharacter score = LocalScore(killerID);
			if(score && ai.surrendering){
				score.AddPointNoCombo(0, "whiteflag", transform.position);
			}
			else if(score){
				score.AddPoint(killPoints, "", transform.position);
				score.IncreaseCombo(1, "", transform.position);
			}
		}
		if(bossAIScript){
			gameMgr.PlayStinger("bosskill");
		}
		if(!networkView.isMine){
			return;
		}
		if(isAddCreature && gameMgr.currentBossScript){
			gameMgr.currentBossScript.addDied();
		}
		if(specialKamikazeAchievement && killerID != -1 && gameMgr.currentBossScript){
			gameMgr.currentBossScript.AchInValidate();
		}
		if(bossAIScript){
			bossAIScript.BossDead();
		}
		//then it is gone (a boss sniper's window closes, a pack's count drops)
		Invoke("DestroyCharacter", corpseDelay);
	}

	void PlayerDied() {
		gameMgr.nDead++;
		gameMgr.uimgr.ShowDeadHead(pc.playerID);
		bool coop = gameMgr.gameParams && gameMgr.gameParams.coop;
		if(coop){
			GameObject tomb = Instantiate(gameMgr.playerTombs[pc.playerID - 1], transform.position, transform.rotation) as GameObject;
			tomb.name = "tomb" + pc.playerID;
			gameMgr.AddTombStone(tomb, pc.playerID, transform.eulerAngles.y);
		}
		if(networkView.isMine){
			cmotor.inputMoveDirection = Vector3.zero;
			MyCharacter score = GetComponent<MyCharacter>();
			score.nDeath++;
			score.checkPointDeath++;
			score.ResetCombo();
			if(coop && gameMgr.nDead < gameMgr.nHumanPlaying && onDeath != null){
				if(PlayerPrefs.GetString("lang") == "fr"){
					onDeath("Attendez qu'un coequipier vous ranime", true);
				}
				else{
					onDeath("Wait for a teammate to revive you", true);
				}
			}
		}
		//every human player is dead: the local one goes back to the checkpoint
		CharController self = gameMgr.selfPlayer.GetComponent<CharController>();
		if(self.dead && gameMgr.nDead >= gameMgr.nHumanPlaying){
			self.StartCoroutine("DeathRestart");
		}
		if(networkView.isMine){
			gameMgr.PlayStinger("death");
		}
	}

	IEnumerator DeathRestart() {
		if(onDeath != null){
			if(PlayerPrefs.GetString("lang") == "fr"){
				onDeath("Retour au dernier checkpoint", false);
			}
			else{
				onDeath("Back to the last checkpoint", false);
			}
		}
		yield return new WaitForSeconds(respawnDelay);
		gameMgr.RestartCheckPoint();
		gameMgr.cash = gameMgr.cashBackup;
		currentCheckpointMoneyEarned = 0;
		GetComponent<MyCharacter>().LoadCheckPointScore();
		ForceRespawn(false);
		if(gameMgr.currentPlayerWeapon.conditionPercentage != gameMgr.savedConditionPercentage){
			gameMgr.currentPlayerWeapon.conditionPercentage = gameMgr.savedConditionPercentage;
			gameMgr.SetWeapon();
		}
	}

	public void KillPlayer() {
		if(dead){
			return;
		}
		SetHp(0);
		networkView.RPC("RPCDie", RPCMode.All, transform.position, false, -1);
	}

	//ragdoll, without dying
	public void FakeDeath() {
		anim.enabled = false;
	}

	public void DisableRagDoll() {
		anim.enabled = true;
		anim.Play("Idle", 0);
	}

	public void DestroyCharacter() {
		Network.Destroy(gameObject);
	}

	//true = revived by a teammate where he fell
	public void ForceRespawn(bool revived) {
		networkView.RPC("RPCRespawn", RPCMode.All, revived);
	}

	[RPC]
	void RPCRespawn(bool revived) {
		StopCoroutine("DeathRestart");
		if(dead){
			dead = false;
			gameMgr.nDead--;
			gameMgr.uimgr.ShowLiveHead(pc.playerID);
			DisableRagDoll();
			if(LocalPlayer() && onDeath != null) onDeath("", false);
		}
		if(!revived){
			transform.position = respawnPosition;
			transform.rotation = respawnRotation;
		}
		if(LocalPlayer()){
			SetHp(baseHP);
			UpdateAmmoDisplay();
		}
	}

	//at the start of a level or of a checkpoint: the player stands at the respawn point
	public void LevelRespawn(bool b) {
		ForceRespawn(false);
		if(onFXPotion != null) onFXPotion(nFXPotion);
	}

	#endregion

	#region Weapons

	//0 = no weapon, 1 revolver, 2 rifle, 3 shotgun; instant: no holster and draw time
	public IEnumerator SelectWeapon(int weapon, bool instant) {
		switchingWeapon = true;
		StopCoroutine("Reload");
		reloading = false;
		if(!instant){
			yield return new WaitForSeconds(switchTime);
		}
		for(int i = 1; i <= 3; i++){
			anim.SetLayerWeight(i, i == weapon ? 1 : 0);
		}
		currentWeaponLayer = weapon;
		switchingWeapon = false;
		if(weapon > 0){
			currentWeaponCapacity = weaponList[weapon - 1].capacity;
			currentReloadTime = weaponList[weapon - 1].reloadTime;
		}
		if(LocalPlayer()){
			if(onReload != null) onReload("");
			UpdateAmmoDisplay();
			PlayerCheckCamDistance();
			if(weapon > 0 && weaponList[weapon - 1].currentAmmo == 0){
				StartCoroutine("Reload", false);
			}
			GetComponent<AimLine>().Toggle(weapon == 2);
		}
	}

	[RPC]
	public void SetWeaponByserver(int weapon, bool instant, bool b2) {
		StartCoroutine(SelectWeapon(weapon, instant));
	}

	public void Shoot(Vector3 aim) {
		if(dead || switchingWeapon || reloading || currentWeaponLayer == 0){
			return;
		}
		if(!ai){
			WeaponSlot w = weaponList[currentWeaponLayer - 1];
			if(w.currentAmmo <= 0){
				audio.PlayOneShot(gunEmpty);
				StartCoroutine("Reload", false);
				return;
			}
			w.currentAmmo--;
		}
		networkView.RPC("RPCFire", RPCMode.All, currentWeaponLayer, aim, ++volley);
		if(LocalPlayer()){
			UpdateAmmoDisplay();
			if(weaponList[currentWeaponLayer - 1].currentAmmo == 0){
				StartCoroutine("Reload", false);
			}
		}
	}

	//play: at once, without the reload time
	public void ManualReloadWeapon(bool play) {
		if(dead || reloading || switchingWeapon || currentWeaponLayer == 0){
			return;
		}
		StartCoroutine("Reload", play);
	}

	IEnumerator Reload(bool instant) {
		WeaponSlot w = weaponList[currentWeaponLayer - 1];
		if(w.currentAmmo >= w.capacity){
			yield break;
		}
		reloading = true;
		if(!instant){
			networkView.RPC("PlayerReloadAnimation", RPCMode.All);
			float rt = ReloadTime();
			float start = Time.time;
			while(Time.time - start < rt){
				if(LocalPlayer() && onReload != null) onReload((rt - (Time.time - start)).ToString("F1"));
				yield return null;
			}
		}
		if(w.currentAmmoType == 0){
			w.currentAmmo = w.capacity;
		}
		else{
			int n = Mathf.Min(w.capacity - w.currentAmmo, w.carryAmmo);
			w.currentAmmo += n;
			w.carryAmmo -= n;
			if(w.currentAmmo == 0){
				w.currentAmmoType = 0;
				w.currentAmmo = w.capacity;
			}
		}
		reloading = false;
		if(LocalPlayer()){
			if(onReload != null) onReload("");
			UpdateAmmoDisplay();
		}
	}

	float ReloadTime() {
		if(pSkills && currentWeaponLayer == 1) return pSkills.revolverReload;
		if(pSkills && currentWeaponLayer == 2) return pSkills.rifleReload;
		return weaponList[currentWeaponLayer - 1].reloadTime;
	}

	[RPC]
	public void PlayerReloadAnimation() {
		anim.Play("reload", currentWeaponLayer, 0f);
	}

	//re-raises onShoot / onNoWeapon, and the cash and explosives counters
	public void UpdateAmmoDisplay() {
		if(!LocalPlayer()){
			return;
		}
		if(currentWeaponLayer == 0){
			if(onNoWeapon != null) onNoWeapon();
		}
		else if(onShoot != null){
			WeaponSlot w = weaponList[currentWeaponLayer - 1];
			onShoot(w.currentAmmo, w.capacity, ReloadTime(), w.currentAmmoType == 0 ? -1 : w.carryAmmo, currentWeaponLayer, w.currentAmmoType);
		}
		if(onCash != null) onCash(gameMgr.cash, Vector3.zero, 0);
		HPPotionUpdate(nHPPotion);
	}

	public void SetDualPistol() {
		dualPistol = true;
	}

	public void UnSetDualPistol() {
		dualPistol = false;
	}

	//the skills bought or given by the weapon take effect
	public void SetSkillsWhenExitShop() {
		cmotor.movement.maxForwardSpeed = pSkills.playerMoveSpeed;
		weaponList[2].capacity = (int)pSkills.shotgunCapacity;
		foreach(WeaponSlot w in weaponList){
			w.currentAmmo = Mathf.Min(w.currentAmmo, w.capacity);
		}
		if(currentWeaponLayer > 0){
			currentWeaponCapacity = weaponList[currentWeaponLayer - 1].capacity;
		}
		UpdateAmmoDisplay();
		PlayerCheckCamDistance();
	}

	//the camera rises with the rifle's range
	public void PlayerCheckCamDistance() {
		if(!LocalPlayer()){
			return;
		}
		Camera.main.GetComponent<CamFollow>().height = currentWeaponLayer == 2 ? pSkills.rifleDistance : 15;
	}

	#endregion

	#region Shots

	//1 to 3 the weapon's shot (revolver, rifle, shotgun), 4 barrage, 5 aero bomb, 6 canon ball, 7 star, 8 gatling, 9 knife, 10 grenade, 11 player explosive
	[RPC]
	void RPCFire(int kind, Vector3 aim, int id) {
		if(dead){
			return;
		}
		volley = id;
		Vector3 dir = aim - transform.position;
		dir.y = 0;
		Vector3 from = transform.position + dir.normalized*0.5f;
		from.y = aim.y;
		switch(kind){
		case 1:
		case 2:
		case 3: WeaponShots(kind, from, aim); break;
		case 4:
			for(int i = -2; i <= 2; i++){
				FireShot(barrageShot, from, from + Quaternion.Euler(0, i*15, 0)*(aim - from), 1, 0, 0);
			}
			break;
		case 5: FireShot(aeroShot, transform.position, aim, 1, 0, 0); break;
		case 6: FireShot(canonShot, from, aim, 1, 0, 0); break;
		case 7:
			for(int i = 0; i < 8; i++){
				FireShot(starShot, from, from + Quaternion.Euler(0, i*45, 0)*transform.forward*10, 1, 0, 0);
			}
			break;
		case 8: FireShot(gatlingShot, from, aim, 1, 0, 0); break;
		case 9: FireShot(knifeShot, from, aim, 1, 0, 0); break;
		case 10: FireShot(grenadeShot, from, aim, 1, 0, 0); break;
		case 11: FireShot(exploShot, transform.position + Vector3.up*1.5f + transform.forward*0.5f, aim, 1, 0, 0); break;
		}
	}

	//a player's shots take the speed, range, damage and pellets of his skills
	void WeaponShots(int weapon, Vector3 from, Vector3 aim) {
		WeaponSlot w = weaponList[weapon - 1];
		Shot prefab = w.shots[w.currentAmmoType];
		float speed = 0;
		float range = 0;
		if(pSkills){
			speed = weapon == 1 ? pSkills.revolverSpeed : 0;
			range = weapon == 1 ? pSkills.revolverDistance : weapon == 2 ? pSkills.rifleDistance : pSkills.shotgunDistance;
		}
		int n = 1;
		if(weapon == 1){
			FireShot(prefab, from, aim, 1, speed, range);
			if(dualPistol){
				FireShot(prefab, from + transform.right*0.4f, aim + transform.right*0.4f, 1, speed, range);
				n = 2;
			}
		}
		else if(weapon == 2){
			Shot s = FireShot(prefab, from, aim, pSkills ? (int)pSkills.rifleDamage : 1, speed, range);
			if(pSkills && pSkills.riflePierce) s.maxRifleTarget = 3;
		}
		else{
			int pellets = pSkills ? (int)pSkills.shotgunSpread : 5;
			if(pSkills && pSkills.shotgunSlug){
				FireShot(prefab, from, aim, pellets, speed, range);
			}
			else{
				for(int i = 0; i < pellets; i++){
					float angle = (i - (pellets - 1)/2f)*30f/pellets;
					FireShot(prefab, from, from + Quaternion.Euler(0, angle, 0)*(aim - from), 1, speed, range);
				}
				n = pellets;
			}
		}
		if(LocalPlayer() && GetComponent<MyCharacter>()){
			GetComponent<MyCharacter>().shotFired += n;
		}
	}

	//speed and range 0: the prefab's
	Shot FireShot(Shot prefab, Vector3 from, Vector3 to, int hp, float speed, float range) {
		Shot s = Instantiate(prefab, from, Quaternion.identity) as Shot;
		s.side = gameObject.tag;
		s.ID = volley;
		if(speed > 0) s.speed = speed;
		if(range > 0) s.maxDistance = range;
		Color color = ai ? Color.white : charColors[pc.playerID - 1];
		int wLevel = currentWeaponLayer == 1 ? wLevel1 : currentWeaponLayer == 2 ? wLevel2 : currentWeaponLayer == 3 ? wLevel3 : 0;
		s.Fire(from, to, networkView.isMine, projectileSpeedModifier, networkView.owner, hp, this, color, wLevel);
		return s;
	}

	public void Melee() {
		if(dead){
			return;
		}
		networkView.RPC("RPCMelee", RPCMode.All);
	}

	[RPC]
	public void RPCMelee() {
		if(dead){
			return;
		}
		Vector3 from = transform.position + transform.forward*0.8f + Vector3.up;
		int hp = currentWeaponLayer > 0 ? (int)weaponList[currentWeaponLayer - 1].meleeDamageMod : 1;
		FireShot(meleeShot, from, from + transform.forward, hp, 0, 0);
	}

	public void DoMeleeAnim() {
		anim.Play("melee", -1, 0f);
	}

	//throw an explosive at a point
	public void LaunchExplo(Vector3 target) {
		if(dead || nHPPotion <= 0){
			return;
		}
		nHPPotion--;
		HPPotionUpdate(nHPPotion);
		networkView.RPC("RPCFire", RPCMode.All, 11, target, ++volley);
	}

	public void BarrageShoot(Vector3 aim) {
		networkView.RPC("RPCFire", RPCMode.All, 4, aim, ++volley);
	}

	public void AeroShoot(Vector3 pos) {
		networkView.RPC("RPCFire", RPCMode.All, 5, pos, ++volley);
	}

	//the AI's target, at chest height
	Vector3 TargetAim() {
		Vector3 aim = ai.target.position;
		aim.y += 1;
		return aim;
	}

	public void Canon() {
		if(ai.target) networkView.RPC("RPCFire", RPCMode.All, 6, TargetAim(), ++volley);
	}

	public void StarShoot() {
		networkView.RPC("RPCFire", RPCMode.All, 7, transform.position + transform.forward + Vector3.up, ++volley);
	}

	public void GatlingShoot() {
		StartCoroutine("Gatling");
	}

	IEnumerator Gatling() {
		for(int i = 0; i < 5 && ai.target; i++){
			networkView.RPC("RPCFire", RPCMode.All, 8, TargetAim() + Random.insideUnitSphere*0.5f, ++volley);
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void LaunchKnife(Vector3 aim) {
		networkView.RPC("RPCFire", RPCMode.All, 9, aim, ++volley);
	}

	public void LaunchGrenade() {
		if(ai.target) networkView.RPC("RPCFire", RPCMode.All, 10, TargetAim(), ++volley);
	}

	#endregion

	#region Movement

	public void PlayerInput(float x, float z) {
		moveInput = new Vector3(x, 0, z);
		anim.SetFloat("Speed", moveInput.magnitude);
	}

	//viewport offset of the aim from the player (-0.5..0.5)
	public void PlayerTurnInput(float x, float y) {
		float angle = Mathf.Atan2(x, y)*Mathf.Rad2Deg + Camera.main.transform.eulerAngles.y;
		transform.rotation = Quaternion.Euler(0, angle, 0);
	}

	//the body faces the aim instead of the way it moves
	public void SetaimMirror(bool on) {
		aimMirror = on;
	}

	public void Roll(Vector3 dir) {
		if(dead || rolling){
			return;
		}
		StartCoroutine("DoRoll", dir);
	}

	IEnumerator DoRoll(Vector3 dir) {
		rolling = true;
		anim.Play("roll", 0, 0f);
		if(cmotor) cmotor.inputMoveDirection = Vector3.zero;
		CharacterController cc = GetComponent<CharacterController>();
		float start = Time.time;
		while(Time.time - start < rollTime){
			Vector3 step = dir.normalized*rollSpeed*Time.deltaTime;
			if(cc) cc.Move(step);
			else transform.position += step;
			yield return null;
		}
		rolling = false;
	}

	//null clears it; an enemy marks its target
	public void SetLookAtTarget(Transform t) {
		lookAtTarget = t;
		if(markerScript && t) markerScript.Activate(t.gameObject);
		else if(markerScript) markerScript.Deactivate();
	}

	//the AI faces its target
	public void AITurn() {
		if(ai.target){
			transform.LookAt(new Vector3(ai.target.position.x, transform.position.y, ai.target.position.z));
		}
	}

	public void SetAeroDestination(Vector3 pos) {
		transform.LookAt(new Vector3(pos.x, transform.position.y, pos.z));
	}

	#endregion

	#region Coins

	public void DropCoin(int n) {
		for(int i = 0; i < n; i++){
			Vector2 r = Random.insideUnitCircle;
			Instantiate(coinPrefab, transform.position + new Vector3(r.x, 0.5f, r.y), Quaternion.identity);
		}
	}

	//the local player picks the coins up
	void OnTriggerEnter(Collider other) {
		if(dead || !LocalPlayer()){
			return;
		}
		//free roam: a zone portal opens its zone, where the player comes back after a death
		int zone = System.Array.IndexOf(gameMgr.zonePortals, other.gameObject) + 1;
		if(zone > 0 && gameMgr.zoneOnRepop != zone){
			gameMgr.zoneOnRepop = zone;
			gameMgr.FreeRoamLevelZone(zone);
		}
		if(other.tag != "coin"){
			return;
		}
		int v = lucky ? coinValue*2 : coinValue;
		gameMgr.cash += v;
		currentCheckpointMoneyEarned += v;
		if(onCash != null) onCash(gameMgr.cash, other.transform.position, 1);
		Destroy(other.gameObject);
	}

	#endregion

	#region Boss, emotes and RPCs

	public void startBossHP() {
		if(onHpBossChange != null) onHpBossChange(hitPoints, baseHP, true, ai.bossName);
	}

	public void stopBossHP() {
		if(onHpBossChange != null) onHpBossChange(0, baseHP, false, string.Empty);
	}

	public void SurrenderWave() {
		anim.Play("wave", 0, 0f);
	}

	public void DonzelleWave() {
		anim.Play("wave", 0, 0f);
	}

	public void BlowEmote() {
		anim.Play("blow", currentWeaponLayer, 0f);
	}

	//gun jam
	public void StuckEmote() {
		anim.Play("stuck", currentWeaponLayer, 0f);
	}

	public void SetBigHead() {
		thisObject.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Spine3/Bip001 Neck/Bip001 Head").localScale = Vector3.one*2;
	}

	//seconds; 0 = until StopNetInvincible
	[RPC]
	public void SetNetInvincible(int seconds) {
		invincible = true;
		CancelInvoke("StopNetInvincible");
		if(seconds > 0){
			Invoke("StopNetInvincible", seconds);
		}
	}

	[RPC]
	public void StopNetInvincible() {
		invincible = false;
		CancelInvoke("StopNetInvincible");
	}

	#endregion
}
