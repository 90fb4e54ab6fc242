/*
 * Runs a networked player: reading keyboard, mouse and InControl gamepad input, drawing the aim
 * cursor, moving and aiming the character, and reviving team mates over networkView RPCs. Awake
 * caches components, registers the player with GameManager and removes the motor from copies this
 * peer does not own; Start builds the gamepad action bindings. Update on the owning peer calls
 * InputLogic, which hands off to PlayerInput for actions and PlayerMoveInput for movement. OnGUI
 * first calls MouseAim and then draws the cursor, and both share lp, mousePosition and
 * padShopCursorPos, so each aim raycast uses the cursor position left by the previous GUI pass.
 * RPCSetupPlayer then gives each copy its ID, materials, name and look-at target.
 */
using UnityEngine;
using System.Collections;
using InControl;

public class PlayerControl : MonoBehaviour {
	public Camera mainCam;
	public ParticleSystem playerFX;
	public string playerName;
	public Vector2 mousePosition;
	public Texture2D cursorAim;
	public Texture2D cursorPad;
	public Texture2D cursorStandard;
	public bool gameIsRunning;
	public Material[] playerMats;
	public GameObject mesh;
	public int playerID = 0;
	private CharController control;
	private bool aiming = false;
	public Transform target;
	/// <summary>
	/// Roll charges, capped at MaxRoll. PlayerInput spends one per roll and InputLogic refills one
	/// per playerRollSpeed seconds.
	/// </summary>
	private int availableRoll = 0;
	private int MaxRoll = 3;
	/// <summary>
	/// Set both when a roll is spent and when a charge is refilled, so each recharge interval
	/// counts from the later of the two.
	/// </summary>
	private float lastRollTime = 0;
	public float RollChargeTime = 2;
	private int currentWeapon = 0;
	private int wIndex = 0;
	public string ignoreTAG;
	/// <summary>
	/// Rewritten every movement frame from the move input; ReviveWait cancels a revive when it is
	/// true.
	/// </summary>
	public bool movedSinceLastShoot = false;
	public bool playingWithGamePad = false;
	/// <summary>
	/// Last screen position of the cursor. In mouse mode it is Input.mousePosition taken when the
	/// aim cursor is drawn; in gamepad mode it is padShopCursorPos.
	/// </summary>
	private Vector2 lp;
	/// <summary>
	/// Toggled by DPadDown. When true the right stick moves a free cursor; when false the cursor
	/// sits on a ring around the screen centre.
	/// </summary>
	private bool padCursorMode=false;
	
	public GameManager gameMgr;
	
	public GameObject playerAim;
	public int padSensitivity = 5;
	
	// Weapon progress
	public int weapon1Level = 0;
	public int weapon2Level = 0;
	public int weapon3Level = 0;
	
	private Rect lastMouseRect;
	public PlayerActions playerActions;
	
	public bool sendLookBool = true;
	
	public bool noCursor;
	public bool reviving;
	
	public GameObject cursorFX;
	public delegate void UIEventHandler10(string t);
    /// <summary>
    /// Carries the revive countdown label; an empty string clears it when the revive ends or is
    /// cancelled.
    /// </summary>
    public static event UIEventHandler10 onRevive;
	
	void Start()
	{
		playerActions = new PlayerActions();
		LoadBindings();
		playerActions.ListenOptions.AllowDuplicateBindingsPerSet = true;
		playerActions.ListenOptions.MaxAllowedBindings = 1;
		playerActions.ListenOptions.IncludeKeys = false;
		padSensitivity = PlayerPrefs.GetInt("padSensitivity");
		// Only the owning peer equips its first weapon. EquipWeapon also sets aiming, which
		// PlayerInput requires for every action.
		if (networkView.isMine) EquipWeapon(1);
	}
	
	public void SaveBindings()
	{
		string data = playerActions.Save();
		PlayerPrefs.SetString("Bindings", data);
	}
	
	public void LoadBindings()
	{
		// A stored string comes from an earlier SaveBindings. Without one, the defaults are added
		// and saved, so later loads take this branch.
		if (PlayerPrefs.HasKey("Bindings"))
		{
			string data = PlayerPrefs.GetString("Bindings");
			playerActions.Load(data);
		}
		else
		{
			playerActions.Fire.AddDefaultBinding(InputControlType.RightBumper);
			playerActions.Melee.AddDefaultBinding(InputControlType.RightTrigger);
			playerActions.Roll.AddDefaultBinding(InputControlType.LeftBumper);
			playerActions.Bomb.AddDefaultBinding(InputControlType.LeftTrigger);
			SaveBindings();
		}
	}
	
