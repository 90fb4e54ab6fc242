/*
 * Drives one networked enemy's behaviour through a NavMeshAgent and a CharController. Awake
 * localizes text, applies difficulty tweaks and registers the enemy with the GameManager. Only on
 * the peer that owns the networkView does it schedule SlowUpdate and AvoidanceCheck every 0.1 s.
 * SlowUpdate picks the nearest living player, then runs WaitForPlayer, ChasePlayer, AeroAI or
 * GoBackToCamp according to the state field, and those methods switch that state among themselves.
 * Dialog bubbles, the surrender pose, emotes and buffalo effects go out as RPCs to all peers, so
 * clients, where OnEnable disables this component, show the same results.
 */
using UnityEngine;
using System.Collections;

public class AIControl : MonoBehaviour {
	
	/// <summary>
	/// Idle waits or roams, attacking chases and fires, and fleeing walks back to startPosition.
	/// Each state method changes this value itself; SlowUpdate only reads it to pick the method.
	/// </summary>
	private enum AIState{
		idle,
		attacking,
		fleeing
	}
	
	public bool isHumanoid = true;
	/// <summary>
	/// Zero turns depopping off. When it is positive, an untargeted enemy with no player inside
	/// this radius resets its spawn manager, and a canon enemy drops a target that is farther away
	/// than this.
	/// </summary>
	public int DepopPlayerDistance;
	public GameObject stuffedExplosive;
	/// <summary>
	/// The owner sends only an index, and receivers take it modulo the array length. That keeps the
	/// index in range even though the English list has ten entries and the French list has eight.
	/// </summary>
	private string[] surrenderPhrases = { "I surrender", "Don't shoot!", "Please don't Kill me", "I give up", "I beg you", "I don't want to die", "It's not worth it", "Ok Fine You win", "Spare me!", "Have mercy" };
	/// <summary>
	/// Rolled once in Awake. ChasePlayer turns it into shouldSurrender at low health, and
	/// SlowUpdate then starts the surrender sequence.
	/// </summary>
	private bool canSurrender;
	private bool shouldSurrender;
	
	public float multiplayerHPScaleValue = 1f;
	public AudioClip chargeSFX;
	
	public AIDialogUIFX aiSay;
	public TextAsset oneliners;
	public TextAsset onelinersFR;
	
	public bool aggro = true;
	public bool pause;
	public bool ignorePlayer;
	
	public WeaponSetup weaponSetup;
	public MovementSetup movementSetup;
	
	public bool tower;
	public bool chicken;
	public bool isMelee;
	public bool isKnifer;
	public bool isStarShoot;
	public bool isPermaRotate;
	public GameObject permaRotateObj;
	public bool isCanon;
	public bool isGatling;
	public bool isBuffalo;
	public bool isGrenadier;
	
	public bool surrender;
	public float surrenderTime;
	
	public string bossName = string.Empty;
	public string bossNameFR = string.Empty;
	
	public bool isBoss;
	public bool isBossAdd;
	
	public string tag = string.Empty;
	
	public string introText = string.Empty;
	public AudioClip bossVoiceOverIntro;
	
	public bool immuneToBullet;
	public bool immuneToMelee;
	public bool immuneToExplosive;
	public bool immuneWhenNotAttacking;
	
	public bool CanBePushedByPlayer = true;
	
	private Vector3 flankVector = Vector3.zero;
	
	public Vector3 startPosition;
	private Quaternion startRotation;
	
	private NavMeshAgent agent;
	[HideInInspector]
	public Transform target;
	public float lastShotTime;
	private CharController control;
	AIState state = AIState.idle;
	[HideInInspector]
	public GameManager gameMgr;
	int currentAmmo = 0;
	private bool looking;
	private bool localTargeting;
	
	/// <summary>
	/// Length in seconds that the Surrendering coroutine waits, measured from surrenderStartTime.
	/// </summary>
	private float surrenderDuration = 5f;
	
	public bool isGrenadeDodge;
	
	public AudioClip[] buffaloSoundPack;
	public ParticleSystem[] buffaloFXPack;
	
	public bool hasFightEmote = true;
	
	/// <summary>
	/// Rolled once in Awake between the movementSetup min and max. It sets how long the enemy stays
	/// at contact range before moving to a new spot near the target.
	/// </summary>
	private float changePositionOnContactDelay;
	
	public float initNavSpeed;
	
	[HideInInspector]
	public int delayedAggro;
	
	public int donselleType;
	
	public int buffChargeSpeed=12;
	
	public bool manualTarget;
	
	public Transform lastTarget;
	
	private bool blind;
	private float delayAggroCounter;
	
	/// <summary>
	/// Agent radius saved when AvoidanceCheck flags the enemy as stuck, and written back when the
	/// stuck flag clears.
	/// </summary>
	private float navRadius;
	
	private bool stuck;
	
	private float speedBeforeSurrender;
	
	/// <summary>
	/// Zero means AeroAI has never planned, so its first tick plans at once.
	/// </summary>
	float lastAeroPathTime;
	
	[HideInInspector]
	public float roamTime;
	
	private float roamDelay;
	
	private float surrenderStartTime;
	private float randomDrunkBoost;
	private float randomDrunkBoostTime;
	
	[HideInInspector]
	public bool didsurrender;
	
	private AIDialogUIFX asay;
	
	public bool surrendering;
	private int tampon;
	
	private float lastRolltime;
	
	/// <summary>
	/// One reusable path buffer, filled by NavMesh.CalculatePath before each SetPath.
	/// </summary>
	private NavMeshPath futurePath;
	
