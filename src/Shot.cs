/*
 * Projectile and melee-hit component. Fire picks one of three ways to move: a straight flight that
 * Update advances while go is set, an iTween arc that calls Boom when it ends (isBoulet, isAero),
 * or a physics throw with a timed Boom (isPlayerExplosive). Melee shots do not fly: Awake starts
 * DelayedMeleeHit, which later damages whichever character OnTriggerEnter stored in meleeCharcHit.
 * OnTriggerEnter acts on the other collider's tag and this shot's side string to deal damage,
 * trigger props or count misses, and many of its branches call DestroyThis. DestroyThis either
 * resets the object and returns it to ObjectPool or destroys it, and GameManager.onReset does the
 * same to any shot that is enabled.
 */
using UnityEngine;
using System.Collections;

public class Shot : MonoBehaviour {
	/// <summary>
	/// Decides whether DestroyThis and OnReset return the object to ObjectPool.instance or destroy
	/// it.
	/// </summary>
	public bool isPooled;

	public Transform lookat;
	public Transform autoRifleTarget;
	public bool fired;
	/// <summary>
	/// Set in Fire from lookat's parent or from autoRifleTarget; Update reads its dead flag to stop
	/// homing.
	/// </summary>
	CharController lookatChar;
	/// <summary>
	/// Lets a shot count as a miss at most once, since both range expiry in Update and the Terrain
	/// hit check it; rifle hits on AI also set it, so a rifle shot that hit is never counted as a
	/// miss.
	/// </summary>
	bool missed;
	/// <summary>
	/// Last AI or Player character a melee shot touched; DelayedMeleeHit damages it.
	/// </summary>
	CharController meleeCharcHit;
	public bool tetechercheuse;
	public GameObject mineCartToHide;
	public GameObject mineCart;

	public GameObject impactDecorPrefab;
	public AudioClip[] ricochets;
	public Color GunLightColor;

	public float stopDamageTimer = 0.5f;
	public GameObject bouletImpactAnim;
	public float delayedMeleeHitTime = 0.3f;
	public float contactDistance = 1.5f;
	public AudioClip impactSFX;

	public GameObject dropFX;
	public GameObject touchOnlydropFX;

	public GameObject mesh;
	public GameObject boomFX;
	public GameObject targetFX;

	public int damage = 1;
	public float speed = 10f;

	public bool isMelee;
	public bool isBoulet;
	public bool isPlayerExplosive;
	public bool isRevolver;
	public bool isGatling;
	public bool isFusil;
	public bool isShotgun;

	public GameObject[] pellets;

	public int bouletRadius = 2;
	public bool isOnHitExplosion;

	public int maxRifleTarget = 1;
	public Shot ExplosiveOnHitPrefab;
	/// <summary>
	/// Rifle hits so far. With maxRifleTarget 3 the shot passes through two targets and is
	/// destroyed on the third.
	/// </summary>
	int touchedTarget;

	/// <summary>
	/// Seconds after Awake before Boom is invoked; 0 or less turns this off.
	/// </summary>
	public int autoExplose;

	public bool rotateFlying;
	public bool flyOnDeath;

	public bool knifeRotation;
	public bool stopEffect;

	public TrailRenderer trail;

	/// <summary>
	/// True only for straight-flight shots after Fire; Update moves the shot only while it is set.
	/// </summary>
	bool go;
	Vector3 targetPos;
	Vector3 startPos;
	float startTime;

	public float maxDistance = 10f;
	/// <summary>
	/// Any nonzero value replaces the per-weapon range that Awake chooses.
	/// </summary>
	public float maxDistanceOveride;
	/// <summary>
	/// Multiplier taken from Fire's hp argument; hits deal damage*damageMod, for example 2*3 = 6.
	/// </summary>
	int damageMod;
	Vector3 direction;
	public string side;
	bool local;
	NetworkPlayer owner;
	private bool doMeleeAnim = true;

	CharController charOwner;

	public int ID;
	public bool isAero;

	public int maxTime;
	/// <summary>
	/// Captured on the first Fire so each later Fire scales the base speed: base 10 with modifier
	/// 1.5 gives 15, and a later modifier of 2 gives 20, not 30.
	/// </summary>
	float saveSpeed;
	/// <summary>
	/// Captured in Awake so Reset can restore damage.
	/// </summary>
	int saveDamage;