	public void ResetBindings()
	{
		// The old action set is destroyed before it is replaced. LoadBindings reads the stored
		// "Bindings" key again whenever one exists.
		playerActions.Destroy();
		playerActions = new PlayerActions();
		LoadBindings();
		playerActions.ListenOptions.AllowDuplicateBindingsPerSet = true;
		playerActions.ListenOptions.MaxAllowedBindings = 1;
		playerActions.ListenOptions.IncludeKeys = false;
	}
	
	void OnGUI()
	{
		// MouseAim runs before drawing, so it raycasts from the lp and mousePosition written by
		// the previous GUI pass.
		MouseAim();
		if(noCursor)
			return;
		// Three modes. Mouse play draws the aim cursor on playerAim. A hidden aim cursor (menus)
		// draws the standard cursor. Gamepad play draws the pad cursor.
		if(playerAim!=null && !gameMgr.uimgr.hideAimCursor && !playingWithGamePad){
			Vector2 coordonnees = mainCam.WorldToScreenPoint(playerAim.transform.position);
			
			// Screen coordinates start at the bottom left and GUI coordinates at the top left.
			// With a height of 1080, a screen y of 100 becomes a GUI y of 980.
			coordonnees.y = Screen.height - coordonnees.y;
			
			int s = 48;
			if(aiming){
				s = 64;
			}
			// The rect is centred on the point: x 500 with s 48 gives a left edge of 476.
			lastMouseRect = new Rect( coordonnees.x - s/2, coordonnees.y - s/2, s, s );

			
			// Stored as the baseline the hidden-cursor branch measures mouse movement from.
			lp = Input.mousePosition;
			GUI.DrawTexture(lastMouseRect, cursorAim);
			gameMgr.uimgr.cursorFX.transform.position = Vector3.zero;
		}
		else if( gameMgr.uimgr.hideAimCursor && !playingWithGamePad){
			int s = 64;
			Vector2 diff = (Vector2)Input.mousePosition - lp;
			// The standard cursor moves from the last aim rect by the mouse delta. Y is subtracted
			// because the GUI y axis is flipped.
			Rect cursorRect = new Rect( lastMouseRect.x + diff.x, lastMouseRect.y - diff.y, s, s );
			GUI.DrawTexture(cursorRect, cursorStandard);
		
			// Converts the cursor back to screen space at its centre (s/2 across, 32 down, half of
			// 64) so cursorFX can follow it.
			mousePosition = new Vector2(cursorRect.x+s/2, Screen.height-(cursorRect.y+32));
			Vector3 cursorWorldPos = gameMgr.uimgr.camera.ScreenToWorldPoint(mousePosition);
			// Places the effect 6 units in front of the UI camera.
			cursorWorldPos.z = 6.0f;
			gameMgr.uimgr.cursorFX.transform.position = cursorWorldPos;
		}
		
		else if(playingWithGamePad)
		{
			if(gameMgr.uimgr.hideAimCursor)
				return;
			
			Vector2 coordonnees = mainCam.WorldToScreenPoint(playerAim.transform.position);
			coordonnees.y = Screen.height - coordonnees.y;
			
			int s = 48;
			if(aiming){
				s = 64;
			}
			
			// Free cursor: it moves by stick times (7+padSensitivity) pixels per GUI pass, and x
			// is scaled by the aspect ratio. With sensitivity 5, full stick and 16:9, that is
			// about 21.3 px across. It is then clamped to x in [2s, width-2s] and y in [0,
			// height-s].
			if(padCursorMode)
			{
				lastMouseRect = new Rect( coordonnees.x - s/2, coordonnees.y - s/2, s, s );
				float aspect = (float)Screen.width/Screen.height;
				padShopCursorPos.x += InputManager.ActiveDevice.RightStickX*(7+padSensitivity)*aspect;
				padShopCursorPos.y += InputManager.ActiveDevice.RightStickY*(7+padSensitivity);
				if(padShopCursorPos.x<s*2)
					padShopCursorPos.x =s*2;
				if(padShopCursorPos.x>Screen.width-s*2)
					padShopCursorPos.x =Screen.width-s*2;
				if(padShopCursorPos.y<0)
					padShopCursorPos.y=0;
				if(padShopCursorPos.y>Screen.height-s)
					padShopCursorPos.y =Screen.height-s;
			
				lp = padShopCursorPos;
				GUI.DrawTexture(lastMouseRect, cursorAim);
				gameMgr.uimgr.cursorFX.transform.position = Vector3.zero;
			
				mousePosition = lp;
				
			}
			else{
				lastMouseRect = new Rect( coordonnees.x - s/2, coordonnees.y - s/2, s, s );
				Vector2 pad = new Vector2(InputManager.ActiveDevice.RightStickX, InputManager.ActiveDevice.RightStickY);
				// Only the stick's direction is kept; the distance from the centre comes from
				// forward below.
				pad = pad.normalized;
				Vector2 center = new Vector2(Screen.width/2f, Screen.height/2f);
				// The smoothing rate is 10 by default. It drops to padSensitivity only while the
				// stick is pushed past half and points within 1 unit of the current smoothed
				// direction.
				float sensibility = 10;
				if(InputManager.ActiveDevice.RightStick.Value.magnitude>.5f){
					if((pad - padLerp).magnitude < 1){
						sensibility = padSensitivity;
					}
				}
				padLerp.x = Mathf.Lerp(padLerp.x, pad.x, Time.deltaTime*sensibility);
				padLerp.y = Mathf.Lerp(padLerp.y, pad.y, Time.deltaTime*sensibility);
				
				// Ring radius: with a height of 1080 this is 360 - 64 = 296 px around the screen
				// centre.
				float forward = Screen.height/3f - 64;
				padShopCursorPos.x = padLerp.x*forward+center.x;
				padShopCursorPos.y = padLerp.y*forward+center.y;
			
				lp = padShopCursorPos;
				
				// Since pad is normalized, this passes whenever the stick is off centre at all.
				if(pad.magnitude>0.2f){
					Matrix4x4 oldM = GUI.matrix;
					Vector2 rot = new Vector2(lastMouseRect.x + 32, lastMouseRect.y + 32);
					Vector2 fromCenter = padShopCursorPos - center;
					// Atan2(x, y) measures the angle from the +y axis, turning the pad cursor to
					// point outward along the ring.
					float degree = Mathf.Atan2(fromCenter.x, fromCenter.y)*Mathf.Rad2Deg;
					GUIUtility.RotateAroundPivot(degree, rot);
					GUI.DrawTexture(lastMouseRect, cursorPad);
				}
					
			
				gameMgr.uimgr.cursorFX.transform.position = Vector3.zero;
			
				mousePosition = lp;
				
			}
			
			
			
			
		}
	}