	public bool waitToReachDest;
	
	public bool bossHpStarted;
	private bool bossHpDisplayed;
	
	/// <summary>
	/// Zero means this contact period has not begun yet; ChasePlayer then back-dates it to schedule
	/// the first repositioning.
	/// </summary>
	private float timeAtContact;
	
	/// <summary>
	/// Time of the last melee attack. ChasePlayer returns early until moveDelayAfterShooting has
	/// passed since this time, which sets the melee rate.
	/// </summary>
	private float meleeStopChase;
	
	public float DelayBeforeMelee;
	
	private bool didAttackOnce;
	public int meleeOnContactdistance;
	private float lastEmoteTime;
	private float emoteRandomTimer;
	
	public bool destroyOnWaypointArrival;
	/// <summary>
	/// Values that FollowWaypoints saves and SEQWaypoint restores after the last waypoint.
	/// </summary>
	private bool aggroAtDest;
	private bool ignoreAtDest;
	private bool blindAtDest;
	private float speedAtStart;
	
	public GameObject buffaloCollider;
	
	/// <summary>
	/// Turns the rim colour red, then ping-pongs the rim power between 2 and 10 every 0.5 s through
	/// rimTween.
	/// </summary>
	public void StartBossFX(){
		GetComponent<Outliner>().mesh[0].renderer.materials[0].SetColor("_RimColor", Color.red);	
		GetComponent<Outliner>().mesh[0].renderer.materials[0].SetFloat("_RimPower", 2f);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 2f, "to", 10f, "time", 0.5f, "onupdate","rimTween", "looptype", "pingpong", "easetype", "linear"));
	}
	
	void Awake(){
		if(PlayerPrefs.GetString("lang")=="fr"){
			bossName = bossNameFR;
			surrenderPhrases = new string[] { "Je me rends", "Ne tirez pas !", "Je ne veux pas mourir", "J'abandonne", "Par pitie !", "Epargnez-moi !", "Il est trop fort", "Ok, tu as gagne"};
			oneliners = onelinersFR;
		}
		
		futurePath = new NavMeshPath();
		
		currentAmmo = weaponSetup.ammo;
		agent = GetComponent<NavMeshAgent>();
		
		// Captured before the easy-mode speed decrement, so it holds the inspector speed that the
		// drunk boost logic compares against and restores.
		initNavSpeed = agent.speed;
		
		control = GetComponent<CharController>();
		
		gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		if(isHumanoid){
			gameMgr.AddToActiveCharIkAIList(control);	
		}
		
		gameMgr.nAI++;
		
		if(isBossAdd){
			StartBossFX();
		}	
		
		if(isBuffalo){
			// Walks the biped bone chain down to the head so that FX packs 4 and 5 follow the head
			// while it animates.
			Transform head = control.thisObject.transform.Find("Bip001").FindChild("Bip001 Pelvis").FindChild("Bip001 Spine").FindChild("Bip001 Spine1").FindChild("Bip001 Spine2").FindChild("Bip001 Spine3").FindChild("Bip001 Neck").FindChild("Bip001 Head");
			buffaloFXPack[4].transform.parent = head;
			buffaloFXPack[5].transform.parent = head;
		}
		
		if(isCanon){control.isCanon = true;}
		if(isStarShoot){control.isStarShoot = true;}
		if(isGatling){control.isGatling = true;}
		if(movementSetup.aero){control.isAero = true;}
		
		if(isPermaRotate){iTween.RotateBy(permaRotateObj, iTween.Hash("z", 1, "time", 12, "looptype", "loop", "easetype", "linear"));}
		
		if(!isBoss){
			// Easy mode adds 2 s to both cadence and reload. For example, a cadence of 1.5 becomes
			// 3.5. Speed drops by 1 only when it is above 1.1, so it stays above 0.1.
			if(gameMgr.easyFactor ==1){
			//add shoot cadence reload and lower speed and projectiles
				weaponSetup.shootCadence = weaponSetup.shootCadence + 2;
				weaponSetup.reloadTime = weaponSetup.reloadTime + 2;
				if(agent.speed>1.1){
					agent.speed--;
				}
				control.projectileSpeedModifier = control.projectileSpeedModifier - 0.1f;
			}
			else if(gameMgr.easyFactor == -1){
				//lower cadence
				weaponSetup.shootCadence--;
				if(weaponSetup.shootCadence<=0){
					weaponSetup.shootCadence = 1;
				}
				weaponSetup.reloadTime--;
				if(weaponSetup.reloadTime<=0){
					weaponSetup.reloadTime = 1;
				}
				control.projectileSpeedModifier = control.projectileSpeedModifier + 0.35f;
			}
		}
		
		changePositionOnContactDelay = Random.Range(movementSetup.changePositionOnContactDelayMin, movementSetup.changePositionOnContactDelayMax);
		
		// Only the owning peer thinks. AvoidanceCheck starts 0.1 s later than SlowUpdate.
		if(networkView.isMine){
			InvokeRepeating("SlowUpdate",0, 0.1f);
			InvokeRepeating("AvoidanceCheck", 0.1f,0.1f);
		}
		
		// A pushable enemy uses a trigger collider, so players pass through it; otherwise the
		// collider is solid.
		if(!CanBePushedByPlayer){
			collider.isTrigger = false;	
		}
		else{
			collider.isTrigger = true;	
		}
		
		// Starting lastShotTime now makes the first barrage wait a full shootCadence after spawn.
		if(weaponSetup.chargeFX){
			weaponSetup.chargeFX.Play();
			audio.PlayOneShot(chargeSFX);
			lastShotTime = Time.time;
		}	
		
		if(donselleType==1){
			gameMgr.donzelles.Add(this.gameObject);
		}
		
		if(surrender){
			// The integer range 0..99 gives values 96 to 99, so an enemy marked surrender actually
			// can surrender only 4 times in 100.
			int rnd = Random.Range(0,100);
			if(rnd>95){
				canSurrender = true;
			}
		}
	}
	
	private void rimTween(float t){
		GetComponent<Outliner>().mesh[0].renderer.materials[0].SetFloat("_RimPower", t);	
	}
	
	/// <summary>
	/// On network clients the agent and this script are switched off, so the owner alone moves the
	/// enemy.
	/// </summary>
	void OnEnable(){
		if(Network.isClient){
			agent.enabled = false;
			enabled = false;	
		}
	}
	
	void Start () {
		control.AI = true;
		state = AIState.idle;
		startPosition = transform.position;
		startRotation = transform.rotation;
		
		// Only generic gun users equip a weapon. Melee, canon, star, grenadier and gatling types
		// attack through their own CharController calls.
		if(aggro && !isMelee && !isCanon && !isStarShoot && !isGrenadier && !isGatling){
			StartCoroutine(control.SelectWeapon((int)weaponSetup.weaponToUse, false));
		}
		
		if(isMelee && aggro){
			control.anim.SetLayerWeight(8, 1);
		}
	}
	
	/// <summary>
	/// Locks the target: CheckforTarget returns early from then on. The immediate WaitForPlayer
	/// call lets aggro or facing react without waiting for the next tick.
	/// </summary>
	public void SetManualTarget(Transform t){
		target = t;
		manualTarget = true;
		state = AIState.attacking;
		WaitForPlayer();
	}
	
	/// <summary>
	/// Keeps the nearest living player within AggroDistance. A distance of 0 serves as the "none
	/// found yet" marker. For example, with players at 12 and 8 and an AggroDistance of 15, the
	/// player at 8 wins.
	/// </summary>
	void CheckforTarget(){
		if(manualTarget){return;}
		
		Transform newTarget = null;
		float distance = 0;
		foreach(GameObject player in gameMgr.AIplayerList){
			if(player && !player.GetComponent<CharController>().dead){
				float dist = Vector3.Distance(transform.position, player.transform.position);
				// && binds tighter than ||, so either branch requires the player to be inside
				// AggroDistance.
				if(dist < movementSetup.AggroDistance && dist <distance || dist < movementSetup.AggroDistance && distance == 0){
					newTarget = player.transform;
					distance = dist;
				}
			}
		}	
		
		// Runs only when the target changes. Resetting the shot and roll timers stops the enemy
		// from firing or rolling the moment it acquires a new player.
		if(newTarget && newTarget != lastTarget){
			lastShotTime = Time.time;
			lastRolltime = Time.time;
			lastTarget = newTarget;
			target = newTarget;
			
			if(control.aggroSFX.Length>0){
				control.audio.PlayOneShot(control.aggroSFX[Random.Range(0,control.aggroSFX.Length)]);
			}
			
			if(movementSetup.flank){
				// Offset of length ContactDistance/2 in a random direction, added to the target
				// position when measuring or pathing, so each flanker aims at its own point. For
				// example, a ContactDistance of 8 gives an offset of 4.
				flankVector = Random.insideUnitCircle.normalized *(movementSetup.ContactDistance/2);
			}
			
			looking = true;

			//turnneck activate target
			if(!tower){
				control.SetLookAtTarget(newTarget);
			}
		}
	}
	
	/// <summary>
	/// Flags the enemy as stuck when the agent wants to move but its speed is at most 1
	/// (sqrMagnitude ≤ 1). Near the end of its path (under 3 units) it gets a random nearby
	/// destination. The flag clears once the enemy is within 1 unit of its destination.
	/// </summary>
	void AvoidanceCheck(){
		if(control.dead || !agent.enabled){return;}
		if(!stuck && agent.hasPath){
			if(agent.desiredVelocity.sqrMagnitude>0){
				if(agent.velocity.sqrMagnitude<=1){
					stuck = true;
					navRadius = agent.radius;
					if(agent.remainingDistance<3){
						Vector3 newDest = Random.insideUnitCircle*4;
						agent.destination = transform.position + newDest;	
					}
					return;
				}
			}
		}
		if(stuck && agent.remainingDistance<1){
			agent.radius = navRadius;
			stuck = false;
		}
	}
	
	public void SlowUpdate () {
		// When the game is not running, the owner halts the agent and skips all logic.
		if(!gameMgr.gameIsRunning && networkView.isMine){
			agent.Stop(false);
			return;
		}
		if(blind || pause || gameMgr.paused){return;}
		
		if(DepopPlayerDistance > 0 && target == null){
			// found stays true when no listed player is within range, and also when the list is
			// empty; both cases reset the spawn manager.
			bool found=true;
			foreach(GameObject player in gameMgr.AIplayerList){
				if(player){
					float dist = Vector3.Distance(transform.position, player.transform.position);
					if(dist < DepopPlayerDistance ){
						found = false;
					}
				}
			}
			if(found){
				control.spawnManager.Reset();	
			}
		}	
		
		// Barrage shooters fire whenever any living player is within a fixed 20 units. The aim
		// point is one unit ahead and one unit up. The return makes them skip the state machine
		// entirely.
		if(weaponSetup.barrageShoot && Time.time - lastShotTime>weaponSetup.shootCadence){
			bool found = false;
			foreach(GameObject player in gameMgr.AIplayerList){
				if(player && !player.GetComponent<CharController>().dead){
					float dist = Vector3.Distance(transform.position, player.transform.position);
					if(dist < 20){
						found = true;
					}
				}
			}	
			
			if(found){
				lastShotTime = Time.time;
				Vector3 aim = transform.position + transform.forward;
				aim.y++;
				control.BarrageShoot(aim);
				if(weaponSetup.chargeFX){
					weaponSetup.chargeFX.Stop();
					weaponSetup.chargeFX.Play();
					audio.PlayOneShot(chargeSFX);
				}
			}
			return;
		}
		
		if(ignorePlayer){return;}
		
		if(delayedAggro>0){
			delayAggroCounter = delayAggroCounter + 0.1f;
			if(delayAggroCounter>=delayedAggro){
				aggro = true;
				delayedAggro = 0;
			}
		}
		
		CheckforTarget();
		
		if(state == AIState.idle){
			WaitForPlayer();
		}
		else if (state == AIState.attacking){
			if(movementSetup.aero){
				AeroAI();
			}
			else{
				ChasePlayer();
			}
		}
		else if (state == AIState.fleeing){
			GoBackToCamp();
		}
		
		// Surrender waits until the enemy has attacked at least once. It saves the speed, freezes
		// the agent, sets HP to 1 and sends the phrase index and the pose to everyone.
		if(shouldSurrender && !surrendering && didAttackOnce){
			speedBeforeSurrender = agent.speed;
			aggro = false;
			agent.speed = 0;
			state = AIState.idle;
			surrenderStartTime = Time.time;
			surrendering = true;
			StartCoroutine("Surrendering");
			control.SetHp(1);
			int i = Random.Range(0,surrenderPhrases.Length);
			networkView.RPC("BroadCastAISAYSurrender", RPCMode.All, i);
			networkView.RPC("BroadCastSurrender", RPCMode.All, true);
		}
	}
	
	/// <summary>
	/// Owner-side flying behaviour. It replans movement at most every 2 s, fires on cadence, and
	/// retreats to camp when the target is gone or beyond AggroDistance.
	/// </summary>
	void AeroAI(){
		if(target==null){
			lastTarget = null;
			GoBackToCamp();
			state = AIState.fleeing;
			return;
		}
		
		float distance = Vector3.Distance(transform.position, target.transform.position);
		
		//fly away and around + path finding + shoot
		if(Time.time - lastAeroPathTime > 2f || lastAeroPathTime == 0){
			lastAeroPathTime = Time.time;
			if(agent.remainingDistance < 1 && distance>movementSetup.ContactDistance){
				Vector3 pos = transform.position;
				Vector3 dir = target.transform.position - pos;
				// Crossing the direction to the target with up gives a horizontal sideways
				// direction. For example, with the target along +z, the result is -x, so the enemy
				// lands 5 units beside the target.
				dir = (Vector3.Cross(dir, transform.up)).normalized;
				Vector3 finalDestination = (target.transform.position)+ dir*5;
				
				looking = true;
				control.SetAeroDestination(finalDestination);
				agent.destination = finalDestination;
				
			}
			else if(agent.remainingDistance <1){
				looking = true;
				control.SetLookAtTarget(null);
	
				int strafeDir = 1;
				if(Random.Range(0,1)<0.5f){strafeDir = -1;}
				Vector3 dir = (Vector3)Random.insideUnitCircle * movementSetup.ContactDistance * strafeDir;
				agent.destination = transform.position + dir;
				control.SetAeroDestination(agent.destination);
			}
		}
		
		if(Time.time - lastShotTime>weaponSetup.shootCadence){
			lastShotTime = Time.time;
			// The random offset keeps x and z but forces y to 1, so each shot lands near the
			// target and one unit above it.
			Vector3 dir = Random.insideUnitSphere*4;
			dir.y = 1;
			control.AeroShoot(target.transform.position+dir);
			currentAmmo--;
			// With ammo 3, the third shot empties the clip: the count refills and the next shot
			// waits reloadTime longer.
			if(currentAmmo == 0){
				currentAmmo = weaponSetup.ammo;
				lastShotTime = lastShotTime + weaponSetup.reloadTime;
			}
		}
		
		if(distance > movementSetup.AggroDistance){
			lastTarget = null;
			GoBackToCamp();
			state = AIState.fleeing;
			return;
		}
	}
	
	void WaitForPlayer(){
		// With no target, a roaming enemy picks a new point only after reaching its last
		// destination (within 0.5) and waiting a random roamDelay. A roamTime of 0 marks the first
		// pick.
		if(!target){
			//roam
			if(movementSetup.roam){
				float distance = Vector3.Distance(transform.position, agent.destination);
				if(distance <= 0.5f){
					if(roamTime == 0 || (Time.time-roamTime)>roamDelay){
						roamDelay = Random.Range(movementSetup.roamDelayMin, movementSetup.roamDelayMax);	
						roamTime = Time.time;
						Vector3 newDest = Random.insideUnitSphere * movementSetup.roamDistance;
						newDest = newDest + startPosition;
						NavMeshHit hit;
						// Snaps the random point around startPosition onto the navmesh within
						// roamDistance, using area mask 1.
						NavMesh.SamplePosition(newDest, out hit, movementSetup.roamDistance, 1);
						Vector3 finalPosition = hit.position;
						
						looking = true;
						control.SetLookAtTarget(null);
						
						if(agent.enabled && networkView.isMine){
							agent.destination = finalPosition;
						}
					}	
				}
			}
			return;
		}
		
		float dist = Vector3.Distance(transform.position, target.position);
		
		if(aggro){
			if(dist <movementSetup.AggroDistance){
				state = AIState.attacking;
				// Setting the shot time up to 1.5 s into the future staggers the first shots of
				// enemies that aggro together.
				lastShotTime = Time.time + Random.Range(0f,1.5f);
				// Integer Random.Range excludes its maximum, so the boost delay is 3 to 9 s.
				randomDrunkBoost = Random.Range(3,10);
				randomDrunkBoostTime = Time.time;
				
				//turn towards player
				if(!tower && !isGatling && agent.enabled && !movementSetup.aero){
					agent.destination = target.position;
					//turn body
					control.anim.Play("Idle", 0, 1f);
				}
				
				if(isBuffalo){
					StartCoroutine("BuffaloCharge");
				}
				
				// 7 in 100 chance to speak a one-liner. Only the line index is sent; each peer
				// splits the text asset again on newlines.
				if(aiSay && !isBoss && Random.Range(0,100)>92){
					surrender = false;
					string[] phrases = oneliners.text.Split("\n"[0]);
					int i =Random.Range(0,phrases.Length);
					networkView.RPC("BroadCastAISAY", RPCMode.All, i);	
				}
			}
		}
		else{
			//manage rotation here only
			if(dist<movementSetup.ContactDistance){
				if(!looking){
					looking = true;
					if(!tower){
						control.SetLookAtTarget(target);
					}
				}	
			}
			else{
				if(looking){
					looking = false;
					if(!tower){
						control.SetLookAtTarget(null);
					}
				}
			}
		}	
		
		// Without a look target, the body eases back to the rotation saved in Start.
		if(!looking && !tower){
			transform.rotation = Quaternion.Slerp(transform.rotation, startRotation, Time.deltaTime*10);
		}
	}
	
	[RPC]
	void EnableStuffedExplosive(){
		stuffedExplosive.SetActive(true);	
	}
	
	[RPC]
	void BroadCastAISAYSurrender(int i){
		if(asay != null){
			Destroy(asay.gameObject);	
		}
		asay = Instantiate(aiSay, Vector3.zero, Quaternion.identity) as AIDialogUIFX;
		asay.Init(transform, surrenderPhrases[i % surrenderPhrases.Length], gameMgr.uimgr.camera);
	}
	
	[RPC]
	void BroadCastAISAY(int i){
		if(asay != null){
			Destroy(asay.gameObject);	
		}
		asay = Instantiate(aiSay, Vector3.zero, Quaternion.identity) as AIDialogUIFX;
		string[] phrases = oneliners.text.Split("\n"[0]);
		asay.Init(transform, phrases[i % phrases.Length], gameMgr.uimgr.camera);	
	}
	
	[RPC]
	void BroadCastDropCoins(){
		if(control){
			control.DropCoin(5);
		}
	}
	
	[RPC]
	void BroadCastSurrender(bool s){
		if(control.anim){
			if(s){
				if(weaponSetup.weaponToUse != 0){
					StartCoroutine(control.SelectWeapon(0, false));		
				}	
				GetComponent<Outliner>().SetGreen();
			}
			else{
				if(weaponSetup.weaponToUse != 0){
					StartCoroutine(control.SelectWeapon((int)weaponSetup.weaponToUse, false));		
				}	
				GetComponent<Outliner>().SetRed();
			}
			control.anim.SetBool("Surrender",s);
		}
	}
	
	[RPC]
	void BroadCastStopSurrender(){
		if(control.anim){
			control.anim.SetBool("Surrender",false);
		}
	}
	
	[RPC]
	void BroadCastEndSurrender(){
		control.SurrenderWave();	
	}
	
	/// <summary>
	/// Polls each frame until surrenderDuration has elapsed. If the enemy survives, it marks
	/// didsurrender and broadcasts the end wave.
	/// </summary>
	IEnumerator Surrendering(){
		while(Time.time - surrenderStartTime < surrenderDuration){
			yield return 0;	
		}
		if(!control.dead){
			didsurrender = true;
			networkView.RPC("BroadCastEndSurrender", RPCMode.All);
		}
	}
	
	/// <summary>
	/// Runs 0.2 s after ChasePlayer sets the dodge path. It rolls forward, clears the path by
	/// targeting its own position, delays shooting and restores lastTarget.
	/// </summary>
	void DoRoll(){
		if(control.dead){return;}
		
		control.Roll(transform.forward);
		
		agent.destination = transform.position;
		lastShotTime = Time.time;
		target = lastTarget;
		control.AITurn();
	}
	
	[RPC]
	void BroadCastStartBossHP(){
		bossHpStarted = true;
		control.startBossHP();
	}	
	
	[RPC]
	void BroadCastStopBossHP(){
		bossHpStarted = false;
		control.stopBossHP();
	}
	
	void DoMelee(){
		control.Melee();
	}
	
	void ChasePlayer(){
		if(target==null){
			lastTarget = null;
		}
		if(target==null){
			GoBackToCamp();
			state = AIState.fleeing;
			return;
		}	
		
		// Measured to the flank point rather than the player, so flankers reach contact at their
		// offset position.
		float distance = Vector3.Distance(transform.position, target.position + flankVector);
		// A dead target is cleared but the method continues; the later steps check target before
		// using it.
		if(target && target.GetComponent<CharController>() && target.GetComponent<CharController>().dead){
			target = null;
			lastTarget = null;
		}
		
		//stop for melee attacks for a time
		if(meleeStopChase!=0 && (Time.time-meleeStopChase)<movementSetup.moveDelayAfterShooting){
			return;
		}
		
		//ROLL!
		if(movementSetup.rollDelay>0 && (Time.time-lastRolltime) > movementSetup.rollDelay){
			NavMeshHit hit;
			NavMesh.SamplePosition(transform.position + Random.insideUnitSphere*3, out hit, 10, 1);
			NavMesh.CalculatePath(transform.position, hit.position, -1, futurePath);
			looking = false;
			control.SetLookAtTarget(null);
			
			agent.SetPath(futurePath);	
			
			waitToReachDest = true;
			lastRolltime = Time.time;
			
			Invoke("DoRoll", 0.2f);
		}
		
		// Melee is not timed by lastShotTime. It repeats whenever in range, limited only by the
		// meleeStopChase pause at the top of this method.
		if(isMelee && !control.stoppedEffect && looking &&!control.emoting&&weaponSetup.shootCadence>0){
			if(distance<=movementSetup.ContactDistance){
				
				control.AITurn();
				if(isKnifer){
					if(target){
						Vector3 aim = target.transform.position;
						agent.Stop();
						aim.y = target.transform.position.y+1;
						control.LaunchKnife(aim);
					}
				}
				else{
					Invoke("DoMelee", DelayBeforeMelee);
				}
				lastShotTime = lastShotTime + movementSetup.moveDelayAfterShooting;
				
				//attacking wait before chase again
				meleeStopChase = Time.time;
				
				//If melee with no cooldown time is too frantic and too easy for player at contact range, then make it a bit slower at contact but faster passed contact range
				if(movementSetup.drunkSpeedBoost && agent.speed!=initNavSpeed){
					randomDrunkBoost = Random.Range(3,10);
					randomDrunkBoostTime = Time.time;
					agent.speed = initNavSpeed;
				}
				
				didAttackOnce = true;
			}
		}
		else if(Time.time - lastShotTime>weaponSetup.shootCadence && looking && !control.stoppedEffect && !control.emoting){
			lastShotTime = Time.time;
			
			if(isCanon){
				if(DepopPlayerDistance > 0 && distance > DepopPlayerDistance){
					target = null;
					return;
				}
				if(distance<=movementSetup.ContactDistance){
					control.Canon();
				}
			}
			else if(isStarShoot){
				if(distance<=movementSetup.ContactDistance){
					control.StarShoot();
				}
			}
			else if(isGrenadier){
				if(distance<=movementSetup.ContactDistance){
					control.LaunchGrenade();
				}
				
			}
			else if(isGatling){
				if(distance<=movementSetup.ContactDistance){
					control.GatlingShoot();
				}
			}
			else if(target){
				Vector3 aim = target.position;
				aim = aim + Random.insideUnitSphere*weaponSetup.randomAimRange;//how random is our AI today?
				aim.y = target.position.y+1;
				
				if((int)weaponSetup.weaponToUse > 1){
					control.AITurn();
				}		
				
				//AI knife thrower melee at contact
				if(meleeOnContactdistance>0 && distance<meleeOnContactdistance){
					Invoke("DoMelee", DelayBeforeMelee);
				}
				else{
					control.Shoot(aim);
				}
				
			}	
			
			// Every attack branch uses ammo, even when the specialist was out of range and did not
			// fire. Gatlings reload without the extra delay but still play the reload animation.
			currentAmmo--;
			if(currentAmmo == 0){
				currentAmmo = weaponSetup.ammo;
				if(!isGatling){
					lastShotTime = lastShotTime + weaponSetup.reloadTime;
				}
				control.networkView.RPC("PlayerReloadAnimation", RPCMode.All);
			}
			
			
			if(movementSetup.moveDelayAfterShooting>0 && !isMelee){
				lastShotTime = lastShotTime + movementSetup.moveDelayAfterShooting;
			}
			
			didAttackOnce = true;
		}
		
		// During a dodge or reposition, the enemy stops looking at the target when moving more
		// than 120° away from it. It resumes once the path ends (0) or grows longer than 10.
		if(waitToReachDest && target){
			Vector3 toTarget = target.position - transform.position;
			Vector3 toDest = agent.destination - transform.position;
			float angleFromTarget = Vector3.Angle(toTarget, toDest);
			if(angleFromTarget > 120f && looking && control.anim.GetFloat("Speed")>0.2f){
				looking = false;
				control.SetLookAtTarget(null);
			}
			
			if(agent.enabled && agent.pathStatus != NavMeshPathStatus.PathInvalid){
				if(agent.remainingDistance == 0 || agent.remainingDistance>10f){
					waitToReachDest = false;
					looking = true;
					control.SetLookAtTarget(target.transform);
				}
			}
		}
		else if(!waitToReachDest){
			float dist = Vector3.Distance(transform.position, startPosition);
			// Leash: beyond maxCampDistance from the spawn point, it abandons the chase and flees
			// home.
			if(dist > movementSetup.maxCampDistance){
				GoBackToCamp();
				state = AIState.fleeing;
			}
			else if(distance> movementSetup.ContactDistance + tampon || movementSetup.flank){
				//go CLOSER (or opposite end for flankVector)
				if(!tower  && !isBuffalo && target){
					Vector3 dest = target.position;
					if(movementSetup.flank){
						NavMeshHit hit;
						NavMesh.SamplePosition(dest + flankVector, out hit, 10, 1);
						dest = hit.position;
					}
					NavMesh.CalculatePath(transform.position, dest, -1, futurePath);
					
					if(!agent.pathPending && agent.enabled){
						
						// An invalid agent path makes the enemy deal 100 damage to itself at its
						// own position.
						if(agent.pathStatus == NavMeshPathStatus.PathInvalid){
							control.DoDamage(transform.position, 100, transform.position, Network.player, false, false, false, 0, false, -1, false,false);
						}
						else{
							agent.SetPath(futurePath);	
						}
					}
					
					//speed might be reduced passed slow down distance
					if(movementSetup.drunkSpeedBoost && agent.speed == initNavSpeed && (Time.time-randomDrunkBoostTime)>randomDrunkBoost){
						agent.speed = 7;
					}
				}
			}
			else if(distance<=movementSetup.ContactDistance && target){
				
				//play random taunt emote
				PlayFightEmote();
				
				//change of position on contact
				if(timeAtContact == 0){
					// Back-dating makes the first repositioning happen r seconds after contact,
					// with 1 ≤ r < delay. For example, with a delay of 4 and r of 2.5 at t=10,
					// timeAtContact is 8.5 and the move happens after t=12.5.
					timeAtContact = Time.time - changePositionOnContactDelay + Random.Range(1f, changePositionOnContactDelay);
				}
				else if(changePositionOnContactDelay>0 && Time.time - timeAtContact > changePositionOnContactDelay && !waitToReachDest && agent.speed>0){
					
					timeAtContact = Time.time;
					waitToReachDest = true;
					Vector3 randomMove = Random.insideUnitSphere * movementSetup.ContactDistance;
					randomMove += target.position;
					NavMeshHit hit;
					NavMesh.SamplePosition(randomMove, out hit, movementSetup.ContactDistance, 1);
					Vector3 finalPosition = hit.position;
					
					NavMesh.CalculatePath(transform.position, finalPosition, -1, futurePath);
					if(!agent.pathPending && agent.enabled){
						agent.SetPath(futurePath);
					}
				}
				else{
					// Holds position at contact and re-acquires the head look if it was lost.
					if(!tower && agent.enabled){agent.Stop(false);}
					if(!looking && target){
						looking = true;
						control.SetLookAtTarget(target);
					}
				}
				
				if(canSurrender && !shouldSurrender && !isBoss && !isBossAdd && !control.isAddCreature){
					// Since HP below baseHP also qualifies, any damage arms the surrender for
					// enemies that rolled canSurrender.
					if(control.hitPoints <= 2 || control.hitPoints< control.baseHP){
						shouldSurrender = true;
					}
				}
			}
		}	
	}
	
	/// <summary>
	/// Drops the look target and walks to startPosition, becoming idle within 0.5 of it. It
	/// re-engages if the target stays within AggroDistance of the camp point, not of the enemy.
	/// </summary>
	void GoBackToCamp(){
		if(looking){
			looking = false;
			if(!tower){
				control.SetLookAtTarget(null);
			}
		}
		
		if(!tower && agent.enabled && agent.speed > 0){
			if(agent.pathStatus == NavMeshPathStatus.PathInvalid){
				control.DoDamage(transform.position, 100, transform.position, Network.player, false, false, false, 0, false, -1, false,false);
			}
			else{
				agent.destination = startPosition;	
			}
		}
		
		float dist = Vector3.Distance(transform.position, startPosition );
		if(dist<0.5f){
			lastTarget = null;
			target = null;
			state = AIState.idle;
			if(agent.enabled){
				agent.Stop(false);
			}
		}
		
		if(target){
			float distance = Vector3.Distance(startPosition, target.position);
			if(distance <movementSetup.AggroDistance){
				state = AIState.attacking;
				lastShotTime = Time.time;
				if(!tower && agent.enabled){
					agent.destination = target.position;
				}
			}
		}
	}
	
	/// <summary>
	/// The first emote comes 2–9 s after the first call, then 6–19 s apart. Emote numbers 1–6 are
	/// sent to every peer.
	/// </summary>
	void PlayFightEmote(){
		if(!hasFightEmote){return;}
		if(lastEmoteTime==0){
			lastEmoteTime = Time.time;	
			emoteRandomTimer = Random.Range(2,10);
		}	
		
		if(Time.time-lastEmoteTime> emoteRandomTimer){
			int rnd = Random.Range(1,7);
			networkView.RPC("RPCPlayFightEmote", RPCMode.All, rnd);
			lastEmoteTime = Time.time;
			emoteRandomTimer = Random.Range(6,20);
		}
	}
	
	[RPC]
	void RPCPlayFightEmote(int i){
		control.emoting = true;
		control.anim.Play("emote"+i, 10);
		Invoke("StopEmoting", 2);
	}
	
	void StopEmoting(){
		control.emoting = false;
	}
	
	/// <summary>
	/// Undoes the registrations made in Awake, so nAI and the GameManager lists stay balanced.
	/// </summary>
	void OnDestroy(){
		if(donselleType==1){
			gameMgr.donzelles.Remove(this.gameObject);
		}
		
		if(isHumanoid){
			gameMgr.RemoveFromActiveCharIkAIList(control);
		}
		
		gameMgr.nAI--;
	}
	
	/// <summary>
	/// Wind-up then charge. The enemy freezes for 2 s with effects, then runs to a point 10 units
	/// past the target (bosses aim at the target itself). blind makes SlowUpdate return early, so
	/// this coroutine alone steers until the destination or the target is lost.
	/// </summary>
	IEnumerator BuffaloCharge(){
		looking = false;
		if(target){
			control.transform.LookAt(target);
		}
			
		agent.speed =0;
		
		networkView.RPC("BuffaloFX1",RPCMode.All);
		
		yield return new WaitForSeconds(2);
		
		networkView.RPC("BuffaloFX2",RPCMode.All);
		if(target){
			Vector3 dir = target.position - transform.position;
			
			Vector3 aim = target.position + (dir.normalized*10);
			blind = true;
			networkView.RPC("BuffaloBlind",RPCMode.All, blind);
			NavMeshHit hit;
			NavMesh.SamplePosition(aim, out hit, 10, 1);
			Vector3 finalPosition = hit.position;
			
			if(isBoss){
				finalPosition = target.position;	
			}
			
			NavMesh.CalculatePath(transform.position, finalPosition, -1, futurePath);
			
			if(!agent.pathPending && agent.enabled){
				// When the agent's current path has other than two corners, it heads to the
				// target's position instead of the computed charge path.
				if(agent.path.corners.Length!=2){
					agent.destination = target.position;	
				}
				else{
					agent.SetPath(futurePath);	
				}
			}
			
			control.transform.LookAt(target);
			control.SetLookAtTarget(null);
		}
		else{
			Vector3 ahead = transform.position + transform.forward * 10;
			NavMeshHit hit;
			NavMesh.SamplePosition(ahead, out hit, 1, 1);
			Vector3 finalPosition = hit.position;
			if(agent){
				agent.destination = finalPosition;
			}
			control.SetLookAtTarget(null);
		}
		
		networkView.RPC("BuffaloFX3",RPCMode.All);
		
		// The loop compares against the destination captured here, so later changes to the agent's
		// destination do not move the end point.
		Vector3 dest = agent.destination;
		agent.speed = buffChargeSpeed;
		if(isBoss){
			// Integer division: the default charge speed of 12 becomes 6 for bosses.
			agent.speed = buffChargeSpeed/2;	
		}
		
		while(Vector3.Distance(transform.position, dest) > 0.5f && target){
			yield return 0;	
			
		}
		
		audio.loop=false;
		networkView.RPC("BuffaloFX4",RPCMode.All);
		blind = false;
		networkView.RPC("BuffaloBlind",RPCMode.All, blind);
		
		// Clearing target and lastTarget lets CheckforTarget treat the next nearby player as new,
		// with fresh timers and sound.
		lastTarget = null;
		target = null;
		state = AIState.idle;
	}
	
	/// <summary>
	/// Saves aggro, ignorePlayer, blind and speed, then sets them so the enemy walks the route
	/// without fighting. A speed of 0 becomes 6 so it can move.
	/// </summary>
	public void FollowWaypoints(Transform[] waypoints){
		speedAtStart = agent.speed;
		if(speedAtStart ==0){
			agent.speed = 6;	
		}
		
		aggroAtDest = aggro;
		aggro = false;
		target = null;
		lastTarget = null;
		control.SetLookAtTarget(null);
		
		ignoreAtDest = ignorePlayer;
		ignorePlayer = true;
		
		blindAtDest = blind;
		blind = true;
		
		looking = false;
		
		StartCoroutine("SEQWaypoint", waypoints);
	}
	
	/// <summary>
	/// Advances when within 2 units of the current waypoint. After the last one, it restores the
	/// saved settings, makes that waypoint the new camp position and rotation, then either destroys
	/// the character or calls GoBackToCamp.
	/// </summary>
	IEnumerator SEQWaypoint(Transform[] waypoints){
		int i = 0;
		agent.destination = waypoints[i].position;
		yield return 0;
		
		while(true){
			float dist = Vector3.Distance(waypoints[i].position, transform.position);	
			if(dist<2f){
				i++;
				if(i<waypoints.Length){
					agent.destination = waypoints[i].position;
				}
				else{
					agent.speed = speedAtStart;
					aggro = aggroAtDest;
					ignorePlayer = ignoreAtDest;
					blind = blindAtDest;
					startPosition = waypoints[i-1].transform.position;
					startRotation = waypoints[i-1].transform.rotation;
					if(destroyOnWaypointArrival){
						control.DestroyCharacter();
					}
					else{
						GoBackToCamp();
					}
					yield break;	
				}
			}
			yield return 0;
		}
	}
	
	[RPC]
	void BuffaloBlind(bool on){
		// Shows buffaloCollider on every peer only while the charge is running.
		if(on){
			buffaloCollider.SetActive(true);
		}
		else{
			buffaloCollider.SetActive(false);		
		}
	}
	
	[RPC]
	void BuffaloFX1(){
		// Wind-up on all peers: the "gratte" animation, a random clip from indices 1–3, and
		// particle packs 0, 4 and 5.
		control.anim.Play("gratte", -1, 0);
		audio.clip = buffaloSoundPack[Random.Range(1,4)];
		audio.Play();
		buffaloFXPack[0].Play();
		buffaloFXPack[4].Play();
		buffaloFXPack[5].Play();
	}
	
	[RPC]
	void BuffaloFX2(){
	
		// Charge start: particle pack 1 and looping clip 0 until BuffaloFX4 stops the audio.
		buffaloFXPack[1].Play();
		audio.loop = true;
		audio.clip = buffaloSoundPack[0];
		audio.Play();
	}
	
	[RPC]
	void BuffaloFX3(){
		buffaloFXPack[4].Play();
		buffaloFXPack[5].Play();
	}
	
	[RPC]
	void BuffaloFX4(){
		audio.Stop();
	}
	
}