	/// <summary>
	/// Subscribed only while enabled, so a disabled shot does not respond to GameManager.onReset.
	/// </summary>
	void OnEnable(){
		GameManager.onReset += OnReset;
	}
	
	void OnDisable(){
		GameManager.onReset -= OnReset;	
	}

	/// <summary>
	/// Clears per-flight state so a pooled object starts its next Fire clean; speed is not restored
	/// here because Fire recomputes it from saveSpeed.
	/// </summary>
	void Reset(){
		damage = saveDamage;
		doMeleeAnim = false;
		lookat = null;
		autoRifleTarget = null;
		fired = false;
		lookatChar = null;
		missed = false;
		meleeCharcHit = null;
		touchedTarget = 0;
		go = false;
		targetPos = Vector3.zero;
		startPos = Vector3.zero;
		startTime = 0;
		direction = Vector3.zero;
		local = false;
		ID = 0;
	}

	void OnReset(){
		
		Reset();
		
		// Stops running iTween moves and rotations before the object is pooled or destroyed.
		iTween.Stop(gameObject);
		
		fired = false;
		if(isPooled){
			ObjectPool.instance.PoolObject(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
	

	void Awake () {
		if(trail){
		trail.enabled = false;
		}

		saveDamage = damage;
		if(isMelee){
			StartCoroutine("DelayedMeleeHit");
		}

		// The flags are checked in order, so the first one set wins: rifle 20, shotgun 6, gatling
		// 15, otherwise 10.
		if(isFusil) {
			maxDistance = 20;
		} else if(isShotgun) {
			maxDistance = 6;
		} else if(isGatling){
			maxDistance = 15;
		} else {
			maxDistance = 10;
		}

		if(maxDistanceOveride != 0){
			maxDistance = maxDistanceOveride;
		}

		// The boulet's collider stays off and zero-sized until Boom grows it to blast size.
		if(isBoulet){
			GetComponent<BoxCollider>().isTrigger = false;
			GetComponent<BoxCollider>().enabled = false;
			GetComponent<BoxCollider>().size = Vector3.zero;
		}

		if(isOnHitExplosion){
			Boom ();
		}
		
		// Invoke takes seconds, so an autoExplose of 3 fires Boom 3 s after Awake.
		if(autoExplose > 0){
			Invoke("Boom",autoExplose);
		}
	}

	void DestroyThis(){
		// Explosive kinds always leave through DestroyExplostion and are destroyed, never pooled.
		if(isBoulet || isAero || isPlayerExplosive){
			StartCoroutine(DestroyExplostion());
			return;
		}

		// drop FX
		if(((dropFX) && (isPooled))){
			GameObject dropEffect = ObjectPool.instance.GetObjectForType("DropFX", true);
			if(dropEffect != null){
				dropEffect.transform.position = transform.position;
			}
		}
		
		if(isPooled){
			iTween.Stop(gameObject);
			
			fired = false;
			
			// Reset runs before PoolObject so the next user of this object gets cleared state.
			Reset();
			ObjectPool.instance.PoolObject(gameObject);
		} else {
			Destroy(gameObject );
		}
	}
	
	/// <summary>
	/// After 0.2 s the collider is turned off and shrunk so it triggers nothing more, and the
	/// object is destroyed 2 s later.
	/// </summary>
	IEnumerator DestroyExplostion(){
		yield return new WaitForSeconds(0.2f);

		if(isPlayerExplosive){
			GetComponent<SphereCollider>().isTrigger = false;
			GetComponent<SphereCollider>().enabled = false;
			GetComponent<SphereCollider>().radius = 0;
		} else {
			GetComponent<BoxCollider>().isTrigger = false;
			GetComponent<BoxCollider>().enabled = false;
			GetComponent<BoxCollider>().size = Vector3.zero;
		}

		yield return new WaitForSeconds(2);
		Destroy(gameObject );
	}
	
	/// <summary>
	/// Copies touchOnlydropFX at that object's own position and rotation, detaches the copy and
	/// destroys it after 1 s.
	/// </summary>
	void TouchFX(){
		if(touchOnlydropFX != null){
			GameObject effect;
			effect =  (GameObject)Instantiate(touchOnlydropFX, touchOnlydropFX.transform.position, touchOnlydropFX.transform.rotation);
			effect.transform.parent = null;
			effect.SetActive(true);
			Destroy(effect, 1f);
		}
	}

	/// <summary>
	/// charOwner must not be null, because its position is read without a check. Fire sets the
	/// target, speed and owner, then chooses how the shot moves.
	/// </summary>
	public void Fire(Vector3 from, Vector3 to, bool local, float projectileSpeedModifier, NetworkPlayer owner, int hp, CharController charOwner, Color color, int wLevel){
		if(saveSpeed == 0f)
			saveSpeed = speed;

		fired = true;
		if(lookat){
			lookatChar = lookat.parent.GetComponent<CharController>();
		}

		// Checked after lookat, so when both are set lookatChar comes from autoRifleTarget.
		if(autoRifleTarget){
			lookatChar = autoRifleTarget.GetComponent<CharController>();
		}

		if(rotateFlying){	
			iTween.RotateBy(mesh, iTween.Hash("x", Random.Range(0f, 1f), "y", Random.Range(0f, 1f), "z", Random.Range(0f, 1f), "time", 1, "looptype", "loop", "easetype", "linear"));
		}
		if(knifeRotation){
			iTween.RotateBy(mesh, iTween.Hash("x", 1, "time", 1, "looptype", "loop",  "easetype", "linear"));
		}
		
		targetPos = to;

		if(isBoulet){
			// The boulet's target is moved by up to 1 unit at random; y is then set back to to.y,
			// so only the horizontal offset remains.
			targetPos += Random.insideUnitSphere*1f;
		}
		targetPos.y = to.y;
		
		startPos = from;

		Vector3 myPos = charOwner.transform.position;
		myPos.y = from.y;
		
		// When the target is within 2 units of the owner on the horizontal plane, a non-melee shot
		// aims 15 units straight ahead of the owner instead.
		if(Vector3.Distance(myPos, targetPos) < 2f && !isMelee){
			targetPos = from + charOwner.transform.forward*15;
			targetPos.y = to.y;
		}

		if(GetComponent<ShotFxScaler>()){
			GetComponent<ShotFxScaler>().init(wLevel);
		}

		startTime = Time.time;
		this.local = local;
		this.owner = owner;
		transform.LookAt(targetPos);

		damageMod = hp;
		this.charOwner = charOwner;
		speed = saveSpeed * projectileSpeedModifier;
		direction = (targetPos - startPos).normalized;

		// Three-point arc with its apex halfway along and raised 4 units, played over 2 s with
		// easeInCubic and ending in Boom; targetFX marks the landing point 1 unit below the
		// target.
		if(isBoulet){
			Vector3 dir = (targetPos - startPos).normalized;
			Vector3 apex = transform.position + dir*(Vector3.Distance(startPos, targetPos)/2);
			apex.y += 4;
			Vector3[] path = new Vector3[3];
			path[0] = transform.position;
			path[1] = apex;
			path[2] = targetPos;

			iTween.MoveTo(gameObject, iTween.Hash("path", path, "time", 2f, "easetype", iTween.EaseType.easeInCubic, "oncomplete",	"Boom"));

			Vector3 tFxPos = targetPos;
			tFxPos.y -= 1f;

			targetFX.transform.position = tFxPos;
			targetFX.SetActive(true);
		} else if(isAero){
			Vector3 dir = (targetPos - startPos).normalized;
			Vector3 apex = startPos + dir*(Vector3.Distance(startPos, targetPos)/2);
			apex.y += 8;
			Vector3[] path = new Vector3[3];
			path[0] = startPos;
			path[1] = apex;
			path[2] = targetPos;
			
			iTween.MoveTo(gameObject, iTween.Hash("path", path, "time", 2, "easetype", "linear", "oncomplete",	"Boom", "orienttopath", true));

			Vector3 tFxPos = targetPos;
			tFxPos.y += 0.1f;
			
			targetFX.transform.position = tFxPos;
			targetFX.SetActive(true);
		} else if (isPlayerExplosive){
			Vector3 dir = (targetPos - startPos).normalized;
			rigidbody.velocity = charOwner.GetComponent<CharacterController>().velocity;
			dir.y += 1;
			rigidbody.AddForceAtPosition(dir*200, transform.position);
			Invoke("Boom", 2.5f);
		} else {
			go = true;
		}
	}

	// Update is called once per frame
	void Update () {

		if(go){
			if(lookat){
				// Steers toward lookat every frame and lets go once that character is dead.
				direction = (lookat.transform.position - transform.position).normalized;
				if(lookatChar.dead){
					lookat = null;
				}
			}  else if (autoRifleTarget){
				// Aims 1 unit above the auto target's pivot.
				Vector3 tPos = autoRifleTarget.transform.position;
				tPos.y += 1;
				direction = (tPos - transform.position).normalized;

				if ((lookatChar) && (lookatChar.dead)){
					autoRifleTarget = null;
				}

				if (autoRifleTarget){
					Vector3 tPos2 = autoRifleTarget.transform.position;
					tPos2.y += 1;
					transform.LookAt(tPos2);
				}
			}

			// Moves speed units per second whatever the frame rate.
			transform.position += direction*Time.deltaTime*speed;
			if(lookat){
				transform.LookAt(lookat);
			}
		
			// Expires after maxTime seconds when maxTime > 0, or, for non-melee shots, once it is
			// maxDistance from startPos, for example 20 units for a rifle.
			if((maxTime > 0 && ((Time.time - startTime) > maxTime)) || (Vector3.Distance(startPos, transform.position) >= maxDistance && !isMelee) ){

				// Counts a miss only for this client's own non-melee player shot with a
				// MyCharacter, and only once; a miss also resets chain.
				if(side == "Player" && charOwner.networkView.isMine && !isMelee  && charOwner.GetComponent<MyCharacter>() &&  !missed){
					missed = true;
					charOwner.GetComponent<MyCharacter>().missedShot ++;
					charOwner.GetComponent<MyCharacter>().chain = 0;
				}
				DestroyThis();
			}
		}
	}
	
	/// <summary>
	/// Turns the collider into a damage trigger sized by bouletRadius (box edge or sphere radius)
	/// for stopDamageTimer seconds. It also hides the mesh, shakes the camera and plays the impact
	/// sound.
	/// </summary>
	public void Boom(){
		if(mineCartToHide){
			mineCartToHide.SetActive(false);
			mineCart.SetActive(false);
		}
		bouletImpactAnim.SetActive(true);	
		Transform fx = bouletImpactAnim.transform.FindChild("bullet_impact_FX");
		
		Camera.main.GetComponent<CamFollow>().StartShake(1,1f);
		targetFX.SetActive(false);

		if(isPlayerExplosive){
			GetComponent<SphereCollider>().isTrigger = true;
			GetComponent<SphereCollider>().enabled = true;
			GetComponent<SphereCollider>().radius = bouletRadius;
			// Kinematic stops physics from moving it, and it lets OnTriggerEnter run, since that
			// method returns early for a non-kinematic rigidbody.
			rigidbody.isKinematic = true;
		} else {
			GetComponent<BoxCollider>().isTrigger = true;
			GetComponent<BoxCollider>().enabled = true;
			GetComponent<BoxCollider>().size = new Vector3(bouletRadius,bouletRadius,bouletRadius);
		}
		mesh.SetActive(false);
		Invoke("StopDamage", stopDamageTimer);

		if(boomFX){
			boomFX.SetActive(true);
		}
		
		audio.PlayOneShot(impactSFX);
		
		if(fx){
			// Fades the impact FX's _TintColor alpha to 0 over 0.2 s after a 0.4 s delay.
			iTween.FadeTo(fx.gameObject, iTween.Hash("namedcolorvalue", "_TintColor", "alpha", 0, "time", 0.2f, "delay", 0.4f)); 
		}
		if(bouletImpactAnim.animation){
			bouletImpactAnim.animation.Play();
		}
	}
	
	/// <summary>
	/// Closes the damage window, then calls DestroyThis 1.5 s later; for explosive kinds
	/// DestroyThis adds DestroyExplostion's 2.2 s.
	/// </summary>
	void StopDamage(){
		if(isPlayerExplosive){
			GetComponent<SphereCollider>().isTrigger = false;
			GetComponent<SphereCollider>().enabled = false;
			GetComponent<SphereCollider>().radius = 0;
		} else {
			GetComponent<BoxCollider>().isTrigger = false;
			GetComponent<BoxCollider>().enabled = false;
			GetComponent<BoxCollider>().size = Vector3.zero;
		}


		Invoke("DestroyThis", 1.5f);
	}

	/// <summary>
	/// Damage is decided after a wait, not on contact. AI shots wait 0.01 s plus
	/// delayedMeleeHitTime (0.31 s by default); player shots wait 0.1 s and use a contactDistance
	/// of 2.
	/// </summary>
	IEnumerator DelayedMeleeHit(){
		go = false;

		if(side != "Player"){
			yield return new WaitForSeconds(0.01f);
		}

		// The collider is turned off here, so only contacts before this point can set
		// meleeCharcHit.
		collider.enabled = false;
		charOwner.GetComponent<CharController>().DoMeleeAnim();

		if(side != "Player"){
			yield return new WaitForSeconds(delayedMeleeHitTime);
		} else{
			yield return new WaitForSeconds(0.1f);
		}

		if(side == "Player"){
			contactDistance = 2;

		}

		// Damage lands only if the owner is alive and the stored target is still within
		// contactDistance of the shot.
		if((charOwner != null) && (!charOwner.dead) && (meleeCharcHit != null) && (Vector3.Distance(meleeCharcHit.transform.position, transform.position) < contactDistance)){
			int playerID = -1;
			if( (charOwner) && (side == "Player")){
				playerID = charOwner.GetComponent<PlayerControl>().playerID;
			}

			meleeCharcHit.DoDamage(transform.position, damage*damageMod, startPos, owner, flyOnDeath, isFusil, stopEffect, ID, false, playerID, true);

			TouchFX();
		}

		// The melee shot ends whether it hit or not.
		DestroyThis();
	}
	
	void OnTriggerEnter(Collider other)
	{

		// A thrown explosive in flight (non-kinematic) ignores triggers until Boom makes it
		// kinematic.
		if( (rigidbody) && (!rigidbody.isKinematic) ){
			return;
		}

		// On-hit explosions damage any character whatever the side; Kamikaze-tagged shots deal a
		// fixed 6 to AI, or to the parent of a player's trigger.
		if((isOnHitExplosion) && (other.GetComponent<CharController>())){
			other.GetComponent<CharController>().DoDamage(transform.position, damage, transform.position, Network.player, true);
		} else if(tag == "Kamikaze"){
			if(other.tag == "AI" && other.transform.GetComponent<CharController>()){
				other.transform.GetComponent<CharController>().DoDamage(transform.position, 6, transform.position, Network.player, true);
			} else if(other.tag == "playerTrigger" && other.transform.parent.GetComponent<CharController>()){
				other.transform.parent.GetComponent<CharController>().DoDamage(transform.position, 6, transform.position, Network.player, true);
			}
		} else {
			switch(other.tag){
			case "whiz":
				// The whiz sound plays for AI shots or for shots owned by another network player,
				// with pitch between 1 and 1.2.
				if((side == "AI" || owner != Network.player)){
					other.audio.pitch = Random.Range(1f, 1.2f);
					other.audio.Play();
				}
				break;
			case "destructible":
				if(side == "Player" || side == "InactivePlayer"){
					other.GetComponent<Destructible>().DoDamage(damage*damageMod);
					DestroyThis();
				}
				break;
			case "AI":
				if(side == "Player" || side == "InactivePlayer"){
					if(!isMelee){
						TouchFX();

						// The spawned explosive copies this shot's side.
						if(ExplosiveOnHitPrefab){
							Shot explosiveShot;
							explosiveShot = (Shot)Instantiate(ExplosiveOnHitPrefab, transform.position, Quaternion.identity);
							explosiveShot.side = side;
						}

						int playerID = -1;
						if( (charOwner) && ( charOwner.GetComponent<PlayerControl>())){
							playerID = charOwner.GetComponent<PlayerControl>().playerID;
						}
						
						other.GetComponent<CharController>().DoDamage(transform.position, damage*damageMod, startPos, owner, flyOnDeath, isFusil, stopEffect, ID, isShotgun, playerID);

						// A revolver shot is removed on its first AI hit only on the owner's
						// client. Rifles pass through until maxRifleTarget, and no other non-melee
						// kind is destroyed by this branch.
						if(isRevolver && owner == Network.player){
							DestroyThis();
						} else if(isFusil){
							missed = true;

							touchedTarget ++;
							if(touchedTarget >= maxRifleTarget){
								DestroyThis();
							}
						}
					} else {
						// A melee shot only records the target here; DelayedMeleeHit applies the
						// damage.
						meleeCharcHit = other.GetComponent<CharController>();
					}
				}
				break;
			case "Player":
				if(side == "AI"){
					if(ExplosiveOnHitPrefab){
						Shot explosiveShot;
						explosiveShot = (Shot)Instantiate(ExplosiveOnHitPrefab, transform.position, Quaternion.identity);
						explosiveShot.side = side;
					}
					if(!isMelee){
						TouchFX();
						// An AI hit on a player passes ID 0 and playerID -1; rifles pass through,
						// other kinds stop.
						other.GetComponent<CharController>().DoDamage(transform.position, damage*damageMod, startPos, owner, flyOnDeath, isFusil, stopEffect, 0, false, -1);
						if(isFusil){
							touchedTarget ++;
							if(touchedTarget >= maxRifleTarget){
								DestroyThis();
							}
						} else {
							DestroyThis();
						}
					} else {
						meleeCharcHit = other.GetComponent<CharController>();
					}
				}

				break;
			case "ExplosiveCrate":
				if(side == "Player" || side == "InactivePlayer"){
					other.GetComponent<ExplosiveCrate>().Action();
					if(isFusil){
						touchedTarget ++;
						if(touchedTarget >= maxRifleTarget){
							DestroyThis();
						}
					} else {
						DestroyThis();
					}
				}
				break;
			case "help":
				if((side == "Player" || side == "InactivePlayer") && charOwner.networkView.isMine){
					charOwner.GetComponent<PlayerControl>().gameMgr.GotoHelp();
					DestroyThis();
				}
				break;

			case "CoinChest":
				if((side == "Player" || (side == "InactivePlayer" )) && isMelee){
					doMeleeAnim = false;
					charOwner.GetComponent<PlayerControl>().ActionDelay(1f);
					charOwner.thisObject.GetComponent<Animator>().Play("kick", -1, 0f);
					other.GetComponent<CoinChest>().Action(startPos);
					DestroyThis();
				}
				break;
			case "knife":
				if((side == "Player" || side == "InactivePlayer" ) ){
					other.audio.Play();
					// The hit knife's parent becomes a physics object on layer 14, loses its Shot
					// component, is knocked away with force 200 to 400 and is destroyed after 4 s.
					other.transform.parent.gameObject.rigidbody.isKinematic = false;
					other.transform.parent.gameObject.collider.isTrigger = false;
					other.transform.parent.gameObject.layer = 14;
					Destroy(other.transform.parent.gameObject.GetComponent<Shot>());
					Destroy(other.transform.parent.gameObject, 4f);
					other.transform.parent.gameObject.rigidbody.AddForceAtPosition((transform.forward + Random.insideUnitSphere *2)*Random.Range(200,400), transform.position);
					DestroyThis();
				}
				break;

			case "ObjectToClick":
				if((side == "Player" || (side == "InactivePlayer" )) && isMelee){
					doMeleeAnim = false;
					charOwner.GetComponent<PlayerControl>().ActionDelay(1f);
					other.GetComponent<ObjectToClick>().Action();
					DestroyThis();
				}
				break;

				case "bombCrate":
				if((side == "Player" || (side == "InactivePlayer" )) && isMelee){
					doMeleeAnim = false;
					charOwner.GetComponent<PlayerControl>().ActionDelay(.2f);
					// Sets the owner's potion count to 3 and reports that count.
					charOwner.nHPPotion = 3;
					CharController.HPPotionUpdate(3);

					other.GetComponent<BombCrate>().Desactivate();
				
					DestroyThis();
				}
				break;

			case "ShopToClick":
				if((side == "Player" || (side == "InactivePlayer" )) && isMelee){
					// Returning skips DestroyThis, so copies on other clients are destroyed later
					// by DelayedMeleeHit.
					if(owner != Network.player){
						return;
					}
					doMeleeAnim = false;
					other.GetComponent<ShopClicker>().Action();
					DestroyThis();
				}
				break;

			case "clickFlag":
				if((side == "Player" || (side == "InactivePlayer" )) && isMelee){
					if(owner != Network.player){
						return;
					}
					charOwner.GetComponent<PlayerControl>().ActionDelay(1f);
					charOwner.GetComponent<PlayerControl>().gameMgr.ClickedOnGeneralBlueFlag();
					charOwner.thisObject.GetComponent<Animator>().Play("kick", -1, 0f);
					doMeleeAnim = false;
					DestroyThis();
				}
				break;

			case "clickBoomBoss":
				if((side == "Player" || (side == "InactivePlayer" )) && isMelee){
					if(owner != Network.player){
						return;
					}
					charOwner.GetComponent<PlayerControl>().ActionDelay(1f);
					// Names click01 to click08 map to 1 to 8 and clickwall maps to 9; any other
					// name sends nothing, but the kick still plays.
					if(other.gameObject.name==("click01") ){
					charOwner.GetComponent<PlayerControl>().gameMgr.ClickedOnClickDetonateurboss(1);
					}
					else if(other.gameObject.name==("click02") ){
						charOwner.GetComponent<PlayerControl>().gameMgr.ClickedOnClickDetonateurboss(2);
					}
					else if(other.gameObject.name==("click03") ){
						charOwner.GetComponent<PlayerControl>().gameMgr.ClickedOnClickDetonateurboss(3);
					}
					else if(other.gameObject.name==("click04") ){
						charOwner.GetComponent<PlayerControl>().gameMgr.ClickedOnClickDetonateurboss(4);
					}
					else if(other.gameObject.name==("click05") ){
						charOwner.GetComponent<PlayerControl>().gameMgr.ClickedOnClickDetonateurboss(5);
					}
					else if(other.gameObject.name==("click06") ){
						charOwner.GetComponent<PlayerControl>().gameMgr.ClickedOnClickDetonateurboss(6);
					}
					else if(other.gameObject.name==("click07") ){
						charOwner.GetComponent<PlayerControl>().gameMgr.ClickedOnClickDetonateurboss(7);
					}
					else if(other.gameObject.name==("click08") ){
						charOwner.GetComponent<PlayerControl>().gameMgr.ClickedOnClickDetonateurboss(8);
					}
					else if(other.gameObject.name==("clickwall") ){
						charOwner.GetComponent<PlayerControl>().gameMgr.ClickedOnClickDetonateurboss(9);
					}
					
					
					charOwner.thisObject.GetComponent<Animator>().Play("kick", -1, 0f);
					doMeleeAnim = false;
					DestroyThis();
				}
				break;
			case "revive" :
				if((side == "Player" || (side == "InactivePlayer" )) && isMelee){


					doMeleeAnim = false;

					// A copy that is not the owner's is destroyed without reviving anyone.
					if(owner != Network.player){
						DestroyThis();
						return;
					}

					if(!charOwner.GetComponent<PlayerControl>().reviving){
						charOwner.GetComponent<PlayerControl>().Revive(other.name);
					}
					DestroyThis();
				}
				break;

			case "bottle":
				if((side == "Player" ||  side == "InactivePlayer")  &&  charOwner.networkView.isMine) {

					// The combo goes up by 1 only if the bottle had not been touched before.
					if(!other.GetComponent<ComboBottle>().touched && charOwner.GetComponent<MyCharacter>()){
						charOwner.GetComponent<MyCharacter>().IncreaseCombo(1, "+1", transform.position);
					}

					other.GetComponent<ComboBottle>().Action();
					DestroyThis();
				}
				break;

			case "donzelleCage":
				if((side == "Player" ||  side == "InactivePlayer")  && isMelee) {

					// Gives 10000 points if the cage's donzelle is alive; the shot is not
					// destroyed here, so DelayedMeleeHit ends it.
					if(!other.GetComponent<DonzelleCage>().donzelle.dead){
						charOwner.GetComponent<MyCharacter>().AddPointNoCombo(10000, "donzelle", charOwner.transform.position);
					}

					other.GetComponent<DonzelleCage>().Action();

				}
				break;
			case "Terrain":
				// Non-melee, non-aero shots stop on terrain. Misses are counted under the same
				// rules as range expiry, and decor spawns only for side Player.
				if(!isMelee && !isAero){
					if(side == "Player" || (side == "InactivePlayer" )){
						if(charOwner.networkView.isMine && !isMelee  && charOwner.GetComponent<MyCharacter>() &&  !missed){

							missed = true;
							charOwner.GetComponent<MyCharacter>().missedShot ++;
							charOwner.GetComponent<MyCharacter>().chain = 0;
						}
					}

					if(impactDecorPrefab && side == "Player"){
						Instantiate(impactDecorPrefab, transform.position, Quaternion.identity);
					}
					
					DestroyThis();
				}
				break;
			}

		}
	}
}