	void Awake()
	{
		mainCam=Camera.main;
		cmotor = GetComponent<CharacterMotorC>();
		control = GetComponent<CharController>();
		// GameManager is found by object name; the player is registered in its AIplayerList, which
		// ReviveWait searches.
		gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		gameMgr.RegisterPlayerToAI(gameObject);
		// Only the owning peer keeps the motor. PlayerMoveInput, which uses cmotor, runs only on
		// the owner.
		if (!networkView.isMine) Destroy(cmotor);
		SetupLocalPlayer();
	}
	
	static public void OnRevive(string t) {
        if (onRevive != null)
            onRevive(t);
    }
	
	public void Revive(string tomb){
		
		// Maps "tomb1" to "tomb4" to player IDs 1 to 4; any other name leaves 0.
		int tombIndex = 0;
		if(tomb == "tomb1")
		{
			tombIndex = 1;
		}
		else if(tomb == "tomb2")
		{
			tombIndex = 2;
		}
		else if(tomb == "tomb3")
		{
			tombIndex = 3;
		}
		else if(tomb == "tomb4")
		{
			tombIndex = 4;
		}
		
		// The revive animation plays on every peer, while the timer runs only on this instance.
		networkView.RPC("LocalRevive", RPCMode.All);
		StartCoroutine("ReviveWait", tombIndex);
	}
	
	[RPC]
	public void LocalRevive()
	{
		// lockanim is set before playing "revive"; StopLocalRevive clears it and sets Speed to
		// 0.2.
		GetComponent<CharController>().anim.SetBool("lockanim", true);
		GetComponent<CharController>().anim.Play("revive");
	}
	
	[RPC]
	public void StopLocalRevive()
	{
		GetComponent<CharController>().anim.SetBool("lockanim", false);
		GetComponent<CharController>().anim.SetFloat("Speed", 0.2f);
	}
	
	IEnumerator ReviveWait(int id){
		reviving = true;
		GameObject playerToRevive = null;
		// Finds the revive target by playerID; if several match, the last one wins.
		foreach(GameObject g in gameMgr.AIplayerList)
		{
			if(g.GetComponent<PlayerControl>().playerID == id)
			{
				playerToRevive = g;
			}
		}
		float startTime = Time.time;
		while(Time.time - startTime < control.pSkills.playerRezSpeed){
			// Countdown label: with playerRezSpeed 3 and 1.2 s elapsed, it reads "Reviving 1.8".
			string label = "Reviving "+(control.pSkills.playerRezSpeed - (Time.time - startTime)).ToString("F1");
			OnRevive(label);
			// Cancels if this player moves, the target is missing or already alive, or this player
			// has died. The animation is stopped on all peers and the label cleared.
			if(movedSinceLastShoot || playerToRevive == null || !playerToRevive.GetComponent<CharController>().dead || GetComponent<CharController>().dead){
				networkView.RPC("StopLocalRevive", RPCMode.All);
				reviving = false;
				OnRevive("");
				yield break;
			}
			yield return 0;
		}
		OnRevive("");
		foreach(GameObject g in gameMgr.AIplayerList)
		{
			if(g.GetComponent<PlayerControl>().playerID == id)
			{
				// Sent to all peers, but MakeClienttRespawn acts only where the target's view is
				// owned. The reviver earns 1000 points at the target's position.
				g.networkView.RPC("MakeClienttRespawn", RPCMode.All);
				gameMgr.selfPlayer.GetComponent<MyCharacter>().AddPointNoCombo(1000, "", g.transform.position);
			}
		}
		Steamworks.SteamUserStats.SetAchievement("ACH_RES");
		Steamworks.SteamUserStats.StoreStats();
		networkView.RPC("StopLocalRevive", RPCMode.All);
		reviving = false;
	}
	
	[RPC]
	void MakeClienttRespawn(){
		// Runs on every peer; only the one owning this view respawns its own self player.
		if(networkView.isMine)
			gameMgr.selfPlayer.gameObject.GetComponent<CharController>().ForceRespawn(true);
	}
	
	public void ResetRoll(){
		availableRoll = MaxRoll;
		gameMgr.uimgr.SetRoll(availableRoll);
	}
	
	/// <summary>
	/// Smoothed ring direction of the right stick, eased toward the current stick direction in
	/// OnGUI.
	/// </summary>
	private Vector2 padLerp;
	private bool padLock;
	private Vector2 padLockDiff;
	private bool padLongDistance = false;

	#region Network
	
	CharacterMotorC cmotor;
	
	[RPC]
	public void RPCSetupPlayer(int playerID)
	{
		// IDs are 1-based: player 1 uses playerMats[0] and charColors[0].
		this.playerID = playerID;
		mesh.renderer.material = playerMats[playerID-1];
		playerFX.renderer.material.SetColor("_Emission", control.charColors[playerID-1]);
		// The owner hides its own particle effect; remote copies keep it.
		if (networkView.isMine)
		playerFX.gameObject.SetActive(false);
		gameObject.name = "Player_"+playerID.ToString();
		if(networkView.isMine)
		{
			gameObject.name = gameObject.name+"(local)";
			// The owner aims at the scene's PlayerAim object and streams its position to the other
			// peers.
			playerAim = GameObject.Find("PlayerAim");
			control.lookAtTarget = playerAim.transform;
			StartCoroutine("SendLookAtPosition");
			gameMgr.uimgr.AddHeadID(playerID, true);
		}
		else
		{
			// Remote copies ask the server for the name. The server answers only for its own
			// player, through SetRemoteName.
			networkView.RPC("WhatIsMyName", RPCMode.Server);
			gameObject.name = gameObject.name+"(remote)";
			gameMgr.uimgr.AddHeadID(playerID, false);
			// C'est ici que j'ai mis un dummy.
			dummyNetLookat = new GameObject("dummynetlookat");
			control.lookAtTarget = dummyNetLookat.transform;
		}
		
		// Outliner.Init runs after the name and ID are set, on every copy.
		gameObject.GetComponent<Outliner>().Init();
		
		
		
		
	}
	
	IEnumerator SendLookAtPosition(){
		// Sends the aim position to the other peers once per frame until sendLookBool is cleared
		// or coroutines are stopped in OnDestroy.
		while(sendLookBool)
		{
			networkView.RPC("NetworkLookAtPos", RPCMode.Others, playerAim.transform.position);
			yield return 0;
		}
		yield break;
	}
	
	GameObject dummyNetLookat;
	
	[RPC]
	public void NetworkLookAtPos(Vector3 p){
		// Copies without the dummy, such as the owner's, ignore the update.
		if(dummyNetLookat){
			dummyNetLookat.transform.position = p;
		}
	}
	
	[RPC]
	public void WhatIsMyName()
	{
		if(networkView.isMine)
			networkView.RPC("SetRemoteName", RPCMode.Others, playerName);
	}
	
	[RPC]
	public void SetRemoteName(string name)
	{
		playerName = name;
		// The two leading line breaks move the name down in the head label at index playerID-1.
		gameMgr.uimgr.playerNames[playerID-1].text = "\n\n"+name;
		
	}
	
	public void SetupLocalPlayer()
	{
		if(networkView.isMine)
		{	
		
		mainCam.GetComponent<CamFollow>().target = gameObject.transform;
		
		// Coin magnet: a radius-2 trigger sphere tagged "magnetic" at the player's origin. Its
		// kinematic rigidbody lets the trigger move with the player.
		GameObject coinMag = new GameObject("Coin Magnet");
		coinMag.transform.parent = gameObject.transform;
		coinMag.transform.localPosition = Vector3.zero;
		SphereCollider sph = coinMag.AddComponent<SphereCollider>();
		coinMag.AddComponent<Rigidbody>();
		coinMag.rigidbody.isKinematic = true;
		sph.radius = 2.0f;
		sph.isTrigger = true;
		coinMag.tag = "magnetic";
		
		SetupPad();
		ResetRoll();
		
		}
		else
		{
			// Remote copies turn off their "playerlight" child.
			transform.FindChild("playerlight").gameObject.SetActive(false);
		}
	}
	
	KeyCode[] validKeyCodes;
	
	KeyCode k_moveLeft;
	KeyCode k_moveRight;
	KeyCode k_moveUp;
	KeyCode k_moveDown;
	KeyCode k_roll;
	KeyCode k_reload;
	KeyCode k_invinciblepotion;
	KeyCode k_quickWeapon1;
	KeyCode k_quickWeapon2;
	KeyCode k_quickWeapon3;
	KeyCode k_shoot;
	KeyCode k_melee;
	KeyCode k_draw;
	KeyCode k_mirroraim;
	
	public void SetupPad(){
		if(validKeyCodes == null)
			validKeyCodes = (KeyCode[]) System.Enum.GetValues(typeof(KeyCode));
		
		// PlayerPrefs hold an index into the KeyCode values array, not the key code itself. A
		// missing key reads as 0, which selects the first entry.
		k_moveLeft = validKeyCodes[PlayerPrefs.GetInt("k_left")];
		k_moveRight = validKeyCodes[PlayerPrefs.GetInt("k_right")];
		k_moveUp = validKeyCodes[PlayerPrefs.GetInt("k_up")];
		k_moveDown = validKeyCodes[PlayerPrefs.GetInt("k_down")];
		k_roll = validKeyCodes[PlayerPrefs.GetInt("k_roll")];
		k_reload = validKeyCodes[PlayerPrefs.GetInt("k_reload")];
		k_invinciblepotion = validKeyCodes[PlayerPrefs.GetInt("k_potion1")];
		k_quickWeapon1 = validKeyCodes[PlayerPrefs.GetInt("k_w1")];
		k_quickWeapon2 = validKeyCodes[PlayerPrefs.GetInt("k_w2")];
		k_quickWeapon3 = validKeyCodes[PlayerPrefs.GetInt("k_w3")];
		k_draw = validKeyCodes[PlayerPrefs.GetInt("k_draw")];
		k_shoot = validKeyCodes[PlayerPrefs.GetInt("k_shoot")];
		k_melee = validKeyCodes[PlayerPrefs.GetInt("k_melee")];
		k_mirroraim = validKeyCodes[PlayerPrefs.GetInt("k_mirroraim")];
	}
	
	void LateUpdate(){
	}

	
	#endregion
	
	
	void Update()
	{
		if(!networkView.isMine)
			return;
		
		
		InputLogic();
		if(!control.dead)
		{
			if(!control.GetComponent<CharacterController>().isGrounded)
			{
				// Counts time spent airborne; it resets on touching the ground.
				fallT+=Time.deltaTime;
			}
			else
			{
				fallT=0;
			}
			
			// After half a second airborne, the player is snapped to the respawn height while
			// keeping x and z.
			if(fallT>0.5f){
				fallT = 0;
				Vector3 pos = transform.position;
				pos.y = control.respawnPosition.y;
				transform.position = pos;
			}
		}
		
	}
	
	float fallT = 0;
	
	public Outliner currentOutline;
	
	private bool moveInFixed;
	public GameObject chickenPrefab;
	
	private bool actionDelay = false;

	float shotTimer = 0;
	float shotDelay = 0;
	bool needWheelZero = false;
	
	public Vector3 aimOverride = Vector3.zero;
	public bool waitButtonUp = false;
	public float speed = 6.0f;
	public float jumpSpeed = 8.0f;
	public float gravity = 20.0f;
	private Vector3 moveDirection = Vector3.zero;
	private bool waitRightStickRelease = false;
	
	
	
	int weaponConditionPoint = 0;
	Vector2 prevMousePos;
	private Vector2 padShopCursorPos;
	
	
	
	void ResetCursor(){
		gameMgr.uimgr.cursorFX.GetComponent<ParticleSystem>().simulationSpace = ParticleSystemSimulationSpace.Local;
		gameMgr.uimgr.cursorFX.GetComponent<ParticleSystem>().startSpeed = .01f;
		gameMgr.uimgr.cursorFX.GetComponent<ParticleSystem>().maxParticles = 6;
		gameMgr.uimgr.cursorFX.GetComponent<ParticleSystem>().Play();
	}

	
	void InputLogic()
	{
		// A click while the aim cursor is hidden bursts two world-space particles, then
		// ResetCursor restores the local trail settings one second later.
		if(gameMgr.uimgr.hideAimCursor && Input.GetMouseButtonDown(0)){
			gameMgr.uimgr.cursorFX.GetComponent<ParticleSystem>().simulationSpace = ParticleSystemSimulationSpace.World;
			gameMgr.uimgr.cursorFX.GetComponent<ParticleSystem>().startSpeed = .3f;
			gameMgr.uimgr.cursorFX.GetComponent<ParticleSystem>().maxParticles = 8;
			gameMgr.uimgr.cursorFX.GetComponent<ParticleSystem>().Emit(2);
			gameMgr.uimgr.cursorFX.GetComponent<ParticleSystem>().Stop();
			Invoke("ResetCursor", 1);
		}
		if(!networkView.isMine || control.dead)
			return;
		
		// Typing in chat blocks actions and movement, but roll recharge and hover outlining below
		// still run.
		if(!gameMgr.GetComponent<Chat>().OnInput)
		{
			PlayerInput();
			PlayerMoveInput();
		}
		// Refills one roll charge per playerRollSpeed seconds until MaxRoll. For example, with
		// speed 2, an empty bar refills in 6 s.
		if(availableRoll<MaxRoll && Time.time - lastRollTime>control.pSkills.playerRollSpeed){
			availableRoll++;
			gameMgr.uimgr.SetRoll(availableRoll);
			lastRollTime = Time.time;
		}
		if (!gameMgr.disablePlayerInput && playerAim)
		{
			Vector2 coordonnees = mainCam.WorldToScreenPoint(playerAim.transform.position);
			Ray ray = mainCam.ScreenPointToRay(coordonnees);
			RaycastHit hit;
			// Hover raycast against layers 19 and 10 from the aim cursor's screen point.
			int mask = 1 << 19 | 1 << 10;
			if (Physics.Raycast(ray, out hit,100f, mask))
			{
				// The outline changes only when a different object is hit whose tag is not
				// ignoreTAG; the previous outline is switched off first.
				if(hit.collider.GetComponent<Outliner>()!= currentOutline && ignoreTAG != hit.collider.gameObject.tag){
					if(currentOutline!=null){
						currentOutline.Outline(false);
					}
					currentOutline = hit.collider.GetComponent<Outliner>();
					if(currentOutline!=null){
						currentOutline.Outline(true);
					}
				}
				
				// Aims one unit above a hovered object's position. A "ShopToClick" hit leaves
				// aimOverride as it was.
				if(hit.collider.tag != "ShopToClick"){
						aimOverride = hit.collider.transform.position;
						aimOverride.y++;
				}
			}
			else
			{
				if(currentOutline){
					currentOutline.Outline(false);
					currentOutline = null;
				}
				// Vector3.zero means no override; the shoot and bomb code check for it.
				aimOverride = Vector3.zero;
			}
		}
	}
	
	/// <summary>
	/// Blocks movement and actions for sec seconds, until EnableAction runs through Invoke.
	/// </summary>
	public void ActionDelay(float sec){
		actionDelay = true;
		Invoke("EnableAction", sec);
	}
	
	void EnableAction(){
		actionDelay = false;
	}
	
	void PlayerMoveInput()
	{
		if (gameIsRunning && !gameMgr.disablePlayerInput && !actionDelay)
		{
			if(control.rolling){
				// Returns without sending new input, so the roll is not steered.
				return;
			}
			float zMove = 0;
			// When both are held, up beats down and left beats right.
			if(Input.GetKey(k_moveUp))
			{
				zMove = 1;
			}
			else if(Input.GetKey(k_moveDown))
			{
				zMove = -1;
			}
			
			float xMove = 0;
			if(Input.GetKey(k_moveLeft))
			{
				xMove = -1;
			}
			else if(Input.GetKey(k_moveRight))
			{
				xMove = 1;
			}
			
			// Any left-stick movement switches to gamepad mode once and centres the pad cursor.
			// MouseAim switches back when the mouse moves.
			if((InputManager.ActiveDevice.LeftStickX != 0 || InputManager.ActiveDevice.LeftStickY != 0) && !playingWithGamePad)
			{
				playingWithGamePad = true;
				padShopCursorPos = new Vector2(Screen.width/2, Screen.height/2);
			}

			
			if(playingWithGamePad)
			{
				xMove = InputManager.ActiveDevice.LeftStickX;
				zMove = InputManager.ActiveDevice.LeftStickY;
			}
					
			if(xMove==0 && zMove==0)
			{
				movedSinceLastShoot = false;
				
			}
			else 
			{
				movedSinceLastShoot = true;
				
			}
			// The vector is normalized, then scaled by its magnitude squared, capped at 1. A stick
			// at 0.5 gives 0.25. A keyboard diagonal of magnitude 1.414 is capped and stays unit
			// length.
			Vector3 moveAmount = new Vector3(xMove, 0, zMove );
			if( moveAmount!= Vector3.zero )
			{
					float mag = moveAmount.magnitude;
					moveAmount /= mag;
					mag = Mathf.Min(1, mag);
					mag *= mag;
					moveAmount *= mag;
			}
			
			// custoCamera 1, 2 and 3 rotate input by 180, 90 and -90 degrees about y so it matches
			// the camera's orientation.
			if( gameMgr.gameParams != null && gameMgr.gameParams.custoCamera==1){
				
				moveAmount = Quaternion.Euler(0,180,0)*moveAmount;
				
			}
			else if( gameMgr.gameParams != null && gameMgr.gameParams.custoCamera==2){
				
				moveAmount = Quaternion.Euler(0,90,0)*moveAmount;
				
			}
			else if( gameMgr.gameParams != null && gameMgr.gameParams.custoCamera==3){
				
				moveAmount = Quaternion.Euler(0,-90,0)*moveAmount;
				
			}
			
			// The motor gets only the direction, while CharController receives the scaled amounts.
			cmotor.inputMoveDirection = moveAmount.normalized;
			control.PlayerInput(moveAmount.x, moveAmount.z);
		
		
		
		}
		else
		{
			control.PlayerInput(0, 0);
			cmotor.inputMoveDirection = Vector3.zero;
		}
	}
	
	
	void PlayerInput()
	{
		
		
		var inputDevice = InputManager.ActiveDevice;
		// While help is shown, any key closes it and consumes this frame's input.
		if (gameMgr.inHelp && Input.anyKeyDown) {
			gameMgr.disablePlayerInput = false;
			gameMgr.uimgr.HideHelp();
			gameMgr.inHelp = false;
			return;
		}
		Vector2 tv = Vector2.zero;
		
		if (gameIsRunning && !gameMgr.disablePlayerInput && !actionDelay)
		{
			
			if(Input.GetKey(k_mirroraim)){
				control.SetaimMirror(true);
			}
			else
			{
				control.SetaimMirror(false);
			}
			
			
			shotDelay = 0;
			if(control.currentWeaponLayer==2){
				shotDelay = 0.2f;
			}
			
			// On Tire ou roll!
			if( Input.GetKeyDown(k_roll) || playerActions.Roll.WasPressed )
			{
				
				// Spending a charge restarts the recharge timer. The roll follows the facing
				// direction, not the stick.
				if( availableRoll > 0 && !control.rolling )
				{
					waitRightStickRelease = true;
					availableRoll--;
					gameMgr.uimgr.SetRoll(availableRoll);
					lastRollTime = Time.time;
					control.Roll(transform.forward);
				}
			}
			if( inputDevice.DPadDown.WasPressed)
			{
				if(padCursorMode){
					padCursorMode = false;
				}
				else{
					padCursorMode = true;
				}
				
			}
			
			// Shoot, bomb, melee and reload all need aiming, which EquipWeapon sets. The else-if
			// chain allows one of them per frame, in that priority.
			if( aiming ){
			
			if(Input.GetKeyDown(k_shoot) || playerActions.Fire.WasPressed){
				// Viewport offset from the screen centre, each axis in -0.5 to 0.5.
				tv = mainCam.ScreenToViewportPoint(Input.mousePosition);
				tv = tv-new Vector2(0.5f,0.5f);
				// The player turns toward the mouse only when nearly standing still, not mirrored
				// and not using a gamepad.
				if(control.anim.GetFloat("Speed")<=0.2f)
				{
					if(!control.aimMirror && !playingWithGamePad)
					{
						control.PlayerTurnInput(tv.x, tv.y);
					}
				}
				
				// Si on joue on reduit la levelhit. Sauf en COOP ou on est un Chillax
				if( gameMgr.currentPlayerWeapon.conditionPercentage > 0 )
				{
					if(gameMgr.gameParams != null  &&  gameMgr.gameParams.coop  &&  gameMgr.gameParams.custoInertia==0)
					{
					}
					else
					{
						// Every 20 shots cost 1% condition, except in coop with custoInertia 0.
						weaponConditionPoint++;
					}
					if( weaponConditionPoint >= 20 ){
						weaponConditionPoint = 0;
						gameMgr.currentPlayerWeapon.conditionPercentage--;
					}
					
					// At 0% condition a random English or French line is spoken, and SetWeapon
					// runs.
					if( gameMgr.currentPlayerWeapon.conditionPercentage==0) {
						string[] words = {"My gun needs maintenance", "I'd better find a gunsmith soon", "When is the last time I cleaned this gun?", "I could use some better tools"};
						if(PlayerPrefs.GetString("lang") == "fr")
							words = new string[]{"Mon arme a besoin d'un nettoyage", "Il faut que je fasse reparer mon arme", "Mon arme est en mauvais etat", "J'ai besoin d'un meilleur equipement"};
						
						gameMgr.uimgr.StartCoroutine("PlayerSay", words[Random.Range(0, words.Length)]);
						gameMgr.SetWeapon();
					}
				}
				int rr = Random.Range(0, 100);
				// Coincer
				if(gameMgr.currentPlayerWeapon.conditionPercentage < 50 && rr > 100 - (100-gameMgr.currentPlayerWeapon.conditionPercentage)/50f )
				{
					control.StuckEmote();
					control.audio.PlayOneShot(control.gunEmpty);
					shotTimer = Time.time;
				}
				else
				{
					gameMgr.uimgr.SetConditionUI(gameMgr.currentPlayerWeapon.conditionPercentage);
					// Shoots at the hovered object if one set aimOverride, otherwise at the ground
					// aim point.
					if(aimOverride == Vector3.zero){
						control.Shoot(control.currentAimPosition);
					}
					else{
						control.Shoot(aimOverride);
					}
					shotTimer = Time.time;
				}
			}
			else if(Input.GetKeyDown(k_draw) || playerActions.Bomb.WasPressed)
			{
				tv = mainCam.ScreenToViewportPoint(Input.mousePosition);
				tv = tv-new Vector2(0.5f,0.5f);
				if(!control.aimMirror)
				{
					// Bombs also turn the player while weapon layer 2 is active, even when moving.
					if(control.anim.GetFloat("Speed")<=0.2f || control.currentWeaponLayer == 2)
					{
						control.PlayerTurnInput(tv.x, tv.y);
					}
				}
				
				if(aimOverride == Vector3.zero){
					control.LaunchExplo(control.currentAimPosition);
				}
				else{
					control.LaunchExplo(aimOverride);
				}
				shotTimer = Time.time;
			}
			else if(Input.GetKeyDown(k_melee)){
				tv = mainCam.ScreenToViewportPoint(Input.mousePosition);
				tv = tv-new Vector2(0.5f,0.5f);
				
				control.Melee();
				
				
			}
			else if(playerActions.Melee.WasPressed)
			{
				control.Melee();
			}
			else if( Input.GetKeyDown(k_reload) || inputDevice.Action2.WasPressed){
				control.ManualReloadWeapon(false);
			}
			
			}
		}
	}
	
	void MouseAim()
	{
		if(playerAim==null)
		{
			return;
		}
		
		Vector2 mp = Input.mousePosition;
		
		// Any mouse movement switches back to mouse aiming.
		if(mp != prevMousePos){
			playingWithGamePad = false;
		}
		prevMousePos = mp;

		if(playingWithGamePad){
			
			// In gamepad mode the ray starts from mousePosition, which OnGUI sets from the pad
			// cursor.
			Ray ray = mainCam.ScreenPointToRay(mousePosition);
			RaycastHit hit;
			
			// Only ground on layer 11 is hit; a miss leaves the aim point unchanged.
			int mask = 1 << 11; // ground mask
			
			
			if (Physics.Raycast(ray, out hit,100f, mask))
			{
				
				Vector3 aimPoint = hit.point;
				// The aim point sits 1.5 units above the ground hit.
				aimPoint.y+=1.5f;
				playerAim.transform.position = aimPoint;
				control.currentAimPosition = playerAim.transform.position;
			}
			
		}
		else{
			
			Ray ray = mainCam.ScreenPointToRay(lp);
			RaycastHit hit;
			
			int mask = 1 << 11; // ground mask
			
			
			if (Physics.Raycast(ray, out hit,100f, mask))
			{
				
				Vector3 aimPoint = hit.point;
				aimPoint.y+=1.5f;
				playerAim.transform.position = aimPoint;
				control.currentAimPosition = playerAim.transform.position;
			}
			
		}
		
		
		
	}
	
	public void EquipWeapon(int wep)
	{
		
		// Ignored while switching or reloading, or if the weapon is not in boughtWeapon.
		if(control.switchingWeapon || control.reloading || !control.boughtWeapon.Contains(wep))
			return;
		
		if(!aiming)
			aiming = true;
		wIndex = 0;
		// The loop always ends because Contains has confirmed wep is in the list.
		while( wep != control.boughtWeapon[wIndex] ){
			wIndex++;
		}
		
		currentWeapon = control.boughtWeapon[wIndex];
		StartCoroutine( control.SelectWeapon(currentWeapon, false));
		
	}
	
	void OnDestroy()
	{
		// Stopping coroutines ends the look-position stream; the dummy is destroyed and the player
		// removed from GameManager.
		StopAllCoroutines();
		Destroy(dummyNetLookat);
		gameMgr.RemovePlayerToAI(gameObject);
	}
}
