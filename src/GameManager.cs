/*
 * Runs one play session as a scene-wide component. Awake binds the thirty terrain zones, applies
 * saved quality and audio settings, and starts networking. StartGame spawns the local player
 * through SpawnLocalPlayer, replays saved skills, and StartLevel sends InitPlayer to every peer,
 * so each one lays out terrain, music and objectives for the same level. During play,
 * ReachedCheckpoint goes through the server's NextCheckpoint, which runs StartNextCheckPoint on
 * all peers, and running out of checkpoints ends in StopGame, which gathers coop scores and writes
 * unlock progress. State shared by these calls includes currentLevel (a one-based index into
 * levels), cash, currentPlayerWeapon and selfPlayer, and the _WantedLevel mode uses freeRoamLevel
 * wherever levels[currentLevel-1] would otherwise be read.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class GameManager : MonoBehaviour
{	
	public int nAI;
	/// <summary>
	/// Characters that asked for IK, in arrival order. CheckToActiveCharIkAIList lets only the
	/// first ten entries run IK, so position in this list decides who gets it.
	/// </summary>
	public List<CharController> activeCharIkAIList;

	/// <summary>
	/// SetObjective activates every portal whenever the _WantedLevel game mode is selected.
	/// </summary>
	public GameObject[] zonePortals;
	/// <summary>
	/// SpawnLocalPlayer destroys these in a coop game using the _WantedLevel mode.
	/// </summary>
	public GameObject[] cards;
	/// <summary>
	/// The three night maps replace the directional light's map textures in SpawnLocalPlayer when a
	/// coop game has custoNight set to 1.
	/// </summary>
	public Texture2D dLightMapNight;
	public Texture2D fogMapNight;
	public Texture2D ambiantMapNight;
	public AudioSource bellSFX;

	/// <summary>
	/// Skill ranks for BuySkill(1), (2) and (3). InitGameParam sets them from the savechar prefs,
	/// and custoBaseStats sets them to 5 or 10 in coop.
	/// </summary>
	public int runspeed;
	public int stamina;
	public int firstAid;
	/// <summary>
	/// SetWeapon writes the current weapon's name into this text.
	/// </summary>
	public TextMesh gunName;
	
	public Shop currentShop;
	/// <summary>
	/// SpawnLocalPlayer builds this from saved prefs or defaults, and replaces it in coop from the
	/// custom settings. SetWeapon reads it, and StartNextCheckPoint copies its conditionPercentage
	/// into savedConditionPercentage.
	/// </summary>
	public PlayerWeapon currentPlayerWeapon;
	/// <summary>
	/// At the next checkpoint start, each entry here is worth 10000 points and plays its wave, and
	/// then the list is emptied.
	/// </summary>
	public List<GameObject> donzelles;

	public GameObject[] skelethalPortalSpawns;

	/// <summary>
	/// SetupLevel turns this on for level 7 and off for level 8, and StartNextLevel turns it off at
	/// the end of the game.
	/// </summary>
	public GameObject lvl7Train;

	//These are the Terrain Zones
	public GameObject[] TerrainZones; 
	public ShopNavigation shop;
	
	public DalleScript[] lavalDalles;
	public DalleScript[] edgelavalDalles;
	
	public GameObject[] steelnuggetsCanon;
	public GameObject henchmanDonz;
	public GameObject lavaMagicFloor;
	public GameObject crottehard;
	public GameObject[] cavetowerSpawns;
	public GameObject[] farmvillianSpawns;
	public GameObject[] farmvillianCages;
	public GameObject[] farmvillianwhitespawns;
	public GameObject[] lavalSpawns;
	public GameObject[] SawsageSpawns;
	public GameObject[] SawsageAddSpawns;

	//boss 1 : Eddy
	public GameObject[] CavernCables;
	public GameObject[] CavernBoomFx;
	public GameObject[] CavernRocks;
	public GameObject[] CavernDetonator;
	public GameObject[] CavernSpawns;
	public GameObject[] CoyotePackSpawns;
	
	//Boss 2 : Liberace
	public GameObject[] CapedHero1AddSpawns;
	
	//boss 6 : GeneralBlue
	public GameObject[] GeneralBlueAddSpawns;
	public GameObject[] GeneralBlueGatSpawns;
	public GameObject GeneralBlueFlag;
	public GameObject Manivelle;
	public GameObject[] Volets;
	public Transform[] sheriffSpawnSnipe;

	/// <summary>
	/// StartGame copies this into currentLevel first, but StartGame only goes on to StartLevel once
	/// a GameParams object exists, and by then chapterStart has replaced it.
	/// </summary>
	public int levelOverride;
	/// <summary>
	/// Difficulty code: 0 normal, 1 easy and -1 hard, going by the strings StopGame builds. SetDiff
	/// maps it to pointMult values of 1, 2 and 0.5.
	/// </summary>
	public int easyFactor;
	public int extraDiffLevel;
	/// <summary>
	/// Enabled in Awake only when the saved QualityIndex is 2.
	/// </summary>
	public AntialiasingAsPostEffect aa;
	
	/// <summary>
	/// InitPlayer overwrites this. StartLevel sends 0, and RequestInitPlayer sends the server's
	/// current count to a late joiner.
	/// </summary>
	public int nDead;
	/// <summary>
	/// Starts true in Awake. EnableGameUI and closing help clear it, and opening help or the escape
	/// menu sets it.
	/// </summary>
	public bool disablePlayerInput;

	/// <summary>
	/// When true, the N key in Update completes the current checkpoint and force-respawns the
	/// player.
	/// </summary>
	public bool cheat;
	
	/// <summary>
	/// Raised by RestartCheckPoint and StopGame before they reset level state, so subscribers run
	/// while the old checkpoint objects are still in place.
	/// </summary>
	public delegate void ShotEventHandler();
	public static event ShotEventHandler onReset;

	/// <summary>
	/// Raised by PauseGame after paused is set.
	/// </summary>
	public delegate void PauseEventHandler();
	public static event PauseEventHandler onPause;
	
	/// <summary>
	/// Raised by UnPauseGame after paused is cleared.
	/// </summary>
	public delegate void UnPauseEventHandler();
	public static event UnPauseEventHandler unPause;

	/// <summary>
	/// Indexed by the current checkpoint's music value. Free-roam setup always uses index 0.
	/// </summary>
	public AudioSource[] musics;
	/// <summary>
	/// The track MusicFadeIn last started. PlayStinger halves its volume and EndStinger fades it
	/// back up.
	/// </summary>
	public AudioSource currentMusic;

	/// <summary>
	/// One-based level number, so levels[currentLevel-1] is the active Level. InitPlayer sets it to
	/// 0 in free roam.
	/// </summary>
	public int currentLevel; 
	public Level[] levels;
	public Level freeRoamLevel;

	/// <summary>
	/// Rebuilt by SetObjective for each checkpoint. IsThisCheckpointActive indexes it by the digit
	/// in an objective's name, so its order must follow checkpoint1..N or Clicker1..N.
	/// </summary>
	public List<GameObject> checkpointObjectives;
	
	/// <summary>
	/// In the shown code only EnableGameUI sets this to true.
	/// </summary>
	public bool gameIsRunning;
	
	/// <summary>
	/// The local networked player, created by SpawnLocalPlayer with Network.Instantiate. Most
	/// methods here dereference it without a null check, so they must run after the spawn.
	/// </summary>
	public GameObject selfPlayer;
	/// <summary>
	/// Players the AI can target. SpawnLocalPlayer gives each one a big head when custoRandomSpawn
	/// is 1.
	/// </summary>
	public List<GameObject> AIplayerList;
	/// <summary>
	/// Holds at most ten corpses because of AddCorpse. It is emptied on a checkpoint restart and on
	/// every level or free-roam setup.
	/// </summary>
	public List<GameObject> AICorpse;

	/// <summary>
	/// Holds at most four stones. AddTombStone mirrors them into PlayerPrefs.
	/// </summary>
	public List<GameObject> tombStones;
	
	/// <summary>
	/// Server-side list with one entry per joined player. Its order gives the ids sent out by
	/// ServerGetNewPlayerNetworkView.
	/// </summary>
	List<PlayerData> playerDataList;
	
	/// <summary>
	/// SpawnLocalPlayer instantiates the player here, and InitPlayer then moves it to the
	/// checkpoint spawn.
	/// </summary>
	public Transform spawnPosition;
	public Transform respawnPosition;
	
	public GameObject playerPrefab;
	
	public UIManager uimgr;
	
	/// <summary>
	/// Created in Awake as an object named Corpses. AddCorpse parents every corpse under it.
	/// </summary>
	GameObject CorpseParent;
	
	/// <summary>
	/// Awake saves this light's rotation into lightAngle. Levels 1 to 6 and free roam restore that
	/// rotation, and levels 7 and 8 set a fixed rotation instead.
	/// </summary>
	public DirectionalLightMap lightScript;
	
	/// <summary>
	/// Destroyed and cleared by RestartCheckPoint.
	/// </summary>
	public List<GameObject> splatList;
	public GameObject[] playerTombs;

	///////BOSS
	public BossAIScript currentBossScript;
	/// <summary>
	/// Turned off for level 6 and on for level 7 in SetupLevel.
	/// </summary>
	public GameObject hawk;

	/// <summary>
	/// Found in Awake only when a Steam object exists, so it may stay null. Callers test it before
	/// use.
	/// </summary>
	public SteamStat steamStat;
	
	///for results	////////////////////////////////////////////////
	List<Hashtable> multiScores;
	/// <summary>
	/// Rebuilt empty by StopGame and filled by FillLocalMultiScore on every peer once the server
	/// has every human's score.
	/// </summary>
	public List<Hashtable> multiScoresToDisplay;

	public GameObject audioListener;

	/// <summary>
	/// A copy of the saved QualityIndex, taken in Awake.
	/// </summary>
	public int quality;

	/// <summary>
	/// InitPlayer sets this to cashBackup, which is the cash held when the level started.
	/// </summary>
	public int moneyAtLevelStart;
	public int cash;
	/// <summary>
	/// Snapshot of cash taken at each checkpoint start. Outside coop it is also saved as the
	/// cashbackup pref, and InitPlayer restores cash from that pref.
	/// </summary>
	public int cashBackup;

	/// <summary>
	/// PlayStinger reads indices 0 to 5, so this array needs at least six sources.
	/// </summary>
	public AudioSource[] stingers;
	/// <summary>
	/// The stinger PlayStinger last started. EndStinger watches its playback time.
	/// </summary>
	AudioSource currentStinger;

	/// <summary>
	/// Taken from the GameParams scene object. Many checks test it with the Unity bool conversion,
	/// so a missing object reads as false.
	/// </summary>
	public GameParams gameParams;
	
	bool challengeMode;
	
	/// <summary>
	/// Count of human players. The server raises and lowers it as clients join and leave and pushes
	/// it to the others. TellServerMyScore waits for this many scores.
	/// </summary>
	public int nHumanPlaying = 1;
	/// <summary>
	/// The light's local rotation as captured in Awake, restored by the setup of levels 1 to 6 and
	/// of free roam.
	/// </summary>
	Vector3 lightAngle;
	
	
	
	/// <summary>
	/// The weapon condition at the last checkpoint start, or at spawn.
	/// </summary>
	public int savedConditionPercentage;

	/// <summary>
	/// The smallest pointMult seen since the last checkpoint start. SetDiff can only lower it, and
	/// StartNextCheckPoint resets it to the current pointMult.
	/// </summary>
	float lowestMulti = 1;
	/// <summary>
	/// Score multiplier set by SetDiff: 1 for 0, 2 for 1 and 0.5 for -1.
	/// </summary>
	public float pointMult = 1;
	
	Texture2D cursorAimbackup;
	Texture2D cursorPadbackup;
	
	int cheatW = 0;
	
	public bool inHelp;

	bool infreecam = false;

	public GameObject fakeP2;
	public GameObject fakeP3;
	public GameObject fakeP4;
	public GameObject DebugAi;

	/// <summary>
	/// While true, Escape no longer opens the escape menu in Update.
	/// </summary>
	public bool paused;

	/// <summary>
	/// The zone last passed to FreeRoamLevelZone.
	/// </summary>
	public int FreeRoamLevel = 1;
	/// <summary>
	/// The free-roam zone that RestartCheckPoint reloads in a coop _WantedLevel game.
	/// </summary>
	public int zoneOnRepop = 1;

	/// <summary>
	/// Runs before the rest of this class. It allocates every list, binds zones by name, and
	/// applies settings. NetworkManager.StartALL is called last, after all lists exist, so anything
	/// it sets off finds them allocated.
	/// </summary>
	void Awake()
	{
		activeCharIkAIList = new List<CharController>();
		// Default gravity. SpawnLocalPlayer may replace it in coop when custoGravity is 1 or 2.
		Physics.gravity = new Vector3(0.0f, -20f, 0);
		donzelles = new List<GameObject>();
		// Fixed layout of thirty slots. Slots 0 to 21 hold scenery zones and slots 22 to 29 hold
		// the per-level collision sets Collisions_LVL1 to LVL8. Every setup table below indexes
		// into this order, and each name must exist under the Terrain object or Awake throws.
		TerrainZones = new GameObject[30];

		//FOREST
		TerrainZones[0] = GameObject.Find("Terrain").transform.FindChild("Forest").gameObject;
		TerrainZones[1] = GameObject.Find("Terrain").transform.FindChild("Forest2").gameObject;
		
		//FARM
		TerrainZones[2] = GameObject.Find("Terrain").transform.FindChild("Farm").gameObject;
		
		//FORTRIVIERA
		TerrainZones[3] = GameObject.Find("Terrain").transform.FindChild("Fort_Riviera").gameObject;
		
		//BANDITO
		TerrainZones[4] = GameObject.Find("Terrain").transform.FindChild("Bandito_Entrance").gameObject;
		TerrainZones[5] = GameObject.Find("Terrain").transform.FindChild("Bandito_Town").gameObject;
		TerrainZones[6] = GameObject.Find("Terrain").transform.FindChild("Bandito_Desert").gameObject;
		
		//SATANIST
		TerrainZones[7] = GameObject.Find("Terrain").transform.FindChild("Satanist").gameObject;
		TerrainZones[8] = GameObject.Find("Terrain").transform.FindChild("Satanist2").gameObject;
		
		//BurningFarm
		TerrainZones[9] = GameObject.Find("Terrain").transform.FindChild("Burning_Farm").gameObject;
		TerrainZones[10] = GameObject.Find("Terrain").transform.FindChild("Burning_Farm2").gameObject;
		
		//Bison
		TerrainZones[11] = GameObject.Find("Terrain").transform.FindChild("Bisons").gameObject;
		
		//LASTSIP
		TerrainZones[12] = GameObject.Find("Terrain").transform.FindChild("Last_Sip").gameObject;
		TerrainZones[13] = GameObject.Find("Terrain").transform.FindChild("Last_Sip_Sheriff").gameObject;
		TerrainZones[14] = GameObject.Find("Terrain").transform.FindChild("Fort_Road").gameObject;
		
		//FORTCANYON
		TerrainZones[15] = GameObject.Find("Terrain").transform.FindChild("Fort").gameObject;
		TerrainZones[16] = GameObject.Find("Terrain").transform.FindChild("Desert").gameObject;
		TerrainZones[17] = GameObject.Find("Terrain").transform.FindChild("Desert2").gameObject;
		
		//CAVERN
		TerrainZones[18] = GameObject.Find("Terrain").transform.FindChild("Mine").gameObject;
		TerrainZones[19] = GameObject.Find("Terrain").transform.FindChild("Grassland").gameObject;
		TerrainZones[20] = GameObject.Find("Terrain").transform.FindChild("Grassland2").gameObject;
		TerrainZones[21] = GameObject.Find("Terrain").transform.FindChild("Nightcity").gameObject;
		
		//COLLIDERS
		TerrainZones[22] = GameObject.Find("Terrain").transform.FindChild("Collisions_LVL1").gameObject;
		TerrainZones[23] = GameObject.Find("Terrain").transform.FindChild("Collisions_LVL2").gameObject;
		TerrainZones[24] = GameObject.Find("Terrain").transform.FindChild("Collisions_LVL3").gameObject;
		TerrainZones[25] = GameObject.Find("Terrain").transform.FindChild("Collisions_LVL4").gameObject;
		TerrainZones[26] = GameObject.Find("Terrain").transform.FindChild("Collisions_LVL5").gameObject;
		TerrainZones[27] = GameObject.Find("Terrain").transform.FindChild("Collisions_LVL6").gameObject;
		TerrainZones[28] = GameObject.Find("Terrain").transform.FindChild("Collisions_LVL7").gameObject;
		TerrainZones[29] = GameObject.Find("Terrain").transform.FindChild("Collisions_LVL8").gameObject;

		// GameObject.Find returns null when nothing matches, so steamStat stays null when no Steam
		// object exists.
		if(GameObject.Find("Steam"))
		{
			steamStat = GameObject.Find("Steam").GetComponent<SteamStat>();
		}
		// Captured once here, so the later level setups can put the light back after levels 7 and
		// 8 rotate it.
		lightAngle = lightScript.light.transform.localEulerAngles;
		
		Application.targetFrameRate = 0;

		uimgr.cursorFX.transform.position = Vector3.zero;
		
		// Switches the quality level only when it differs from the saved index. A missing key
		// reads as 0.
		if (QualitySettings.GetQualityLevel() != PlayerPrefs.GetInt ("QualityIndex"))
		{
			QualitySettings.SetQualityLevel (PlayerPrefs.GetInt ("QualityIndex"));
		}
		
		// Antialiasing is turned on only at quality index 2.
		if (PlayerPrefs.GetInt ("QualityIndex") == 2)
		{
			aa.enabled = true;
		}
		else
		{
			aa.enabled = false;
		}
		
		quality = PlayerPrefs.GetInt ("QualityIndex");
		
		// Index 0 turns off SSAO, fog and bloom, uses forward rendering and turns off clouds. Any
		// other index turns all of them on and uses deferred lighting.
		if (PlayerPrefs.GetInt("QualityIndex") == 0)
		{
			Camera.main.GetComponent<SSAOEffect>().enabled = false;
			Camera.main.GetComponent<GlobalFog>().enabled = false;
			Camera.main.GetComponent<Bloom>().enabled = false;
			Camera.main.renderingPath = RenderingPath.Forward;
			GameObject.Find("Directional light").GetComponent<DirectionalLightMap>().DisableCloud();
		}
		else
		{
			Camera.main.GetComponent<GlobalFog>().enabled = true;
			Camera.main.GetComponent<SSAOEffect>().enabled = true;
			Camera.main.GetComponent<Bloom>().enabled = true;
			Camera.main.renderingPath = RenderingPath.DeferredLighting;
			GameObject.Find("Directional light").GetComponent<DirectionalLightMap>().EnableCloud();
		}


		// Writes default volumes once, 0.5 for music and 1.0 for sfx, so later GetFloat calls read
		// real values.
		if(!PlayerPrefs.HasKey("musicvolume")){
			PlayerPrefs.SetFloat("musicvolume", 0.5f);
		}

		if(!PlayerPrefs.HasKey("sfxvolume")){
			PlayerPrefs.SetFloat("sfxvolume", 1.0f);
		}

		// The sfx setting drives the global listener volume. Music volume is applied per source in
		// MusicFadeIn, at half the music setting.
		AudioListener.volume = PlayerPrefs.GetFloat("sfxvolume");
		AIplayerList = new List<GameObject>();
		playerDataList = new List<PlayerData>();
		AICorpse = new List<GameObject>();
		CorpseParent = new GameObject("Corpses");
		checkpointObjectives = new List<GameObject>();
		tombStones = new List<GameObject>();
		// Player input stays off until EnableGameUI runs.
		disablePlayerInput = true;
		splatList = new List<GameObject>();
		GetComponent<NetworkManager>().StartALL();
	}

	#region IK_ACTIVE_LIMIT
	//////// IK ACTIVE LIMIT
	public void AddToActiveCharIkAIList(CharController c)
	{
		// The newcomer is first forced off, then the recompute turns its IK on only if it falls
		// within the first ten entries.
		activeCharIkAIList.Add(c);
		c.noIK = true;
		CheckToActiveCharIkAIList();
	}


	/// <summary>
	/// The removed character is left with IK off. The recompute lets the entry that moves up into
	/// the first ten regain IK.
	/// </summary>
	public void RemoveFromActiveCharIkAIList(CharController c)
	{
		activeCharIkAIList.Remove(c);

		c.noIK = true;
		CheckToActiveCharIkAIList();
	}

	/// <summary>
	/// Only list position decides. Indices 0 to 9 get noIK false and every later index gets true.
	/// With 12 entries, indices 10 and 11 stay off until earlier entries are removed.
	/// </summary>
	public void CheckToActiveCharIkAIList()
	{
		for(int i=0;i<activeCharIkAIList.Count;i++)
		{
			if(i<10)
			{
				activeCharIkAIList[i].noIK = false;
			}
			else
			{
				activeCharIkAIList[i].noIK = true;
			}
		}
	}
	
	#endregion


	//// Initial skill shared on network
	void InitGameParam()
	{
		// StartGame calls this after SpawnLocalPlayer because BuySkill needs selfPlayer. Each
		// saved rank replays BuySkill that many times on top of any bonuses SpawnLocalPlayer
		// already gave. For example, savechar01 = 3 adds 0.6 to move speed.
		GameParams currentGameParams=null;
		if (GameObject.Find("GameParams"))
		{
			currentGameParams = GameObject.Find("GameParams").GetComponent<GameParams>();
			// Difficulty comes from the GameParams object when one exists. StartGame later forces
			// it to 1 in the _WantedLevel mode.
			easyFactor = currentGameParams.diff;
		}

		if(PlayerPrefs.GetInt("savechar01") > 0)
		{
			for(int i = 0; i < PlayerPrefs.GetInt("savechar01"); i++)
			{
				BuySkill(1);
			}
			runspeed = PlayerPrefs.GetInt("savechar01");
		}

		if(PlayerPrefs.GetInt("savechar02") > 0)
		{
			for(int i = 0; i < PlayerPrefs.GetInt("savechar02"); i++)
			{
				BuySkill(2);
			}
			stamina = PlayerPrefs.GetInt("savechar02");
		}

		if(PlayerPrefs.GetInt("savechar03") > 0)
		{
			for(int i = 0; i < PlayerPrefs.GetInt("savechar03"); i++)
			{
				BuySkill(3);
			}
			firstAid = PlayerPrefs.GetInt("savechar03");
		}
	}
	
	
	/// <summary>
	/// Kills this peer's own player only.
	/// </summary>
	[RPC]
	public void RemoteKill()
	{
		selfPlayer.GetComponent<CharController>().KillPlayer();
	}

	/// <summary>
	/// Maps difficulty to the score multiplier: 0 gives 1, 1 gives 2 and -1 gives 0.5. Any other
	/// value keeps the previous pointMult. Because lowestMulti can only drop here, a change to a
	/// lower multiplier during a checkpoint is remembered until the next checkpoint start.
	/// </summary>
	[RPC]
	public void SetDiff(int n)
	{
		easyFactor = n;

		if (n == 0)
		{
			pointMult = 1;
		}
		else if (n == 1)
		{
			pointMult = 2;
		}
		else if (n == -1)
		{
			pointMult = 0.5f;
		}

		if (pointMult < lowestMulti)
		{
			lowestMulti = pointMult;
		}
	}
	

	/// <summary>
	/// Keeps the newest four stones, so the fifth addition destroys the oldest. The survivors'
	/// positions and yaw go to keys T0 to T3 in list order. The new stone stores the given id, and
	/// older stones copy the ID from their previous slot, shifted by one when a stone was removed.
	/// For example, after a fifth stone, slot 0 takes the old T1ID and slot 1 takes the old T2ID.
	/// </summary>
	public void AddTombStone(GameObject g,int id, float r)
	{
		tombStones.Add(g);

		int removed = 0;
		if (tombStones.Count > 4)
		{
			Destroy(tombStones[0]);
			tombStones.RemoveAt(0);
			removed = 1;
		}
		
		int i = 0;
		foreach (GameObject t in tombStones)
		{
			PlayerPrefs.SetFloat("T" + i.ToString() + "X", t.transform.position.x);
			PlayerPrefs.SetFloat("T" + i.ToString() + "Y", t.transform.position.y);
			PlayerPrefs.SetFloat("T" + i.ToString() + "Z", t.transform.position.z);
			PlayerPrefs.SetFloat("T" + i.ToString() + "R", t.transform.rotation.eulerAngles.y);
			PlayerPrefs.SetInt("T" + i.ToString() + "ID", t == g ? id : PlayerPrefs.GetInt("T" + (i + removed).ToString() + "ID"));
			i++;
		}
		
	}


	/// <summary>
	/// Any peer can report completion. A player holding weapon layer 1 at a kill or named objective
	/// first plays BlowEmote. The advance itself happens only on the server.
	/// </summary>
	public void ReachedCheckpoint(bool deleteOnComplete)
	{
		Level currentLevelobj = levels[currentLevel-1];
		
		if (selfPlayer.GetComponent<CharController>().currentWeaponLayer == 1)
		{
			if (currentLevelobj.currentCheckPoint.objective == CheckPoint.ObjectiveType.kill ||  currentLevelobj.currentCheckPoint.objective == CheckPoint.ObjectiveType.named)
			{
				selfPlayer.GetComponent<CharController>().BlowEmote();
			}
		}

		// Clients send the request to the server, so the server is the only peer that decides when
		// to advance.
		if (Network.isServer)
		{
			NextCheckpoint(deleteOnComplete);
		}
		else
		{
			networkView.RPC("NextCheckpoint",RPCMode.Server,deleteOnComplete);
		}
	}


	/// <summary>
	/// Server step. It optionally resets the whole level, then runs StartNextCheckPoint on the
	/// other peers by RPC and locally by a direct call, so every peer advances once.
	/// </summary>
	[RPC]
	void NextCheckpoint(bool deleteOnComplete)
	{
		if (deleteOnComplete)
		{
			Level currentLevelobj = levels[currentLevel-1];
			currentLevelobj.Reset();
		}
		
		networkView.RPC("StartNextCheckPoint",RPCMode.Others);
		StartNextCheckPoint();
	}


	/// <summary>
	/// Restarts the current checkpoint on this peer. onReset fires first. Corpses and splats are
	/// then destroyed and the lists cleared, and finally the checkpoint is Reset and Init again.
	/// </summary>
	public void RestartCheckPoint()
	{
		if (onReset != null)
		{
			onReset();
		}
		
		
		// Unity's Destroy takes effect at the end of the frame, so the list can be walked while
		// destroying and cleared after both loops.
		foreach (GameObject corpse in AICorpse)
		{
			Destroy(corpse.gameObject);
		}

		foreach(GameObject t in splatList)
		{
			Destroy(t);
		}

		AICorpse.Clear();
		splatList.Clear();

		// In a coop _WantedLevel game the zone saved in zoneOnRepop is reloaded before the
		// free-roam checkpoint restarts.
		if (gameParams && gameParams.coop && gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
		{
			FreeRoamLevelZone(zoneOnRepop);
			Level currentLevelobj = freeRoamLevel;
			
			currentLevelobj.GetCurrentCheckpoint().Reset();
			currentLevelobj.GetCurrentCheckpoint().Init();
		}
		else
		{
			Level currentLevelobj = levels[currentLevel-1];
			
			currentLevelobj.GetCurrentCheckpoint().Reset();
			currentLevelobj.GetCurrentCheckpoint().Init();
		}
	}

	[RPC]	
	private void StartNextCheckPoint ()
	{
		// This snapshot is the amount InitPlayer restores outside coop when a level is started
		// again.
		cashBackup = cash;
		if (gameParams && !gameParams.coop)
		{
			PlayerPrefs.SetInt("cashbackup", cashBackup);
		}
		
		
		// Weapon condition and the player's checkpoint score are saved before anything moves on,
		// so the values reflect the checkpoint just finished.
		savedConditionPercentage = currentPlayerWeapon.conditionPercentage;
		selfPlayer.GetComponent<MyCharacter>().checkPointDeath = 0;
		selfPlayer.GetComponent<MyCharacter>().SaveCheckPointScore();
		
		Level currentLevelobj = levels[currentLevel-1];
		
		//add totalcheckpoint

		selfPlayer.GetComponent<CharController>().totalCheckpointMoneyEarned += selfPlayer.GetComponent<CharController>().currentCheckpointMoneyEarned;
		// The checkpoint's earnings have just been added to the level total. They are reported to
		// the gold achievement here and zeroed below, so each amount counts once.
		if (steamStat)
		{
			steamStat.GoldCountAchievement(selfPlayer.GetComponent<CharController>().currentCheckpointMoneyEarned);
		}
		selfPlayer.GetComponent<CharController>().currentCheckpointMoneyEarned = 0;
		
		// StartNextCheckpoint returns null when no checkpoint is left, and that ends the level
		// through StopGame.
		CheckPoint next = currentLevelobj.StartNextCheckpoint();
		
		if (next == null)
		{
			
			StopGame();
		}
		else
		{

			// Each saved entry awards 10000 points without combo. For example, three entries give
			// 30000, and each still-present character plays its wave.
			if (donzelles.Count > 0)
			{
				selfPlayer.GetComponent<MyCharacter>().AddPointNoCombo(donzelles.Count * 10000, "donzelle", selfPlayer.transform.position);
				foreach (GameObject g in donzelles)
				{
					if (g && g.GetComponent<CharController>())
					{
						g.GetComponent<CharController>().DonzelleWave();
					}
				}
				donzelles.Clear();
				donzelles = new List<GameObject>();
			}
			
			// Remaining hit points score 100 each, so 6 HP gives 600.
			selfPlayer.GetComponent<MyCharacter>().AddPointNoCombo(selfPlayer.GetComponent<CharController>().hitPoints * 100, "heart", selfPlayer.transform.position);
			// Starts the next checkpoint's lowest multiplier from the current difficulty.
			lowestMulti = pointMult;

			// Respawns from now on happen at the new checkpoint's spawn point and rotation.
			Vector3 pos = currentLevelobj.GetCurrentCheckpoint().GetSpawnPosition();
			selfPlayer.GetComponent<CharController>().respawnPosition = pos;
			selfPlayer.GetComponent<CharController>().respawnRotation = currentLevelobj.GetCurrentCheckpoint().GetSpawnRotation();

			// A checkpoint reached while the intro is still playing cuts the intro and respawns
			// the player at the new point.
			if (uimgr.inIntroSeq)
			{
				uimgr.EmergencyCutIntro();
				selfPlayer.GetComponent<CharController>().LevelRespawn(false);
			}
			
			SetObjective();

			string levelname = levels[currentLevel - 1].levelName;

			if (PlayerPrefs.GetString("lang") == "fr")
			{
				levelname = levels[currentLevel - 1].levelNameFR;
			}

			string objectivename = levels[currentLevel - 1].GetCurrentCheckpoint().objectiveName;

			uimgr.StartGame(levelname, objectivename, levels[currentLevel - 1].GetCurrentCheckpoint().objective, levels[currentLevel - 1].GetCurrentCheckpoint().objectiveParam, 0, false, null, currentLevel, levels[currentLevel - 1].GetCurrentCheckpoint().sayOnstart);
			
			// The music changes only when the checkpoint's track differs from the one playing. The
			// fade-out and the fade-in run side by side.
			if (currentMusic == null || currentMusic !=  musics[levels[currentLevel-1].GetCurrentCheckpoint().music])
			{
				StartCoroutine("MusicFadeOut",currentMusic);
				StartCoroutine("MusicFadeIn" , musics [levels[currentLevel-1].GetCurrentCheckpoint().music]);
			}
			
			// A player who is dead when the checkpoint advances is revived right away.
			if (selfPlayer.GetComponent<CharController>().dead)
			{
				selfPlayer.GetComponent<CharController>().ForceRespawn(false);
			}
			
			PlayStinger("checkpoint");
		}
	}

	/// <summary>
	/// Stops every stinger, halves the music volume and plays the stinger chosen by name, and
	/// EndStinger later restores the music. The names map to stingers as follows: bosskill to 0,
	/// death to 3, endlevel to 4 and bossstart to 5. Checkpoint picks stingers[1] two times in
	/// three and stingers[2] otherwise. An unknown name leaves currentStinger as it was.
	/// </summary>
	public void PlayStinger(string name)
	{
		foreach (AudioSource s in stingers)
		{
			s.Stop();
		}

		// Stopping a running fade-in first keeps it from raising the volume right after it is
		// halved.
		StopCoroutine("MusicFadeIn");
		currentMusic.volume /= 2;
		
		if (name == "bosskill")
		{
			currentStinger = stingers[0];
		}
		else if (name == "checkpoint")
		{
			int stingernum = UnityEngine.Random.Range(0,3);
			
			if (stingernum == 0)
			{
				currentStinger = stingers[1];
			}
			else if (stingernum == 1)
			{
				currentStinger = stingers[1];
			}
			else if (stingernum == 2)
			{
				currentStinger = stingers[2];
			}
		}
		else if (name == "death")
		{
			currentStinger = stingers[3];
		}
		else if (name == "endlevel")
		{
			currentStinger = stingers[4];
		}
		else if (name == "bossstart")
		{
			currentStinger = stingers[5];
		}
		
		currentStinger.Play();
		
		StartCoroutine("EndStinger");
	}

	/// <summary>
	/// Checks each frame until two seconds of the stinger remain, then fades the music back up.
	/// Passing the already current source makes MusicFadeIn raise the volume without restarting the
	/// track.
	/// </summary>
	IEnumerator EndStinger()
	{
		while (currentStinger.time < currentStinger.clip.length - 2)
		{
			yield return 0;
		}
		
		StartCoroutine("MusicFadeIn",currentMusic);
	}
	
	/// <summary>
	/// Lowers the volume by 0.2 per second, so 0.25 reaches zero in about 1.25 s, and then stops
	/// the source. A null source does nothing.
	/// </summary>
	IEnumerator MusicFadeOut(AudioSource source = null)
	{
		if (source)
		{
			while (source.volume > 0)
			{
				source.volume -= Time.deltaTime/5;
				yield return 0;
			}
			source.Stop();
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// Makes the source current and starts it if it was not current. It then raises the volume by 5
	/// per second up to half the music setting: with musicvolume 0.5 the target is 0.25, reached in
	/// about 0.05 s. The last assignment pins the volume to the target after the final step
	/// overshoots.
	/// </summary>
	IEnumerator MusicFadeIn(AudioSource source)
	{
		if (currentMusic !=  source)
		{
			currentMusic = source;
			currentMusic.Play();
		}
		
		while (source.volume < PlayerPrefs.GetFloat("musicvolume")/2)
		{
			source.volume += Time.deltaTime*5;
			yield return 0;
		}
		source.volume = PlayerPrefs.GetFloat("musicvolume")/2;
	}

	/// <summary>
	/// Ends the level on this peer. It fires onReset, stops the player, revives a dead player,
	/// resets the level and shows the end screen. On a coop server it also starts a score round:
	/// WhatisYourScore goes to every peer, TellServerMyScore gathers the replies, and
	/// FillLocalMultiScore sends the full list back.
	/// </summary>
	[RPC]	
	void StopGame()
	{
		
		if (onReset != null)
		{
			onReset();
		}
		
		
		selfPlayer.GetComponent<PlayerControl>().gameIsRunning = false;
		
		// The controller's coroutines are stopped before the forced respawn, so none of them keep
		// running afterwards.
		if (selfPlayer.GetComponent<CharController>().dead)
		{
			selfPlayer.GetComponent<CharController>().StopAllCoroutines();
			selfPlayer.GetComponent<CharController>().ForceRespawn(false);
		}
		
		Level currentLevelobj = levels[currentLevel-1];
		
		currentLevelobj.Reset();
		
		if (multiScoresToDisplay != null)
		{
			multiScoresToDisplay.Clear();
		}
		
		// The display list is emptied before any FillLocalMultiScore from this round can arrive.
		multiScoresToDisplay = new List<Hashtable>();
		
		if (Network.isServer && gameParams && gameParams.coop)
		{
			
			if (multiScores != null)
			{
				multiScores.Clear();
			}

			// The server restarts its list before asking, so the count checked in
			// TellServerMyScore starts at zero.
			multiScores = new List<Hashtable>();
			networkView.RPC("WhatisYourScore",RPCMode.All);
		}
		
		selfPlayer.GetComponent<MyCharacter>().StopMission();
		
		selfPlayer.GetComponent<PlayerControl>().gameIsRunning = false;
		
		// InitPlayer sets the tag back to Player when the next level starts.
		selfPlayer.tag = "InactivePlayer";
		
		string levelname = levels[currentLevel - 1].levelName;

		if (PlayerPrefs.GetString("lang") == "fr")
		{
			levelname = levels[currentLevel - 1].levelNameFR;
		}

		uimgr.EndLevel(levelname);

		PlayStinger("endlevel");
		
		// Outside coop, the save points at the first checkpoint of the next level.
		if(gameParams && !gameParams.coop)
		{
			PlayerPrefs.SetInt("saveLevel", currentLevel+1);
			PlayerPrefs.SetInt("saveCheckpoint", 0);
		}

		// Any easyFactor other than 0, 1 or -1 leaves this empty, and the prefix key is then used
		// as is.
		string difficultyString = string.Empty;

		if (easyFactor == 0)
		{
			difficultyString = "normal";
		}
		else if (easyFactor == 1){
			difficultyString = "easy";
		}else if (easyFactor == -1)
		{
			difficultyString = "hard";
		}

		// The unlocked chapter only grows and is capped at 8. Finishing level 3 on normal with 2
		// unlocked stores 4. With 5 already unlocked nothing changes, and finishing level 8 stores
		// 8.
		int unlockLevel = PlayerPrefs.GetInt("chapter_unlocked_" + difficultyString);

		if (unlockLevel < 8 && currentLevel+1 > unlockLevel)
		{
			int level = currentLevel + 1;

			if (level > 8)
			{
				level = 8;
			}

			PlayerPrefs.SetInt("chapter_unlocked_" + difficultyString, level);
			SteamUserStats.SetStat("chapter_unlocked_" + difficultyString, level);
		}
		
		if (steamStat)
		{
			steamStat.CompleteLevel(currentLevel);
		}
	}

	/// <summary>
	/// First in, first out with at most ten corpses: adding the eleventh destroys the oldest.
	/// </summary>
	public void AddCorpse(GameObject g)
	{
		AICorpse.Add(g);
		g.transform.parent = CorpseParent.transform;
		
		if (AICorpse.Count > 10)
		{
			Destroy(AICorpse[0].gameObject);
			AICorpse.RemoveAt(0);
			
			
		}
	}

	public void RegisterPlayerToAI(GameObject player)
	{
		AIplayerList.Add(player);
	}

	public void RemovePlayerToAI(GameObject player)
	{
		AIplayerList.Remove(player);
	}

	/// <summary>
	/// Runs on the server when a client joins. It pushes the new human count and sends
	/// SpawnLocalPlayer to that client only, with this session's custom settings. The id passed is
	/// playerDataList.Count, which SpawnLocalPlayer turns into playerID = id + 1.
	/// </summary>
	public void RegisterRemotePlayer(NetworkPlayer player)
	{
		nHumanPlaying++;
		networkView.RPC("SetNHumanPlayerOnClient",RPCMode.Others,nHumanPlaying);
		networkView.RPC("SpawnLocalPlayer",player,playerDataList.Count,player,gameParams.custoBaseStats,gameParams.custoBulletKinetic,gameParams.custoCamera,gameParams.custoGameMode,gameParams.custoGravity,gameParams.custoHeart,gameParams.custoInertia,gameParams.custoMoneyDrop,gameParams.custoWeaponQuality,gameParams.custoWeaponType,gameParams.custoNight,gameParams.custoRandomSpawn);
	}

	/// <summary>
	/// Removes only the first PlayerData for that player. The break also ends the foreach before
	/// the changed list is enumerated again.
	/// </summary>
	public void RemoveRemotePlayer(NetworkPlayer player)
	{
		nHumanPlaying--;
		networkView.RPC("SetNHumanPlayerOnClient",RPCMode.Others,nHumanPlaying);
		foreach (PlayerData p in playerDataList)
		{
			if (p.networkPlayer == player)
			{
				playerDataList.Remove(p);
				break;
			}
		}
	}
	
	/// <summary>
	/// The server calls TellServerMyScore directly, and clients send it to the server by RPC.
	/// </summary>
	[RPC]
	void WhatisYourScore()
	{
		if (Network.isServer)
		{
			TellServerMyScore(selfPlayer.GetComponent<PlayerControl>().playerName, selfPlayer.GetComponent<MyCharacter>().GetScore(), selfPlayer.GetComponent<PlayerControl>().playerID);
		}
		else
		{
			networkView.RPC("TellServerMyScore",RPCMode.Server,selfPlayer.GetComponent<PlayerControl>().playerName, selfPlayer.GetComponent<MyCharacter>().GetScore(), selfPlayer.GetComponent<PlayerControl>().playerID);
		}
	}
	
	/// <summary>
	/// Runs on the server. Once the count equals nHumanPlaying, every entry is sent to all peers.
	/// With 3 humans, the third reply causes three FillLocalMultiScore calls on each peer.
	/// </summary>
	[RPC]
	void TellServerMyScore(string name, int score, int id)
	{
		Hashtable h = new Hashtable();
		h.Add("name",name);
		h.Add("score",score);
		h.Add("id",id);
		
		multiScores.Add(h);
		
		if (multiScores.Count == nHumanPlaying)
		{
			foreach (Hashtable scoreTable in multiScores)
			{
				networkView.RPC("FillLocalMultiScore", RPCMode.All,(string)scoreTable["name"],(int)scoreTable["score"],(int)scoreTable["id"]);
			}
		}
	}

	[RPC]
	void FillLocalMultiScore(string name, int score, int id)
	{
		// The list is created here if this peer never ran StopGame's reset.
		if (multiScoresToDisplay == null)
		{
			multiScoresToDisplay = new List<Hashtable>();
		}

		Hashtable h = new Hashtable();
		h.Add("name",name);
		h.Add("score",score);
		h.Add("id",id);

		multiScoresToDisplay.Add(h);
	}
	
	[RPC]
	void SetNHumanPlayerOnClient(int n)
	{
		nHumanPlaying = n;
	}
	
	/// <summary>
	/// Entry point of a session. Without a GameParams object it hands over to LoadCheck, which
	/// checks once a second and calls back here. With one, chapterStart picks the level, the player
	/// spawns, saved skills are replayed, and StartLevel runs.
	/// </summary>
	public void StartGame()
	{
		currentLevel = levelOverride;

		if (currentLevel == 0)
		{
			currentLevel = 1;
		}
		
		if (GameObject.Find("GameParams"))
		{
			gameParams = GameObject.Find("GameParams").GetComponent<GameParams>();
			currentLevel = gameParams.chapterStart;
		}
		else
		{
			StartCoroutine("LoadCheck");
			return;
		}

		// Used when the GameParams object has no GameParams component. In that case the defaults
		// are custoHeart 3 and 0 for every other setting.
		if(gameParams == null)
		{
			SpawnLocalPlayer(1,Network.player,0,0,0,0,0,3,0,0,0,0,0,0);
		}
		else
		{
			SpawnLocalPlayer(1,Network.player,gameParams.custoBaseStats,gameParams.custoBulletKinetic,gameParams.custoCamera,gameParams.custoGameMode,gameParams.custoGravity,gameParams.custoHeart,gameParams.custoInertia,gameParams.custoMoneyDrop,gameParams.custoWeaponQuality,gameParams.custoWeaponType,gameParams.custoNight,gameParams.custoRandomSpawn);
		}
		InitGameParam();
		
		//custoGameMode : 0 : normal
		//custoGameMode : 1 : freeRoam
		//custoGameMode : 2 : speedrun

		if (gameParams && gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
		{
			// This comes after InitGameParam, so in the _WantedLevel mode it overrides the
			// difficulty read from GameParams.
			easyFactor = 1;
		}

		StartLevel(currentLevel);
	}
	
	/// <summary>
	/// Checks for the GameParams object once a second until it appears.
	/// </summary>
	IEnumerator LoadCheck()
	{
		while (!GameObject.Find("GameParams"))
		{
			yield return new WaitForSeconds(1);
		}
		
		StartGame();
	}

	/// <summary>
	/// Free-roam version of SetupLevel. It clears corpses, inits freeRoamLevel on clients, rebuilds
	/// the objectives, switches to musics[0], loads zone 1 and restores the light rotation.
	/// </summary>
	void SetupFreeRoamLevel()
	{
		foreach (GameObject corpse in AICorpse)
		{
			Destroy(corpse.gameObject);
		}

		AICorpse.Clear();
		
		Level currentLevelobj = freeRoamLevel;

		// The host already called Init in StartLevel before sending InitPlayer, so only clients
		// init here.
		if (!Network.isServer)
		{
			currentLevelobj.Init(0);
		}

		SetObjective();
		
		// Both fades are stopped so that a new pair starts without an old fade still changing the
		// volume.
		StopCoroutine("MusicFadeOut");
		StopCoroutine("MusicFadeIn");
		
		if (currentMusic == null ||  currentMusic !=  musics [0]) {		
			if (currentMusic != null)
			{
				StartCoroutine("MusicFadeOut",currentMusic);
			}
			StartCoroutine("MusicFadeIn" , musics [0]);
		}

		FreeRoamLevelZone(1);
		lightScript.light.transform.localEulerAngles = lightAngle;
	}
	/// <summary>
	/// Prepares the level on this peer. Clients init it at checkpoint c, then the objectives and
	/// music follow the current checkpoint. The music lookup uses currentLevel, which InitPlayer
	/// sets to the level before calling here. Fixed tables then toggle TerrainZones at once. Levels
	/// 1 to 3 form an else-if chain and levels 4 to 8 are separate ifs, so a value outside 1 to 8
	/// leaves the zones as they were.
	/// </summary>
	void SetupLevel(int level, int c)
	{
		foreach (GameObject corpse in AICorpse)
		{
			Destroy(corpse.gameObject);
		}
		
		AICorpse.Clear();
		
		Level currentLevelobj = levels[level-1];

		if (!Network.isServer)
		{
			currentLevelobj.Init(c);
		}

		SetObjective();
		
		StopCoroutine("MusicFadeOut");
		StopCoroutine("MusicFadeIn");
		
		if (currentMusic == null ||  currentMusic !=  musics [levels[currentLevel-1].GetCurrentCheckpoint().music]) {		
			if (currentMusic != null)
			{
				StartCoroutine("MusicFadeOut",currentMusic);
			}
			StartCoroutine("MusicFadeIn" , musics [levels [currentLevel-1].GetCurrentCheckpoint().music]);
		}
		
		
		//SYSTEM LVL TERRAIN
		
		//FORET LEVEL 1
		if(level == 1){
			// Level 1 shows zones 0 to 5 and collision set 22, and hides everything else.
			TerrainZones[0].SetActive(true);
			TerrainZones[1].SetActive(true);
			TerrainZones[2].SetActive(true);
			TerrainZones[3].SetActive(true);
			TerrainZones[4].SetActive(true);
			TerrainZones[5].SetActive(true);
			
			//BANDITO //DESERT //SATANIST
			TerrainZones[6].SetActive(false);
			TerrainZones[7].SetActive(false);
			TerrainZones[8].SetActive(false);
			
			//BURNING FARM
			TerrainZones[9].SetActive(false);
			TerrainZones[10].SetActive(false);
			
			//BISONS
			TerrainZones[11].SetActive(false);
			
			//PRE FORT
			TerrainZones[12].SetActive(false);
			TerrainZones[13].SetActive(false);
			TerrainZones[14].SetActive(false);
			
			//CANYON EXTERIOR et INTERIOR
			TerrainZones[15].SetActive(false);
			TerrainZones[16].SetActive(false);
			TerrainZones[17].SetActive(false);
			
			//CAVERN LEVEL EXT INT GRASS NIGHT
			TerrainZones[18].SetActive(false);
			TerrainZones[19].SetActive(false);
			TerrainZones[20].SetActive(false);
			TerrainZones[21].SetActive(false);
			
			//AJOUT DES COLLIDER DE CE LEVEL LVL1
			TerrainZones[22].SetActive(true);
			
			//DESACTIVATION DES COLLIDERS AUTRE LEVEL
			TerrainZones[23].SetActive(false);
			TerrainZones[24].SetActive(false);
			TerrainZones[25].SetActive(false);
			TerrainZones[26].SetActive(false);
			TerrainZones[27].SetActive(false);
			TerrainZones[28].SetActive(false);
			TerrainZones[29].SetActive(false);
			
			lightScript.light.transform.localEulerAngles = lightAngle;
		}
		
		//FARM LEVEL 2
		else
		// FARM + RIVIERE + FORT RIVIERA + BANDITIO
		if(level == 2){
			//FOREEST
			TerrainZones[0].SetActive(false);
			// Level 2 shows zones 1, 2, 3, 6, 7 and 8 with collision set 23.
			TerrainZones[1].SetActive(true);
			//FARM
			TerrainZones[2].SetActive(true);
			//FORT RIIVIERA
			TerrainZones[3].SetActive(true);
			//BANDITO ENTRANCE
			TerrainZones[4].SetActive(false);
			//BANDITO TOWN
			TerrainZones[5].SetActive(false);
			//BANDITO DESERT
			TerrainZones[6].SetActive(true);
			//SATANIST
			TerrainZones[7].SetActive(true);
			TerrainZones[8].SetActive(true);
			//BURNING FARM
			TerrainZones[9].SetActive(false);
			TerrainZones[10].SetActive(false);
			//BISNONDAMERE
			TerrainZones[11].SetActive(false);
			//PRE FORT
			TerrainZones[12].SetActive(false);
			TerrainZones[13].SetActive(false);
			TerrainZones[14].SetActive(false);
			//EXTERIOR INTERIOR CANYON
			TerrainZones[15].SetActive(false);
			TerrainZones[16].SetActive(false);
			TerrainZones[17].SetActive(false);
			//MINE et EXTERIOR CAVERN ET NIGHT
			TerrainZones[18].SetActive(false);
			TerrainZones[19].SetActive(false);
			TerrainZones[20].SetActive(false);
			TerrainZones[21].SetActive(false);
			//AJOUT COLLIDER SYSTEME LVL2R
			TerrainZones[22].SetActive(false);
			TerrainZones[23].SetActive(true);
			//Desactivation terrain autre collider level
			TerrainZones[24].SetActive(false);
			TerrainZones[25].SetActive(false);
			TerrainZones[26].SetActive(false);
			TerrainZones[27].SetActive(false);
			TerrainZones[28].SetActive(false);
			TerrainZones[29].SetActive(false);
			
			lightScript.light.transform.localEulerAngles = lightAngle;
		}
		
		// FARM BURNING
		else
		if(level == 3){
			//FOREST
			TerrainZones[0].SetActive(false);
			// Level 3 shows zones 2, 3, 4, 8 to 14 and 17 with collision set 24.
			TerrainZones[1].SetActive(false);
			TerrainZones[2].SetActive(true);
			TerrainZones[3].SetActive(true);
			TerrainZones[4].SetActive(true);
			TerrainZones[5].SetActive(false);
			//FARM
			TerrainZones[6].SetActive(false);
			TerrainZones[7].SetActive(false);
			TerrainZones[8].SetActive(true);
			TerrainZones[9].SetActive(true);
			TerrainZones[10].SetActive(true);
			TerrainZones[11].SetActive(true);
			TerrainZones[12].SetActive(true);
			TerrainZones[13].SetActive(true);
			TerrainZones[14].SetActive(true);
			//FORT CANYON
			TerrainZones[15].SetActive(false);
			TerrainZones[16].SetActive(false);
			TerrainZones[17].SetActive(true);
			//CAVERN
			TerrainZones[18].SetActive(false);
			TerrainZones[19].SetActive(false);
			TerrainZones[20].SetActive(false);
			TerrainZones[21].SetActive(false);
			//AJOUT COLLIDER SYSTEME LVL3
			TerrainZones[22].SetActive(false);
			TerrainZones[23].SetActive(false);
			TerrainZones[24].SetActive(true);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			TerrainZones[25].SetActive(false);
			TerrainZones[26].SetActive(false);
			TerrainZones[27].SetActive(false);
			TerrainZones[28].SetActive(false);
			TerrainZones[29].SetActive(false);
			
			lightScript.light.transform.localEulerAngles = lightAngle;
			
			// On hard difficulty an extra object is enabled for this level.
			if (easyFactor == -1)
			{
				crottehard.SetActive(true);
			}
		}
		
		//COWTOWNFORT + CANYON ExT
		if(level == 4){
			//FOREST
			TerrainZones[0].SetActive(false);
			// Level 4 shows zones 11, 13, 14, 15 and 17 with collision set 25.
			TerrainZones[1].SetActive(false);
			TerrainZones[2].SetActive(false);
			TerrainZones[3].SetActive(false);
			TerrainZones[4].SetActive(false);
			TerrainZones[5].SetActive(false);
			//FARM
			TerrainZones[6].SetActive(false);
			TerrainZones[7].SetActive(false);
			TerrainZones[8].SetActive(false);
			TerrainZones[9].SetActive(false);
			TerrainZones[10].SetActive(false);
			TerrainZones[11].SetActive(true);
			TerrainZones[12].SetActive(false);			
			//LASTSIP FORT PRE CANYON
			TerrainZones[13].SetActive(true);
			TerrainZones[14].SetActive(true);
			TerrainZones[15].SetActive(true);
			//FORT CANYON
			TerrainZones[16].SetActive(false);
			TerrainZones[17].SetActive(true);
			TerrainZones[18].SetActive(false);			
			//CAVERN
			TerrainZones[19].SetActive(false);
			TerrainZones[20].SetActive(false);
			TerrainZones[21].SetActive(false);
			TerrainZones[22].SetActive(false);
			TerrainZones[23].SetActive(false);
			TerrainZones[24].SetActive(false);
			
			
			//AJOUT COLLIDER SYSTEME LVL4
			TerrainZones[25].SetActive(true);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			TerrainZones[26].SetActive(false);
			TerrainZones[27].SetActive(false);
			TerrainZones[28].SetActive(false);
			TerrainZones[29].SetActive(false);
			
			lightScript.light.transform.localEulerAngles = lightAngle;
		}
		
		// Level 5 shows zones 10, 15, 16, 17, 20 and 21 with collision set 26.
		if(level == 5){
			//FOREST
			TerrainZones[0].SetActive(false);
			TerrainZones[1].SetActive(false);
			TerrainZones[2].SetActive(false);
			TerrainZones[3].SetActive(false);
			TerrainZones[4].SetActive(false);
			TerrainZones[5].SetActive(false);
			//FARM
			TerrainZones[6].SetActive(false);
			TerrainZones[7].SetActive(false);
			TerrainZones[8].SetActive(false);
			TerrainZones[9].SetActive(false);
			TerrainZones[10].SetActive(true);
			TerrainZones[11].SetActive(false);
			TerrainZones[12].SetActive(false);
			//LASTSIP FORT PRE CANYON
			TerrainZones[13].SetActive(false);
			TerrainZones[14].SetActive(false);
			TerrainZones[15].SetActive(true);
			//FORT CANYON
			TerrainZones[16].SetActive(true);
			TerrainZones[17].SetActive(true);
			//CAVERN
			TerrainZones[18].SetActive(false);
			TerrainZones[19].SetActive(false);
			TerrainZones[20].SetActive(true);
			TerrainZones[21].SetActive(true);
			TerrainZones[22].SetActive(false);
			TerrainZones[23].SetActive(false);
			
			//AJOUT COLLIDER SYSTEME LVL5
			TerrainZones[24].SetActive(false);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			TerrainZones[25].SetActive(false);
			TerrainZones[26].SetActive(true);
			TerrainZones[27].SetActive(false);
			TerrainZones[28].SetActive(false);
			TerrainZones[29].SetActive(false);
			
			lightScript.light.transform.localEulerAngles = lightAngle;
		}
		
		// Level 6 shows only zone 18 with collision set 27, turns off the clouds and the light
		// itself, and hides the hawk.
		if(level == 6){
			//FOREST
			TerrainZones[0].SetActive(false);
			TerrainZones[1].SetActive(false);
			TerrainZones[2].SetActive(false);
			TerrainZones[3].SetActive(false);
			TerrainZones[4].SetActive(false);
			TerrainZones[5].SetActive(false);
			//FARM
			TerrainZones[6].SetActive(false);
			TerrainZones[7].SetActive(false);
			TerrainZones[8].SetActive(false);
			TerrainZones[9].SetActive(false);
			TerrainZones[10].SetActive(false);
			TerrainZones[11].SetActive(false);
			TerrainZones[12].SetActive(false);
			//LASTSIP FORT PRE CANYON
			TerrainZones[13].SetActive(false);
			TerrainZones[14].SetActive(false);
			TerrainZones[15].SetActive(false);
			//FORT CANYON
			TerrainZones[16].SetActive(false);
			TerrainZones[17].SetActive(false);
			//CAVERN
			TerrainZones[18].SetActive(true);
			TerrainZones[19].SetActive(false);
			TerrainZones[20].SetActive(false);
			TerrainZones[21].SetActive(false);
			TerrainZones[22].SetActive(false);
			TerrainZones[23].SetActive(false);
			
			//AJOUT COLLIDER SYSTEME LVL6
			TerrainZones[24].SetActive(false);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			TerrainZones[25].SetActive(false);
			TerrainZones[26].SetActive(false);
			TerrainZones[27].SetActive(true);
			TerrainZones[28].SetActive(false);
			TerrainZones[29].SetActive(false);
			//SYSTEME LIGHT DESACTIVE LES NUAGES
			lightScript.light.transform.localEulerAngles = lightAngle;
			lightScript.DisableCloud();
			lightScript.light.enabled = false;
			hawk.SetActive(false);
		}
		
		// Level 7 shows zones 16, 19 and 20 with collision set 28. It applies a fixed light
		// rotation, turns the train on, and turns the light, clouds and hawk back on after level
		// 6.
		if(level == 7){
			//FOREST
			TerrainZones[0].SetActive(false);
			TerrainZones[1].SetActive(false);
			TerrainZones[2].SetActive(false);
			TerrainZones[3].SetActive(false);
			TerrainZones[4].SetActive(false);
			TerrainZones[5].SetActive(false);
			//FARM
			TerrainZones[6].SetActive(false);
			TerrainZones[7].SetActive(false);
			TerrainZones[8].SetActive(false);
			TerrainZones[9].SetActive(false);
			TerrainZones[10].SetActive(false);
			TerrainZones[11].SetActive(false);
			TerrainZones[12].SetActive(false);
			//LASTSIP FORT PRE CANYON
			TerrainZones[13].SetActive(false);
			TerrainZones[14].SetActive(false);
			TerrainZones[15].SetActive(false);
			//FORT CANYON
			TerrainZones[16].SetActive(true);
			TerrainZones[17].SetActive(false);
			//CAVERN
			TerrainZones[18].SetActive(false);
			TerrainZones[19].SetActive(true);
			TerrainZones[20].SetActive(true);
			TerrainZones[21].SetActive(false);
			TerrainZones[22].SetActive(false);
			TerrainZones[23].SetActive(false);
			
			//AJOUT COLLIDER SYSTEME LVL7
			TerrainZones[24].SetActive(false);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			TerrainZones[25].SetActive(false);
			TerrainZones[26].SetActive(false);
			TerrainZones[27].SetActive(false);
			TerrainZones[28].SetActive(true);
			TerrainZones[29].SetActive(false);
			
			//rotation et activation lumiere
			lightScript.light.transform.localEulerAngles = new Vector3(36.2304f,147.223f,57.46494f);
			lvl7Train.SetActive(true);
			lightScript.light.enabled = true;
			lightScript.EnableCloud();
			hawk.SetActive(true);
		}
		
		// Level 8 shows zones 16, 17, 20 and 21 with collision set 29, hides the train and keeps
		// the same fixed light rotation as level 7.
		if(level == 8){
			//FOREST
			TerrainZones[0].SetActive(false);
			TerrainZones[1].SetActive(false);
			TerrainZones[2].SetActive(false);
			TerrainZones[3].SetActive(false);
			TerrainZones[4].SetActive(false);
			TerrainZones[5].SetActive(false);
			//FARM
			TerrainZones[6].SetActive(false);
			TerrainZones[7].SetActive(false);
			TerrainZones[8].SetActive(false);
			TerrainZones[9].SetActive(false);
			TerrainZones[10].SetActive(false);
			TerrainZones[11].SetActive(false);
			TerrainZones[12].SetActive(false);
			//LASTSIP FORT PRE CANYON
			TerrainZones[13].SetActive(false);
			TerrainZones[14].SetActive(false);
			TerrainZones[15].SetActive(false);
			//FORT CANYON
			TerrainZones[16].SetActive(true);
			TerrainZones[17].SetActive(true);
			//CAVERN
			TerrainZones[18].SetActive(false);
			TerrainZones[19].SetActive(false);
			TerrainZones[20].SetActive(true);
			TerrainZones[21].SetActive(true);
			TerrainZones[22].SetActive(false);
			TerrainZones[23].SetActive(false);
			
			//AJOUT COLLIDER SYSTEME LVL8
			TerrainZones[24].SetActive(false);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			TerrainZones[25].SetActive(false);
			TerrainZones[26].SetActive(false);
			TerrainZones[27].SetActive(false);
			TerrainZones[28].SetActive(false);
			TerrainZones[29].SetActive(true);
			lvl7Train.SetActive(false);
			
			lightScript.light.transform.localEulerAngles = new Vector3(36.2304f,147.223f,57.46494f);
		}
		
	}

	/// <summary>
	/// Deactivation is immediate. Activation first turns off each child that was active, then turns
	/// the parent on, and SmoothSetActiveSeq turns those children back on 25 per frame to spread
	/// the cost. Children that were already inactive stay inactive. A zone already in the requested
	/// state is left alone.
	/// </summary>
	void SmoothSetActive(GameObject zone, bool active)
	{

		if (zone.activeSelf == active)
		{
			return;
		}

		if (!active)
		{
			zone.SetActive(false);
		}
		else
		{
			List<Transform> childList = new List<Transform>();

			foreach (Transform child in zone.transform)
			{
				if (child != zone.transform && child.gameObject.activeSelf)
				{
					childList.Add(child);

					if (active)
					{
						child.gameObject.SetActive(false);
					}
					
				}
			}
			
			zone.SetActive(true);
			
			StartCoroutine("SmoothSetActiveSeq",childList);
		}
	}

	/// <summary>
	/// With 60 children, this enables 25, yields, enables 25 more, yields, enables the last 10 and
	/// then yields once more.
	/// </summary>
	IEnumerator SmoothSetActiveSeq(List<Transform> childList)
	{
		int step = 0;

		foreach (Transform child in childList)
		{
			child.gameObject.SetActive(true);
			step++;

			if (step == 25)
			{
				step = 0;
				yield return null;	
			}	
		}
		
		yield return null;
		
	}

	/// <summary>
	/// Uses the same zone tables as SetupLevel but through SmoothSetActive, with no changes to the
	/// light, hawk or train. It also records the zone in FreeRoamLevel.
	/// </summary>
	public	void FreeRoamLevelZone(int level)
	{
		FreeRoamLevel = level;
		
		if(level == 1){
			SmoothSetActive(TerrainZones[0],true);
			SmoothSetActive(TerrainZones[1],true);
			SmoothSetActive(TerrainZones[2],true);
			SmoothSetActive(TerrainZones[3],true);
			SmoothSetActive(TerrainZones[4],true);
			SmoothSetActive(TerrainZones[5],true);
			
			//BANDITO //DESERT //SATANIST
			SmoothSetActive(TerrainZones[6],false);
			SmoothSetActive(TerrainZones[7],false);
			SmoothSetActive(TerrainZones[8],false);
			
			//BURNING FARM
			SmoothSetActive(TerrainZones[9],false);
			SmoothSetActive(TerrainZones[10],false);
			
			//BISONS
			SmoothSetActive(TerrainZones[11],false);
			
			//PRE FORT
			SmoothSetActive(TerrainZones[12],false);
			SmoothSetActive(TerrainZones[13],false);
			SmoothSetActive(TerrainZones[14],false);
			
			//CANYON EXTERIOR et INTERIOR
			SmoothSetActive(TerrainZones[15],false);
			SmoothSetActive(TerrainZones[16],false);
			SmoothSetActive(TerrainZones[17],false);
			
			//CAVERN LEVEL EXT INT GRASS NIGHT
			SmoothSetActive(TerrainZones[18],false);
			SmoothSetActive(TerrainZones[19],false);
			SmoothSetActive(TerrainZones[20],false);
			SmoothSetActive(TerrainZones[21],false);
			
			//AJOUT DES COLLIDER DE CE LEVEL LVL1
			SmoothSetActive(TerrainZones[22],true);
			
			//DESACTIVATION DES COLLIDERS AUTRE LEVEL
			SmoothSetActive(TerrainZones[23],false);
			SmoothSetActive(TerrainZones[24],false);
			SmoothSetActive(TerrainZones[25],false);
			SmoothSetActive(TerrainZones[26],false);
			SmoothSetActive(TerrainZones[27],false);
			SmoothSetActive(TerrainZones[28],false);
			SmoothSetActive(TerrainZones[29],false);
		}
		
		//FARM LEVEL 2
		else
		// FARM + RIVIERE + FORT RIVIERA + BANDITIO
			if(level == 2){
			//FOREEST
			SmoothSetActive(TerrainZones[0],false);
			SmoothSetActive(TerrainZones[1],true);
			//FARM
			SmoothSetActive(TerrainZones[2],true);
			//FORT RIIVIERA
			SmoothSetActive(TerrainZones[3],true);
			//BANDITO ENTRANCE
			SmoothSetActive(TerrainZones[4],false);
			//BANDITO TOWN
			SmoothSetActive(TerrainZones[5],false);
			//BANDITO DESERT
			SmoothSetActive(TerrainZones[6],true);
			//SATANIST
			SmoothSetActive(TerrainZones[7],true);
			SmoothSetActive(TerrainZones[8],true);
			//BURNING FARM
			SmoothSetActive(TerrainZones[9],false);
			SmoothSetActive(TerrainZones[10],false);
			//BISNONDAMERE
			SmoothSetActive(TerrainZones[11],false);
			//PRE FORT
			SmoothSetActive(TerrainZones[12],false);
			SmoothSetActive(TerrainZones[13],false);
			SmoothSetActive(TerrainZones[14],false);
			//EXTERIOR INTERIOR CANYON
			SmoothSetActive(TerrainZones[15],false);
			SmoothSetActive(TerrainZones[16],false);
			SmoothSetActive(TerrainZones[17],false);
			//MINE et EXTERIOR CAVERN ET NIGHT
			SmoothSetActive(TerrainZones[18],false);
			SmoothSetActive(TerrainZones[19],false);
			SmoothSetActive(TerrainZones[20],false);
			SmoothSetActive(TerrainZones[21],false);
			//AJOUT COLLIDER SYSTEME LVL2R
			SmoothSetActive(TerrainZones[22],false);
			SmoothSetActive(TerrainZones[23],true);
			//Desactivation terrain autre collider level
			SmoothSetActive(TerrainZones[24],false);
			SmoothSetActive(TerrainZones[25],false);
			SmoothSetActive(TerrainZones[26],false);
			SmoothSetActive(TerrainZones[27],false);
			SmoothSetActive(TerrainZones[28],false);
			SmoothSetActive(TerrainZones[29],false);
		}
		
		// FARM BURNING
		else
			if(level == 3){
			//FOREST
			SmoothSetActive(TerrainZones[0],false);
			SmoothSetActive(TerrainZones[1],false);
			SmoothSetActive(TerrainZones[2],true);
			SmoothSetActive(TerrainZones[3],true);
			SmoothSetActive(TerrainZones[4],true);
			SmoothSetActive(TerrainZones[5],false);
			//FARM
			SmoothSetActive(TerrainZones[6],false);
			SmoothSetActive(TerrainZones[7],false);
			SmoothSetActive(TerrainZones[8],true);
			SmoothSetActive(TerrainZones[9],true);
			SmoothSetActive(TerrainZones[10],true);
			SmoothSetActive(TerrainZones[11],true);
			SmoothSetActive(TerrainZones[12],true);
			SmoothSetActive(TerrainZones[13],true);
			SmoothSetActive(TerrainZones[14],true);
			//FORT CANYON
			SmoothSetActive(TerrainZones[15],false);
			SmoothSetActive(TerrainZones[16],false);
			SmoothSetActive(TerrainZones[17],true);
			//CAVERN
			SmoothSetActive(TerrainZones[18],false);
			SmoothSetActive(TerrainZones[19],false);
			SmoothSetActive(TerrainZones[20],false);
			SmoothSetActive(TerrainZones[21],false);
			//AJOUT COLLIDER SYSTEME LVL3
			SmoothSetActive(TerrainZones[22],false);
			SmoothSetActive(TerrainZones[23],false);
			SmoothSetActive(TerrainZones[24],true);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			SmoothSetActive(TerrainZones[25],false);
			SmoothSetActive(TerrainZones[26],false);
			SmoothSetActive(TerrainZones[27],false);
			SmoothSetActive(TerrainZones[28],false);
			SmoothSetActive(TerrainZones[29],false);
		}
		
		//COWTOWNFORT + CANYON ExT
		if(level == 4){
			//FOREST
			SmoothSetActive(TerrainZones[0],false);
			SmoothSetActive(TerrainZones[1],false);
			SmoothSetActive(TerrainZones[2],false);
			SmoothSetActive(TerrainZones[3],false);
			SmoothSetActive(TerrainZones[4],false);
			SmoothSetActive(TerrainZones[5],false);
			//FARM
			SmoothSetActive(TerrainZones[6],false);
			SmoothSetActive(TerrainZones[7],false);
			SmoothSetActive(TerrainZones[8],false);
			SmoothSetActive(TerrainZones[9],false);
			SmoothSetActive(TerrainZones[10],false);
			SmoothSetActive(TerrainZones[11],true);
			SmoothSetActive(TerrainZones[12],false);			
			//LASTSIP FORT PRE CANYON
			SmoothSetActive(TerrainZones[13],true);
			SmoothSetActive(TerrainZones[14],true);
			SmoothSetActive(TerrainZones[15],true);
			//FORT CANYON
			SmoothSetActive(TerrainZones[16],false);
			SmoothSetActive(TerrainZones[17],true);
			SmoothSetActive(TerrainZones[18],false);			
			//CAVERN
			SmoothSetActive(TerrainZones[19],false);
			SmoothSetActive(TerrainZones[20],false);
			SmoothSetActive(TerrainZones[21],false);
			SmoothSetActive(TerrainZones[22],false);
			SmoothSetActive(TerrainZones[23],false);
			SmoothSetActive(TerrainZones[24],false);
			
			//AJOUT COLLIDER SYSTEME LVL4
			SmoothSetActive(TerrainZones[25],true);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			SmoothSetActive(TerrainZones[26],false);
			SmoothSetActive(TerrainZones[27],false);
			SmoothSetActive(TerrainZones[28],false);
			SmoothSetActive(TerrainZones[29],false);
		}
		
		if(level == 5){
			//FOREST
			SmoothSetActive(TerrainZones[0],false);
			SmoothSetActive(TerrainZones[1],false);
			SmoothSetActive(TerrainZones[2],false);
			SmoothSetActive(TerrainZones[3],false);
			SmoothSetActive(TerrainZones[4],false);
			SmoothSetActive(TerrainZones[5],false);
			//FARM
			SmoothSetActive(TerrainZones[6],false);
			SmoothSetActive(TerrainZones[7],false);
			SmoothSetActive(TerrainZones[8],false);
			SmoothSetActive(TerrainZones[9],false);
			SmoothSetActive(TerrainZones[10],true);
			SmoothSetActive(TerrainZones[11],false);
			SmoothSetActive(TerrainZones[12],false);
			//LASTSIP FORT PRE CANYON
			SmoothSetActive(TerrainZones[13],false);
			SmoothSetActive(TerrainZones[14],false);
			SmoothSetActive(TerrainZones[15],true);
			//FORT CANYON
			SmoothSetActive(TerrainZones[16],true);
			SmoothSetActive(TerrainZones[17],true);
			//CAVERN
			SmoothSetActive(TerrainZones[18],false);
			SmoothSetActive(TerrainZones[19],false);
			SmoothSetActive(TerrainZones[20],true);
			SmoothSetActive(TerrainZones[21],true);
			SmoothSetActive(TerrainZones[22],false);
			SmoothSetActive(TerrainZones[23],false);
			
			//AJOUT COLLIDER SYSTEME LVL5
			SmoothSetActive(TerrainZones[24],false);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			SmoothSetActive(TerrainZones[25],false);
			SmoothSetActive(TerrainZones[26],true);
			SmoothSetActive(TerrainZones[27],false);
			SmoothSetActive(TerrainZones[28],false);
			SmoothSetActive(TerrainZones[29],false);
		}
		
		if(level == 6){
			//FOREST
			SmoothSetActive(TerrainZones[0],false);
			SmoothSetActive(TerrainZones[1],false);
			SmoothSetActive(TerrainZones[2],false);
			SmoothSetActive(TerrainZones[3],false);
			SmoothSetActive(TerrainZones[4],false);
			SmoothSetActive(TerrainZones[5],false);
			//FARM
			SmoothSetActive(TerrainZones[6],false);
			SmoothSetActive(TerrainZones[7],false);
			SmoothSetActive(TerrainZones[8],false);
			SmoothSetActive(TerrainZones[9],false);
			SmoothSetActive(TerrainZones[10],false);
			SmoothSetActive(TerrainZones[11],false);
			SmoothSetActive(TerrainZones[12],false);
			//LASTSIP FORT PRE CANYON
			SmoothSetActive(TerrainZones[13],false);
			SmoothSetActive(TerrainZones[14],false);
			SmoothSetActive(TerrainZones[15],false);
			//FORT CANYON
			SmoothSetActive(TerrainZones[16],false);
			SmoothSetActive(TerrainZones[17],false);
			//CAVERN
			SmoothSetActive(TerrainZones[18],true);
			SmoothSetActive(TerrainZones[19],false);
			SmoothSetActive(TerrainZones[20],false);
			SmoothSetActive(TerrainZones[21],false);
			SmoothSetActive(TerrainZones[22],false);
			SmoothSetActive(TerrainZones[23],false);
			
			//AJOUT COLLIDER SYSTEME LVL6
			SmoothSetActive(TerrainZones[24],false);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			SmoothSetActive(TerrainZones[25],false);
			SmoothSetActive(TerrainZones[26],false);
			SmoothSetActive(TerrainZones[27],true);
			SmoothSetActive(TerrainZones[28],false);
			SmoothSetActive(TerrainZones[29],false);
		}
		
		if(level == 7){
			//FOREST
			SmoothSetActive(TerrainZones[0],false);
			SmoothSetActive(TerrainZones[1],false);
			SmoothSetActive(TerrainZones[2],false);
			SmoothSetActive(TerrainZones[3],false);
			SmoothSetActive(TerrainZones[4],false);
			SmoothSetActive(TerrainZones[5],false);
			//FARM
			SmoothSetActive(TerrainZones[6],false);
			SmoothSetActive(TerrainZones[7],false);
			SmoothSetActive(TerrainZones[8],false);
			SmoothSetActive(TerrainZones[9],false);
			SmoothSetActive(TerrainZones[10],false);
			SmoothSetActive(TerrainZones[11],false);
			SmoothSetActive(TerrainZones[12],false);
			//LASTSIP FORT PRE CANYON
			SmoothSetActive(TerrainZones[13],false);
			SmoothSetActive(TerrainZones[14],false);
			SmoothSetActive(TerrainZones[15],false);
			//FORT CANYON
			SmoothSetActive(TerrainZones[16],true);
			SmoothSetActive(TerrainZones[17],false);
			//CAVERN
			SmoothSetActive(TerrainZones[18],false);
			SmoothSetActive(TerrainZones[19],true);
			SmoothSetActive(TerrainZones[20],true);
			SmoothSetActive(TerrainZones[21],false);
			SmoothSetActive(TerrainZones[22],false);
			SmoothSetActive(TerrainZones[23],false);
			
			//AJOUT COLLIDER SYSTEME LVL7
			SmoothSetActive(TerrainZones[24],false);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			SmoothSetActive(TerrainZones[25],false);
			SmoothSetActive(TerrainZones[26],false);
			SmoothSetActive(TerrainZones[27],false);
			SmoothSetActive(TerrainZones[28],true);
			SmoothSetActive(TerrainZones[29],false);
		}
		
		if(level == 8){
			//FOREST
			SmoothSetActive(TerrainZones[0],false);
			SmoothSetActive(TerrainZones[1],false);
			SmoothSetActive(TerrainZones[2],false);
			SmoothSetActive(TerrainZones[3],false);
			SmoothSetActive(TerrainZones[4],false);
			SmoothSetActive(TerrainZones[5],false);
			//FARM
			SmoothSetActive(TerrainZones[6],false);
			SmoothSetActive(TerrainZones[7],false);
			SmoothSetActive(TerrainZones[8],false);
			SmoothSetActive(TerrainZones[9],false);
			SmoothSetActive(TerrainZones[10],false);
			SmoothSetActive(TerrainZones[11],false);
			SmoothSetActive(TerrainZones[12],false);
			//LASTSIP FORT PRE CANYON
			SmoothSetActive(TerrainZones[13],false);
			SmoothSetActive(TerrainZones[14],false);
			SmoothSetActive(TerrainZones[15],false);
			//FORT CANYON
			SmoothSetActive(TerrainZones[16],true);
			SmoothSetActive(TerrainZones[17],true);
			//CAVERN
			SmoothSetActive(TerrainZones[18],false);
			SmoothSetActive(TerrainZones[19],false);
			SmoothSetActive(TerrainZones[20],true);
			SmoothSetActive(TerrainZones[21],true);
			SmoothSetActive(TerrainZones[22],false);
			SmoothSetActive(TerrainZones[23],false);
			
			//AJOUT COLLIDER SYSTEME LVL8
			SmoothSetActive(TerrainZones[24],false);
			//DESASCTIVATION COLLIDERS AUTRE LEVEL
			SmoothSetActive(TerrainZones[25],false);
			SmoothSetActive(TerrainZones[26],false);
			SmoothSetActive(TerrainZones[27],false);
			SmoothSetActive(TerrainZones[28],false);
			SmoothSetActive(TerrainZones[29],true);
		}
		
	}
	
	/// <summary>
	/// Rebuilds checkpointObjectives for the current checkpoint, where N is objectiveParam. A kill
	/// objective collects the children checkpoint1 to N, a named objective takes the checkpoint's
	/// named object, and a click objective collects Objects/Clicker1 to N. Any other type leaves
	/// the list empty.
	/// </summary>
	void SetObjective()
	{
		checkpointObjectives.Clear();

		Level currentLevelobj;

		if (gameParams && gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
		{
			currentLevelobj = freeRoamLevel;

			foreach (GameObject p in zonePortals)
			{
				p.SetActive(true);
			}
		}
		else
		{
			currentLevelobj = levels[currentLevel-1];
		}
		
		if (currentLevelobj.GetCurrentCheckpoint().objective == CheckPoint.ObjectiveType.kill)
		{
			// Each child must exist, because FindChild returns null when nothing matches and
			// reading .gameObject from null throws.
			for (int i = 0; i < currentLevelobj.GetCurrentCheckpoint().objectiveParam; i++)
			{
				checkpointObjectives.Add(currentLevelobj.GetCurrentCheckpoint().transform.FindChild("checkpoint"+(i+1)).gameObject);
			}
		}
		else if (currentLevelobj.GetCurrentCheckpoint().objective == CheckPoint.ObjectiveType.named)
		{
			checkpointObjectives.Add(currentLevelobj.GetCurrentCheckpoint().named);
		}
		else if (currentLevelobj.GetCurrentCheckpoint().objective == CheckPoint.ObjectiveType.click)
		{
			for (int i = 0; i < currentLevelobj.GetCurrentCheckpoint().objectiveParam; i++)
			{
				checkpointObjectives.Add(currentLevelobj.GetCurrentCheckpoint().transform.FindChild("Objects").gameObject.transform.FindChild("Clicker"+(i+1)).gameObject);
			}
		}
		else
		{
			checkpointObjectives.Clear();
		}
		
		foreach (GameObject obj in checkpointObjectives)
		{
			// Only clients ask. The server answers from its own list in IsThisCheckpointActive and
			// disables objects the server has already seen done.
			if (!Network.isServer)
			{
				networkView.RPC("IsThisCheckpointActive",RPCMode.Server,obj.name, Network.player); 
			}
		}
	}


	/// <summary>
	/// A level of 0 is corrected to 1. The chosen Level, or freeRoamLevel, is inited at index level
	/// - 1. InitPlayer then goes to every peer including this one, with the spawn point, checkpoint
	/// 0, zero deaths and easyFactor.
	/// </summary>
	void StartLevel(int level)
	{
		if (level == 0) // level doesn't exist
		{
			Debug.Log("error loading level 0, loading level 1");
			level = 1;
		}
		
		Level currentLevelobj;

		if (gameParams && gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
		{
			currentLevelobj = freeRoamLevel;
		}
		else
		{
			currentLevelobj = levels[level - 1];
		}

		currentLevelobj.Init(level-1);
		
		Vector3 pos = currentLevelobj.GetCurrentCheckpoint().GetSpawnPosition();
		networkView.RPC("InitPlayer",RPCMode.All, pos,level,0,0,easyFactor);
	}
	
	/// <summary>
	/// Moves to the next level. Past the last level it sets hardUnlock, sets achievements when a
	/// Steam object exists, shows all thirty zones and runs the end sequence. firstTime is true
	/// only on the call that first sets hardUnlock.
	/// </summary>
	public void StartNextLevel () {
		
		currentLevel ++;
		if (currentLevel > levels.Length)
		{
			bool firstTime = false;

			if (PlayerPrefs.GetInt("hardUnlock") == 0)
			{
				PlayerPrefs.SetInt("hardUnlock", 1);
				firstTime = true;
			}
			
			if (GameObject.Find("Steam"))
			{
				SteamUserStats.SetAchievement("ACH_ALLLEVEL_ANY");
				
				if (easyFactor == -1)
				{
					SteamUserStats.SetAchievement("ACH_ALLLEVEL_HARD");
				}
				SteamUserStats.StoreStats();
			}
			
			TerrainZones[0].SetActive(true);
			TerrainZones[1].SetActive(true);
			TerrainZones[2].SetActive(true);
			TerrainZones[3].SetActive(true);
			TerrainZones[4].SetActive(true);
			TerrainZones[5].SetActive(true);
			TerrainZones[6].SetActive(true);
			TerrainZones[7].SetActive(true);
			TerrainZones[8].SetActive(true);
			TerrainZones[9].SetActive(true);
			TerrainZones[10].SetActive(true);
			TerrainZones[11].SetActive(true);
			TerrainZones[12].SetActive(true);
			TerrainZones[13].SetActive(true);
			TerrainZones[14].SetActive(true);
			TerrainZones[15].SetActive(true);
			TerrainZones[16].SetActive(true);
			TerrainZones[17].SetActive(true);
			TerrainZones[18].SetActive(true);
			TerrainZones[19].SetActive(true);
			TerrainZones[20].SetActive(true);
			TerrainZones[21].SetActive(true);
			TerrainZones[22].SetActive(true);
			TerrainZones[23].SetActive(true);
			TerrainZones[24].SetActive(true);
			TerrainZones[25].SetActive(true);
			TerrainZones[26].SetActive(true);
			TerrainZones[27].SetActive(true);
			TerrainZones[28].SetActive(true);
			TerrainZones[29].SetActive(true);
			lvl7Train.SetActive(false);
			uimgr.EndGameSequence(firstTime);
			
			if (gameParams && !gameParams.coop)
			{
				// Outside coop, the save goes back to level 0 once the last level is finished.
				PlayerPrefs.SetInt("saveLevel", 0);
				PlayerPrefs.SetInt("saveCheckpoint", 0);
			}
		}
		else
		{
			// Both branches start the level. With GameParams present, checkPointStart is zeroed
			// first.
			if (GameObject.Find("GameParams"))
			{
				GameObject.Find("GameParams").GetComponent<GameParams>().checkPointStart = 0;
				StartLevel(currentLevel);
			}
			else
			{
				StartLevel(currentLevel);
			}
		}
		
	}
	
	
	/// <summary>
	/// The server's reply to a joining client. It sends InitPlayer to that one player with the
	/// current checkpoint's spawn, its index and nDead, so a late joiner starts where the session
	/// is.
	/// </summary>
	[RPC]
	void RequestInitPlayer(NetworkPlayer networkPlayer)
	{
		Level currentLevelobj;

		if (gameParams && gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
		{
			currentLevelobj = freeRoamLevel;
		}
		else
		{
			currentLevelobj = levels[currentLevel-1];
		}

		networkView.RPC("InitPlayer",networkPlayer, currentLevelobj.GetCurrentCheckpoint().GetSpawnPosition(), currentLevel, currentLevelobj.GetCurrentCheckpointIndex(), nDead,easyFactor);
	}

	/// <summary>
	/// Runs on each peer for its own player. It sets currentLevel (0 in free roam) and lays out the
	/// level. Start HP is custoHeart times 2, or 6 without GameParams. The player is then moved and
	/// respawned, cash is restored outside coop, the mission starts and the difficulty is applied.
	/// The server starts its HUD with progress 0, while clients first ask the server for live
	/// progress.
	/// </summary>
	[RPC]
	void InitPlayer(Vector3 p, int level,  int checkPointIndex, int nDead, int diff)
	{

		Level currentLevelobj;

		if (gameParams && gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
		{
			currentLevel = 0;
			currentLevelobj = freeRoamLevel;
			SetupFreeRoamLevel();
		}
		else
		{
			currentLevel = level;
			currentLevelobj = levels[currentLevel-1];
			SetupLevel(level, checkPointIndex);
		}
		
		if (gameParams)
		{
			selfPlayer.GetComponent<CharController>().SetStartHP(gameParams.custoHeart * 2);
		}
		else
		{
			selfPlayer.GetComponent<CharController>().SetStartHP(6);
		}
		
		selfPlayer.transform.position = p;
		selfPlayer.GetComponent<CharController>().respawnPosition = p;
		selfPlayer.GetComponent<CharController>().respawnRotation = currentLevelobj.GetCurrentCheckpoint().GetSpawnRotation();
		selfPlayer.GetComponent<CharController>().LevelRespawn(false);
		this.nDead = nDead;
		
		selfPlayer.GetComponent<CharController>().totalCheckpointMoneyEarned = 0;
		
		if (gameParams && !gameParams.coop)
		{
			cash = PlayerPrefs.GetInt("cashbackup");
		}
		
		cashBackup = cash;
		
		// MyCharacter is added if the prefab lacks it, because StartMission and the score calls
		// need it.
		if (!selfPlayer.GetComponent<MyCharacter>())
		{
			selfPlayer.AddComponent<MyCharacter>();
		}
		
		selfPlayer.GetComponent<MyCharacter>().StartMission(level);
		
		// cashBackup has just been loaded from cash, so the level's starting money matches the
		// restored amount.
		moneyAtLevelStart = cashBackup;
		
		SetDiff(diff);

		if (Network.isServer)
		{
			StartGameWithParams(0);
		}
		else
		{
			networkView.RPC("AskServerForcurrentObjectiveParam",RPCMode.Server,Network.player);
		}

		selfPlayer.tag = "Player";
		uimgr.ResetCam();
		// Message processing is turned back on only after the level and player are fully set up.
		Network.isMessageQueueRunning = true;
	}
	
	
	/// <summary>
	/// Makes every other peer cut its intro through CutIntro.
	/// </summary>
	public void BroadCastCutIntro ()
	{
		networkView.RPC("CutIntro",RPCMode.Others);
	}

	[RPC]
	void CutIntro()
	{
		uimgr.EmergencyCutIntro();
	}

	/// <summary>
	/// Gives control to the player and marks the game as running, both here and on PlayerControl.
	/// </summary>
	public void EnableGameUI()
	{
		uimgr.EnableGameUI();
		selfPlayer.GetComponent<PlayerControl>().gameIsRunning = true;
		gameIsRunning = true;
		disablePlayerInput = false;
	}
	
	/// <summary>
	/// Runs on the server. For checkpointN or ClickerN with N from 1 to 6, it looks at
	/// checkpointObjectives[N-1]. If that object is inactive, it tells the asking client to disable
	/// the same name. Other names get no reply, and the list must hold at least N entries.
	/// </summary>
	[RPC]
	void IsThisCheckpointActive(string n , NetworkPlayer networkPlayer)
	{
		
		if (n == "checkpoint1")
		{
			
			if(!checkpointObjectives[0].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"checkpoint1");
			}
		}
		//checkpoint2
		else if (n == "checkpoint2")
		{
			
			if(!checkpointObjectives[1].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"checkpoint2");
			}
		}
		//checkpoint3
		else if (n == "checkpoint3")
		{
			
			if(!checkpointObjectives[2].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"checkpoint3");
			}
		}
		//checkpoint4
		else if (n == "checkpoint4")
		{
			
			if(!checkpointObjectives[3].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"checkpoint4");
			}
		}
		//checkpoint5
		else if (n == "checkpoint5")
		{
			
			if(!checkpointObjectives[4].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"checkpoint5");
			}
		}
		//checkpoint6
		else if (n == "checkpoint6")
		{
			
			if(!checkpointObjectives[5].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"checkpoint6");
			}
		}
		else if (n == "Clicker1")
		{
			
			if(!checkpointObjectives[0].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"Clicker1");
			}
		}
		else if (n == "Clicker2")
		{
			
			if(!checkpointObjectives[1].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"Clicker2");
			}
		}
		else if (n == "Clicker3")
		{
			
			if(!checkpointObjectives[2].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"Clicker3");
			}
		}
		else if (n == "Clicker4")
		{
			
			if(!checkpointObjectives[3].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"Clicker4");
			}
		}
		else if (n == "Clicker5")
		{
			
			if(!checkpointObjectives[4].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"Clicker5");
			}
		}
		else if (n == "Clicker6")
		{
			
			if(!checkpointObjectives[5].activeSelf)
			{
				networkView.RPC("DisableCheckpoint",networkPlayer,"Clicker6");
			}
		}
		
	}
	
	/// <summary>
	/// Passes the name to whichever checkpoint is current, in free roam or in the level.
	/// </summary>
	[RPC]
	void DisableCheckpoint(string n)
	{
		if (gameParams && gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
		{
			freeRoamLevel.GetCurrentCheckpoint().RemoteDisableCheckpoint(n);
		}
		else
		{
			levels[currentLevel - 1].GetCurrentCheckpoint().RemoteDisableCheckpoint(n);
		}
	}
	
	/// <summary>
	/// Runs on the server and replies with the current progress. Free roam sends killCounter.
	/// Otherwise a time objective sends the seconds since startTime, kill sends killCounter, click
	/// sends clickCounter and other types send 0. The value goes as a float and is cast back to int
	/// for the counters.
	/// </summary>
	[RPC]
	void AskServerForcurrentObjectiveParam(NetworkPlayer networkPlayer)
	{
		float retParam = 0;
		
		if (gameParams && gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
		{
			retParam = freeRoamLevel.GetCurrentCheckpoint().killCounter;
		}
		else
		{
			if (levels[currentLevel-1].GetCurrentCheckpoint().objective == CheckPoint.ObjectiveType.time)
			{
				retParam = Time.time - levels[currentLevel-1].GetCurrentCheckpoint().startTime;
			}
			
			if (levels[currentLevel-1].GetCurrentCheckpoint().objective == CheckPoint.ObjectiveType.kill)
			{
				retParam = levels[currentLevel-1].GetCurrentCheckpoint().killCounter;
			}
			
			if (levels[currentLevel-1].GetCurrentCheckpoint().objective == CheckPoint.ObjectiveType.click)
			{
				retParam = levels[currentLevel-1].GetCurrentCheckpoint().clickCounter;
			}
		}
		
		networkView.RPC("StartGameWithParams",networkPlayer,retParam);
	}

	/// <summary>
	/// Starts the HUD for the current checkpoint with the progress in param. The intro flag and
	/// level number are passed only at the level's first checkpoint (currentIndex 0). Later
	/// checkpoints pass false and 0. Clients then take the server's kill or click count.
	/// </summary>
	[RPC]
	void StartGameWithParams(float param)
	{
		string name = string.Empty;

		if (gameParams && gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
		{
			name = freeRoamLevel.name;
			uimgr.StartGame(name, string.Empty, freeRoamLevel.GetCurrentCheckpoint().objective, freeRoamLevel.GetCurrentCheckpoint().objectiveParam, param, false, freeRoamLevel.introtexts, 0,string.Empty);


			// In free roam, clients also ask the checkpoint's network view for the wanted level.
			if (!Network.isServer)
			{
				freeRoamLevel.GetCurrentCheckpoint().networkView.RPC("WhatIsTheWantedLevel",Network.player);
			}
		}
		else
		{
			name = levels[currentLevel - 1].levelName;

			if (PlayerPrefs.GetString("lang") == "fr")
			{
				name = levels[currentLevel - 1].levelNameFR;
			}

			string objectiveName = levels[currentLevel - 1].GetCurrentCheckpoint().objectiveName;

			string[] introTexts = levels[currentLevel - 1].introtexts;
			string sayOnStart = levels[currentLevel - 1].GetCurrentCheckpoint().sayOnstart;

			if (PlayerPrefs.GetString("lang") == "fr")
			{
				introTexts = levels[currentLevel - 1].introtextsFR;
				sayOnStart = levels[currentLevel - 1].GetCurrentCheckpoint().sayOnstartFR;
			}

			if (levels[currentLevel - 1].currentIndex > 0)
			{
				uimgr.StartGame(name, objectiveName, levels[currentLevel - 1].GetCurrentCheckpoint().objective, levels[currentLevel - 1].GetCurrentCheckpoint().objectiveParam, param, false, introTexts, 0, sayOnStart);
			}
			else
			{
				uimgr.StartGame(name, objectiveName, levels[currentLevel - 1].GetCurrentCheckpoint().objective, levels[currentLevel - 1].GetCurrentCheckpoint().objectiveParam, param, true, introTexts, currentLevel, sayOnStart);
			}

			if (levels[currentLevel - 1].GetCurrentCheckpoint().objective == CheckPoint.ObjectiveType.kill)
			{
				if (!Network.isServer)
				{
					levels[currentLevel - 1].GetCurrentCheckpoint().killCounter = (int)param;
				}
			}
			
			if (levels[currentLevel - 1].GetCurrentCheckpoint().objective == CheckPoint.ObjectiveType.click)
			{
				if (!Network.isServer)
				{
					levels[currentLevel - 1].GetCurrentCheckpoint().clickCounter = (int)param;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Stops the player and, unless the escape menu is open, shows a disconnect notice and waits
	/// for a key.
	/// </summary>
	public void LostGameServer()
	{
		selfPlayer.GetComponent<PlayerControl>().gameIsRunning = false;
		
		if (!uimgr.escapeMenu.activeSelf)
		{
			uimgr.infoText.text = " Disconnected from Server\nPress any key to continue";
			uimgr.infoText.gameObject.SetActive(true);
			StartCoroutine("WaitBackMenu");
		}
	}
	
	/// <summary>
	/// Keys are ignored for the first second. After that, any key disconnects, destroys GameParams
	/// and loads the scene named menew.
	/// </summary>
	IEnumerator WaitBackMenu()
	{
		yield return new WaitForSeconds(1);

		while (!Input.anyKeyDown)
		{
			yield return 0;
		}

		selfPlayer.GetComponent<PlayerControl>().sendLookBool = false;

		Network.Disconnect();
		Destroy(GameObject.Find("GameParams"));
		Application.LoadLevel("menew");
	}
	
	
	/// <summary>
	/// Adds the newcomer, then numbers every known player from 1 in list order and sends each
	/// number to all peers. A third joiner therefore causes three SetRemotePlayerInfo calls, with
	/// ids 1, 2 and 3.
	/// </summary>
	[RPC]
	void ServerGetNewPlayerNetworkView (NetworkViewID vId, NetworkPlayer networkPlayer)
	{
		PlayerData pd = new PlayerData();
		pd.networkPlayer = networkPlayer;
		pd.networkViewID = vId;
		playerDataList.Add(pd);

		int i = 0;

		foreach (PlayerData pdd in playerDataList)
		{
			i++;
			networkView.RPC("SetRemotePlayerInfo",RPCMode.All,pdd.networkViewID,i);
		}
	}
	
	[RPC]
	void SetRemotePlayerInfo (NetworkViewID vId, int id)
	{				
		NetworkView.Find(vId).GetComponent<PlayerControl>().RPCSetupPlayer(id);
	}
	
	/// <summary>
	/// Creates this peer's networked player and prepares its weapon and skills. Outside coop with
	/// weapon_save 1 the weapon is rebuilt from saved prefs, and otherwise the default revolver is
	/// used. With GameParams, the settings passed in overwrite the local ones, so a client takes
	/// the host's settings. Coop then applies gravity, night maps, camera and card removal,
	/// replaces the weapon from the custom type and quality, and buys skills from custoBaseStats.
	/// </summary>
	[RPC]
	void SpawnLocalPlayer(int id, NetworkPlayer networkPlayer ,int custoBaseStats, int custoBulletKinetic, int custoCamera, int custoGameMode, int custoGravity, int custoHeart, int custoInertia, int custoMoneyDrop, int custoWeaponQuality, int custoWeaponType, int custoNight, int custoRandomSpawn)
	{
		selfPlayer = (GameObject) Network.Instantiate
			(playerPrefab, spawnPosition.position, spawnPosition.transform.rotation, 0);
		// The id from the caller is shifted by one, so StartGame's id 1 gives playerID 2.
		selfPlayer.GetComponent<PlayerControl>().playerID = id + 1;
		
		if (PlayerPrefs.GetInt("weapon_save") == 1 && gameParams && !gameParams.coop)
		{
			currentPlayerWeapon = new PlayerWeapon();
			
			currentPlayerWeapon.name = PlayerPrefs.GetString("saveWeaponName");
			
			// Saved quality codes 0 to 3 map to standard, military, limited and custom. Any other
			// code leaves PlayerWeapon's default.
			int wq = PlayerPrefs.GetInt("saveWeaponQuality");
			
			if (wq == 0)
			{
				currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.standard;
			}
			else if (wq == 1)
			{
				currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.military;
			}
			else if (wq == 2)
			{
				currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.limited;
			}
			else if (wq == 3)
			{
				currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.custom;
			}
			
			// Saved type codes are 0 Revolver, 1 Rifle and 2 Shotgun. This order differs from
			// custoWeaponType below.
			int wt = PlayerPrefs.GetInt("saveWeaponType");
			
			if (wt == 0)
			{
				currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Revolver;
			}
			else if (wt == 1)
			{
				currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Rifle;
			}
			else if (wt == 2)
			{
				currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Shotgun;
			}
			
			currentPlayerWeapon.conditionStat01 = PlayerPrefs.GetInt("saveWeaponcstat01");
			currentPlayerWeapon.conditionStat02 = PlayerPrefs.GetInt("saveWeaponcstat02");
			currentPlayerWeapon.conditionStat03 = PlayerPrefs.GetInt("saveWeaponcstat03");
			
			currentPlayerWeapon.baseStat01 = PlayerPrefs.GetInt("saveWeaponbstat01");
			currentPlayerWeapon.baseStat02 = PlayerPrefs.GetInt("saveWeaponbstat02");
			currentPlayerWeapon.baseStat03 = PlayerPrefs.GetInt("saveWeaponbstat03");
			
			if (PlayerPrefs.GetInt("saveWeaponultimate") == 1)
			{
				currentPlayerWeapon.ultimate = true;
			}
			
			currentPlayerWeapon.conditionPercentage = PlayerPrefs.GetInt("saveWeaponcondition");
			savedConditionPercentage = currentPlayerWeapon.conditionPercentage;
			
			currentPlayerWeapon.weaponLevel = PlayerPrefs.GetInt("saveWeaponlevel");
			
		}
		else
		{
			currentPlayerWeapon = new PlayerWeapon();
			
			currentPlayerWeapon.name = "Old Rusty Plinker";

			if (PlayerPrefs.GetString("lang") == "fr")
			{
				currentPlayerWeapon.name = "Vieille petoire rouillee";
			}
			
			currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.standard;
			
			currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Revolver;
			
			currentPlayerWeapon.conditionStat01 = 1;
			
			currentPlayerWeapon.conditionPercentage = 100;
			savedConditionPercentage = 100;
		}
		  
		
		savedConditionPercentage = currentPlayerWeapon.conditionPercentage;
		string playerName = string.Empty;
		if (GameObject.Find("GameParams"))
		{
			playerName = GameObject.Find("GameParams").GetComponent<GameParams>().playerName;
			gameParams = GameObject.Find("GameParams").GetComponent<GameParams>();
			
			gameParams.custoWeaponType = custoWeaponType;
			gameParams.custoWeaponQuality = custoWeaponQuality;
			gameParams.custoRandomSpawn = custoRandomSpawn;
			gameParams.custoNight = custoNight;
			gameParams.custoMoneyDrop = custoMoneyDrop;
			gameParams.custoInertia = custoInertia;
			gameParams.custoHeart = custoHeart;
			gameParams.custoGravity = custoGravity;
			gameParams.custoGameMode = custoGameMode;
			gameParams.custoCamera = custoCamera;
			gameParams.custoBulletKinetic = custoBulletKinetic;
			gameParams.custoBaseStats = custoBaseStats;

			// Applies to AI players already registered when this runs.
			if (gameParams && gameParams.custoRandomSpawn == 1)
			{
				foreach (GameObject g in AIplayerList)
				{
					g.GetComponent<CharController>().SetBigHead();
				}
			}

			if (gameParams && gameParams.coop)
			{
				// custoGravity 1 gives -0.1 and 2 gives +2.0 upward. Any other value keeps the -20
				// set in Awake.
				if (custoGravity == 1)
				{
					Physics.gravity = new Vector3(0.0f, -0.1f, 0);
				}
				else if (custoGravity == 2)
				{
					Physics.gravity = new Vector3(0.0f, 2.0f, 0);
				}
				
				//custoGameMode : 0 : normal
				//custoGameMode : 1 : freeRoam
				//custoGameMode : 2 : speedrun
				
				if (custoGameMode == GameParams.CustomGameMode._WantedLevel)
				{
					foreach (GameObject card in cards)
					{
						Destroy(card);
					}
				}

				//custoNight 0 return
				//custoNight 1 nightmode
				if (custoNight == 1)
				{
					// The night textures replace the light, fog and ambient maps when custoNight
					// is 1.
					lightScript.light.GetComponent<DirectionalLightMap>().dLightMap = dLightMapNight;
					lightScript.light.GetComponent<FogMap>().fogMap = fogMapNight;
					lightScript.light.GetComponent<AmbiantMap>().ambiantMap = ambiantMapNight;
				}
				
				//custoCamera 0 : return
				//custoCamera 1 : Haute
				//custoCamera 2 : Droite
				//custoCamera 3 : Gauche
				
				if (custoCamera == 1)
				{
					// Each camera setting, 1 to 3, rotates the camera and moves the three light
					// maps by the same offset.
					Camera.main.transform.GetComponent<CamFollow>().SetCamRot(1,uimgr);
					lightScript.light.GetComponent<DirectionalLightMap>().offSet = new Vector2(0,-5);
					lightScript.light.GetComponent<FogMap>().offSet = new Vector2(0,-5);
					lightScript.light.GetComponent<AmbiantMap>().offSet = new Vector2(0,-5);
				}
				
				else if (custoCamera == 2)
				{
					Camera.main.transform.GetComponent<CamFollow>().SetCamRot(2,uimgr);
					lightScript.light.GetComponent<DirectionalLightMap>().offSet = new Vector2(5.5f,5.5f);
					lightScript.light.GetComponent<FogMap>().offSet = new Vector2(5.5f,5.5f);
					lightScript.light.GetComponent<AmbiantMap>().offSet = new Vector2(5.5f,5.5f);
				}
				else if (custoCamera == 3)
				{
					Camera.main.transform.GetComponent<CamFollow>().SetCamRot(3,uimgr);
					lightScript.light.GetComponent<DirectionalLightMap>().offSet = new Vector2(-5,5);
					lightScript.light.GetComponent<FogMap>().offSet = new Vector2(-5,5);
					lightScript.light.GetComponent<AmbiantMap>().offSet = new Vector2(-5,5);	
				}
			}
		}

		//Arme level 0 : old gun level 1
		//Arme level 1 : standard gun level 5
		//Arme level 2 : unique gun levle 10
		

		
		if (gameParams && gameParams.coop)
		{
			//Pistolet
			
			if (gameParams.custoWeaponType == 0)
			{
				// For custoWeaponType, 0 is a revolver, 1 a shotgun and 2 a rifle. Quality 0 gives
				// a standard gun with condition stat 1. Quality 1 gives a military gun with base
				// stats 2, condition stats 1 and level 5. Quality 2 gives a limited gun with base
				// stats 5, ultimate and level 10. Any other quality keeps the weapon built above.
				if (gameParams.custoWeaponQuality == 0)
				{
					currentPlayerWeapon = new PlayerWeapon();
					currentPlayerWeapon.name = "Old Rusty Plinker";
					
					if (PlayerPrefs.GetString("lang") == "fr")
					{
						currentPlayerWeapon.name = "Vieille petoire rouillee";
					}

					currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.standard;
					currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Revolver;
					currentPlayerWeapon.conditionStat01 = 1;
					currentPlayerWeapon.conditionPercentage = 100;
					savedConditionPercentage = 100;
				}
				
				else if (gameParams.custoWeaponQuality == 1)
				{
					currentPlayerWeapon = new PlayerWeapon();
					currentPlayerWeapon.name = "Standard Military Revolver";
					
					if (PlayerPrefs.GetString("lang") == "fr")
					{
						currentPlayerWeapon.name = "Revolver Standard Militaire";
					}

					currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.military;
					currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Revolver;
					currentPlayerWeapon.baseStat01 = 2;
					currentPlayerWeapon.baseStat02 = 2;
					currentPlayerWeapon.baseStat03 = 2;
					currentPlayerWeapon.conditionStat01 = 1;
					currentPlayerWeapon.conditionStat02 = 1;
					currentPlayerWeapon.conditionStat03 = 1;
					currentPlayerWeapon.conditionPercentage = 100;
					savedConditionPercentage = 100;
					currentPlayerWeapon.weaponLevel = 5;
				}
				
				else if (gameParams.custoWeaponQuality == 2)
				{
					currentPlayerWeapon = new PlayerWeapon();
					currentPlayerWeapon.name = "M&L Custom Revolver Limited Edition";
					
					if (PlayerPrefs.GetString("lang") == "fr")
					{
						currentPlayerWeapon.name = "Revolver M&L Custom Edition Collector";
					}

					currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.limited;
					currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Revolver;
					currentPlayerWeapon.baseStat01 = 5;
					currentPlayerWeapon.baseStat02 = 5;
					currentPlayerWeapon.baseStat03 = 5;
					currentPlayerWeapon.conditionStat01 = 0;
					currentPlayerWeapon.conditionStat01 = 0;
					currentPlayerWeapon.conditionStat01 = 0;
					currentPlayerWeapon.conditionPercentage = 100;
					savedConditionPercentage = 100;
					currentPlayerWeapon.ultimate = true;
					currentPlayerWeapon.weaponLevel = 10;
				}
			}
			//Pompe
			
			else if (gameParams.custoWeaponType == 1)
			{
				if (gameParams.custoWeaponQuality == 0)
				{
					currentPlayerWeapon = new PlayerWeapon();
					currentPlayerWeapon.name = "Counterfeit Foreign Shotgun";
					
					if (PlayerPrefs.GetString("lang") == "fr")
					{
						currentPlayerWeapon.name = "Shogtun contrefait d'import";
					}
					
					currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.standard;
					currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Shotgun;
					currentPlayerWeapon.conditionStat01 = 1;
					currentPlayerWeapon.conditionPercentage = 100;
					savedConditionPercentage = 100;
				}
				
				else if (gameParams.custoWeaponQuality == 1)
				{
					currentPlayerWeapon = new PlayerWeapon();
					currentPlayerWeapon.name = "Standard Military Shogtun";
					
					if (PlayerPrefs.GetString("lang") == "fr")
					{
						currentPlayerWeapon.name = "Shogtun Standard Militaire";
					}

					currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.military;
					currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Shotgun;
					currentPlayerWeapon.baseStat01 = 2;
					currentPlayerWeapon.baseStat02 = 2;
					currentPlayerWeapon.baseStat03 = 2;
					currentPlayerWeapon.conditionStat01 = 1;
					currentPlayerWeapon.conditionStat02 = 1;
					currentPlayerWeapon.conditionStat03 = 1;
					currentPlayerWeapon.conditionPercentage = 100;
					savedConditionPercentage = 100;
					currentPlayerWeapon.weaponLevel = 5;
				}
				
				else if (gameParams.custoWeaponQuality == 2)
				{
					currentPlayerWeapon = new PlayerWeapon();
					currentPlayerWeapon.name = "M&L Custom Shogtun Limited Edition";
					
					if (PlayerPrefs.GetString("lang") == "fr")
					{
						currentPlayerWeapon.name = "Shogtun M&L Custom Edition Collector";
					}

					currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.limited;
					currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Shotgun;
					currentPlayerWeapon.baseStat01 = 5;
					currentPlayerWeapon.baseStat02 = 5;
					currentPlayerWeapon.baseStat03 = 5;
					currentPlayerWeapon.conditionStat01 = 0;
					currentPlayerWeapon.conditionStat01 = 0;
					currentPlayerWeapon.conditionStat01 = 0;
					currentPlayerWeapon.conditionPercentage = 100;
					savedConditionPercentage = 100;
					currentPlayerWeapon.ultimate = true;
					currentPlayerWeapon.weaponLevel = 10;
				}
			}
			//Fusil
			
			else if (gameParams.custoWeaponType == 2)
			{
				if (gameParams.custoWeaponQuality == 0)
				{
					currentPlayerWeapon = new PlayerWeapon();
					currentPlayerWeapon.name = "Restored Cheap Rifle";
					
					if (PlayerPrefs.GetString("lang") == "fr")
					{
						currentPlayerWeapon.name = "Fusil Premier Prix";
					}

					currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.standard;
					currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Rifle;
					currentPlayerWeapon.conditionStat01 = 1;
					currentPlayerWeapon.conditionPercentage = 100;
					savedConditionPercentage = 100;
				}
				
				else if (gameParams.custoWeaponQuality == 1)
				{
					currentPlayerWeapon = new PlayerWeapon();
					currentPlayerWeapon.name = "Standard Military Rifle";
					
					if (PlayerPrefs.GetString("lang") == "fr")
					{
						currentPlayerWeapon.name = "Fusil Standard Militaire";
					}

					currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.military;
					currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Rifle;
					currentPlayerWeapon.baseStat01 = 2;
					currentPlayerWeapon.baseStat02 = 2;
					currentPlayerWeapon.baseStat03 = 2;
					currentPlayerWeapon.conditionStat01 = 1;
					currentPlayerWeapon.conditionStat02 = 1;
					currentPlayerWeapon.conditionStat03 = 1;
					currentPlayerWeapon.conditionPercentage = 100;
					savedConditionPercentage = 100;
					currentPlayerWeapon.weaponLevel = 5;
				}
				
				else if (gameParams.custoWeaponQuality == 2)
				{
					currentPlayerWeapon = new PlayerWeapon();
					currentPlayerWeapon.name = "M&L Custom Rifle Limited Edition";
					
					if (PlayerPrefs.GetString("lang") == "fr")
					{
						currentPlayerWeapon.name = "Fusil M&L Custom Edition Collector";
					}

					currentPlayerWeapon.weaponQuality = PlayerWeapon.WeaponQuality.limited;
					currentPlayerWeapon.weaponType = PlayerWeapon.WeaponType.Rifle;
					currentPlayerWeapon.baseStat01 = 5;
					currentPlayerWeapon.baseStat02 = 5;
					currentPlayerWeapon.baseStat03 = 5;
					currentPlayerWeapon.conditionStat01 = 0;
					currentPlayerWeapon.conditionStat01 = 0;
					currentPlayerWeapon.conditionStat01 = 0;
					currentPlayerWeapon.conditionPercentage = 100;
					savedConditionPercentage = 100;
					currentPlayerWeapon.ultimate = true;
					currentPlayerWeapon.weaponLevel = 10;
				}
			}
		}
		
		//Buy Skills 
		
		if (gameParams && gameParams.coop && gameParams.custoBaseStats == 1)
		{
			// custoBaseStats 1 buys each of the three skills five times and 2 buys them ten times.
			// For example, ten speed purchases add 2.0 to move speed.
			for (int i=0; i<5; i++)
			{
				
				BuySkill(1);
			}
			runspeed = 5;
			for (int i=0; i<5; i++)
			{
				BuySkill(2);
			}
			stamina = 5;
			for (int i=0; i<5; i++)
			{
				BuySkill(3);
			}
			firstAid = 5;
		}
		else if (gameParams && gameParams.coop && gameParams.custoBaseStats == 2)
		{
			for (int i=0; i<10; i++)
			{
				
				BuySkill(1);
			}
			runspeed = 10;
			for (int i=0; i<10; i++)
			{
				BuySkill(2);
			}
			stamina = 10;
			for (int i=0; i<10; i++)
			{
				BuySkill(3);
			}
			firstAid = 10;
		}
		
		selfPlayer.GetComponent<PlayerControl>().playerName = playerName;
		
		// The server registers its own view directly. A client asks the server for InitPlayer and
		// registers its view by RPC.
		if (Network.isServer)
		{
			ServerGetNewPlayerNetworkView(selfPlayer.networkView.viewID, networkPlayer);
		}
		else
		{
			networkView.RPC("RequestInitPlayer",RPCMode.Server, networkPlayer);
			networkView.RPC("ServerGetNewPlayerNetworkView",RPCMode.Server,selfPlayer.networkView.viewID, networkPlayer);
		}
		
		
		// The weapon's bonuses are applied last, after any skill purchases above, then the
		// controller takes the new skill values.
		SetWeapon();
		
		selfPlayer.GetComponent<CharController>().SetSkillsWhenExitShop();
	}
	
	/// <summary>
	/// Does nothing when help is already showing. Otherwise it blocks input and shows help.
	/// </summary>
	public void GotoHelp()
	{
		if (inHelp)
		{
			return;
		}
		
		disablePlayerInput = true;
		uimgr.DisplayHelp();
		inHelp = true;

	}

	
	/// <summary>
	/// Hides the cursor every frame. While the chat takes input, nothing else here runs, so keys
	/// typed into the chat do not trigger shortcuts.
	/// </summary>
	void Update()
	{
		Screen.showCursor = false;

		if(GetComponent<Chat>().OnInput){
			return;
		}

		// Cheat key that needs a level in progress. It completes the checkpoint and then respawns
		// the player.
		if (cheat && currentLevel > 0 && Input.GetKeyDown(KeyCode.N))
		{
			ReachedCheckpoint(false);
			selfPlayer.GetComponent<CharController>().ForceRespawn(false);
		}
		
		// Escape, or the pad menu button once a player exists, closes help first. If help is not
		// showing, it opens the escape menu unless the game is paused or the UI blocks Escape.
		if (Input.GetKeyDown(KeyCode.Escape) ||( selfPlayer &&  InControl.InputManager.ActiveDevice.MenuWasPressed))
		{
			if (inHelp)
			{
				disablePlayerInput = false;
				uimgr.HideHelp();
				inHelp = false;
			}
			else if (!paused && !uimgr.noEsc)
			{
				disablePlayerInput = true;
				uimgr.EscapeMenu();
			}
		}

		if (Input.GetKeyDown(KeyCode.F12) || Input.GetMouseButtonDown(3))
		{
			// Takes the first free name in the Documents folder: if Screenshot0.png and
			// Screenshot1.png exist, this writes Screenshot2.png.
			string sPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			int i = 0;
			
			while (System.IO.File.Exists(sPath+"/Screenshot"+ i + ".png"))
			{
				i++;
			}
			
			Application.CaptureScreenshot(sPath+"/Screenshot"+ i + ".png");
		}
		
	}
	
	/// <summary>
	/// Skill 1 adds 0.2 to move speed and to maximum forward speed. Skill 2 lowers the roll speed
	/// value by 0.1 and skill 3 lowers the rez speed value by 0.1. Any other n does nothing.
	/// </summary>
	public void BuySkill(int n)
	{
		//Vitesse
		if (n == 1)
		{
			selfPlayer.GetComponent<PlayerSkills>().playerMoveSpeed += 0.2f; 
			selfPlayer.GetComponent<CharacterMotorC>().movement.maxForwardSpeed += 0.2f;
		}
		
		//Roulade
		else if (n == 2)
		{
			selfPlayer.GetComponent<PlayerSkills>().playerRollSpeed -= 0.1f; 
		}
		
		// Soin
		else if (n == 3)
		{
			selfPlayer.GetComponent<PlayerSkills>().playerRezSpeed -= 0.1f; 
		}
	}
	
	/// <summary>
	/// Resets the skills, then adds the weapon's bonuses and equips it in slot 1, 2 or 3. While
	/// conditionPercentage is above 0, each stat uses base plus condition; at 0 only the base
	/// counts. The ultimate flag grants dual pistols, rifle pierce or shotgun slugs, and the weapon
	/// level goes to the matching wLevel field.
	/// </summary>
	public void SetWeapon()
	{
		selfPlayer.GetComponent<PlayerSkills>().ResetSkills();
		
		gunName.text = currentPlayerWeapon.name;
		
		uimgr.SetConditionUI(currentPlayerWeapon.conditionPercentage);
		
		
		//Pistolet
		
		if (currentPlayerWeapon.weaponType == PlayerWeapon.WeaponType.Revolver)
		{
			if (currentPlayerWeapon.conditionPercentage > 0)
			{
				// Revolver: speed gains (b1+c1), reload drops by 0.1 times (b2+c2), and distance
				// gains (b3+c3). A military revolver with base 2 and condition 1 gets speed +3,
				// reload -0.3 and distance +3.
				selfPlayer.GetComponent<PlayerSkills>().revolverSpeed += 0.5f * (currentPlayerWeapon.baseStat01 + currentPlayerWeapon.conditionStat01) * 2;
				selfPlayer.GetComponent<PlayerSkills>().revolverReload -= 0.05f * (currentPlayerWeapon.baseStat02 + currentPlayerWeapon.conditionStat02) * 2;
				selfPlayer.GetComponent<PlayerSkills>().revolverDistance += 0.5f * (currentPlayerWeapon.baseStat03 + currentPlayerWeapon.conditionStat03) * 2;
			}
			else
			{
				selfPlayer.GetComponent<PlayerSkills>().revolverSpeed += 0.5f * (currentPlayerWeapon.baseStat01) * 2;
				selfPlayer.GetComponent<PlayerSkills>().revolverReload -= 0.05f * (currentPlayerWeapon.baseStat02) * 2;
				selfPlayer.GetComponent<PlayerSkills>().revolverDistance += 0.5f * (currentPlayerWeapon.baseStat03) * 2;
			}
			
			if (currentPlayerWeapon.ultimate)
			{
				selfPlayer.GetComponent<CharController>().SetDualPistol();
			}
			else
			{
				selfPlayer.GetComponent<CharController>().UnSetDualPistol();
			}
			
			selfPlayer.GetComponent<CharController>().wLevel1 = currentPlayerWeapon.weaponLevel;
		}
		
		//Fusil
		
		else if (currentPlayerWeapon.weaponType == PlayerWeapon.WeaponType.Rifle)
		{
			if (currentPlayerWeapon.conditionPercentage > 0)
			{
				// Rifle: damage gains (b1+c1), reload drops by 0.1 times (b2+c2), and distance
				// gains (b3+c3).
				selfPlayer.GetComponent<PlayerSkills>().rifleDamage += 1 * (currentPlayerWeapon.baseStat01 + currentPlayerWeapon.conditionStat01) * 1;
				selfPlayer.GetComponent<PlayerSkills>().rifleReload -= 0.05f * (currentPlayerWeapon.baseStat02 + currentPlayerWeapon.conditionStat02) * 2;
				selfPlayer.GetComponent<PlayerSkills>().rifleDistance += 0.5f * (currentPlayerWeapon.baseStat03 + currentPlayerWeapon.conditionStat03) * 2;
			}
			else
			{
				selfPlayer.GetComponent<PlayerSkills>().rifleDamage += 1 * (currentPlayerWeapon.baseStat01) * 1;
				selfPlayer.GetComponent<PlayerSkills>().rifleReload -= 0.05f * (currentPlayerWeapon.baseStat02) * 2;
				selfPlayer.GetComponent<PlayerSkills>().rifleDistance += 0.5f * (currentPlayerWeapon.baseStat03) * 2;
			}
			
			if (currentPlayerWeapon.ultimate)
			{
				selfPlayer.GetComponent<PlayerSkills>().riflePierce = true;
			}
			else
			{
				selfPlayer.GetComponent<PlayerSkills>().riflePierce = false;
			}
			
			selfPlayer.GetComponent<CharController>().wLevel2 = currentPlayerWeapon.weaponLevel;
		}
		
		//Pompe
		
		else if (currentPlayerWeapon.weaponType == PlayerWeapon.WeaponType.Shotgun)
		{
			if (currentPlayerWeapon.conditionPercentage > 0)
			{
				// Shotgun: capacity gains twice (b1+c1) and is copied as an int into weapon slot
				// 2's capacity and the current capacity. Spread gains twice (b2+c2) and distance
				// gains (b3+c3).
				selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity += (currentPlayerWeapon.baseStat01 + currentPlayerWeapon.conditionStat01) * 2;
				selfPlayer.GetComponent<CharController>().weaponList[2].capacity = (int)selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity;
				selfPlayer.GetComponent<CharController>().currentWeaponCapacity = (int)selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity;
				selfPlayer.GetComponent<PlayerSkills>().shotgunSpread += (currentPlayerWeapon.baseStat02 + currentPlayerWeapon.conditionStat02) * 2;
				selfPlayer.GetComponent<PlayerSkills>().shotgunDistance += 0.5f * (currentPlayerWeapon.baseStat03 + currentPlayerWeapon.conditionStat03) * 2;
			}
			else
			{
				selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity += (currentPlayerWeapon.baseStat01) * 2;
				selfPlayer.GetComponent<CharController>().weaponList[2].capacity = (int)selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity;
				selfPlayer.GetComponent<CharController>().currentWeaponCapacity = (int)selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity;
				selfPlayer.GetComponent<PlayerSkills>().shotgunSpread += (currentPlayerWeapon.baseStat02) * 2;
				selfPlayer.GetComponent<PlayerSkills>().shotgunDistance += 0.5f * (currentPlayerWeapon.baseStat03) * 2;
			}
			
			if (currentPlayerWeapon.ultimate)
			{
				selfPlayer.GetComponent<PlayerSkills>().shotgunSlug = true;
			}
			else
			{
				selfPlayer.GetComponent<PlayerSkills>().shotgunSlug = false;
			}
			
			selfPlayer.GetComponent<CharController>().wLevel3 = currentPlayerWeapon.weaponLevel;
		}
		
		
		if (currentPlayerWeapon.weaponType == PlayerWeapon.WeaponType.Revolver)
		{
			selfPlayer.GetComponent<PlayerControl>().EquipWeapon(1);
		}
		else if (currentPlayerWeapon.weaponType == PlayerWeapon.WeaponType.Rifle)
		{
			selfPlayer.GetComponent<PlayerControl>().EquipWeapon(2);
		}
		else if (currentPlayerWeapon.weaponType == PlayerWeapon.WeaponType.Shotgun)
		{
			selfPlayer.GetComponent<PlayerControl>().EquipWeapon(3);
		}
	}
	
	/// <summary>
	/// For ten seconds, saves a screenshot at the end of every frame. Each pass scans from
	/// Screenshotseq0 upward for a free name.
	/// </summary>
	IEnumerator ScreenshotSequence()
	{
		
		float startTime = Time.time;
		
		while (Time.time - startTime < 10)
		{
			string sPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			int i = 0;
			
			while (System.IO.File.Exists(sPath+"/Screenshotseq"+ i + ".png"))
			{
				i++;
			}
			
			Application.CaptureScreenshot(sPath+"/Screenshotseq"+ i + ".png");
			
			yield return new WaitForEndOfFrame();
		}

	}


	/// <summary>
	/// Sets the flag before raising onPause, so subscribers see paused as true.
	/// </summary>
	public void PauseGame()
	{
		paused = true;
		if (onPause != null)
		{			
			onPause();
		}
	}
	
	public void UnPauseGame()
	{
		paused = false;		
		if (unPause != null)
		{
			unPause();
		}
	}
	
	/// <summary>
	/// Tracks which animation was played last on the shutters.
	/// </summary>
	bool voletopen = false;
	/// <summary>
	/// Plays the open animation on every shutter when the flag is false and the close animation
	/// otherwise, then flips the flag.
	/// </summary>
	public void toggleVolet()
	{
		foreach (GameObject g in Volets)
		{
			if (!voletopen)
			{
				g.animation.Play("Windows_anim_open");
			}
			else
			{
				g.animation.Play("Windows_anim_close");
			}
		}
		if (!voletopen)
		{
			voletopen = true;
		}
		else
		{
			voletopen = false;
		}
	}
	
	/// <summary>
	/// Boss clicks are handled on the server. A client forwards the detonator number there.
	/// </summary>
	public void ClickedOnClickDetonateurboss (int n)
	{
		if (Network.isServer)
		{
			RPCClickedOnClickDetonateurboss(n);
		}
		else
		{
			networkView.RPC("RPCClickedOnClickDetonateurboss",RPCMode.Server,n);
		}
	}
	
	/// <summary>
	/// Passes ClickonDetonator followed by n to the active boss. Detonator 9 also starts the wall
	/// sequence on every peer.
	/// </summary>
	[RPC]
	void RPCClickedOnClickDetonateurboss (int n)
	{
		if (currentBossScript)
		{
			currentBossScript.DoSpecial("ClickonDetonator" + n.ToString());
		}
		
		if (n == 9)
		{
			networkView.RPC("clickBoomMine",RPCMode.All);
		}
	}
	
	[RPC]
	void clickBoomMine()
	{
		StartCoroutine("Wall6Seq");
	}
	
	/// <summary>
	/// Walls hidden at the end of Wall6Seq.
	/// </summary>
	public GameObject[] level6Walls;
	public GameObject level6WallBoomFX;
	public AudioClip clickSound;
	public GameObject wall6Clicker;
	
	/// <summary>
	/// Raises the clicker and removes its collider so it cannot be clicked again. Three click
	/// sounds follow a second apart, the explosion fires at about four seconds, and the walls are
	/// hidden 0.2 s later.
	/// </summary>
	IEnumerator Wall6Seq()
	{
		wall6Clicker.animation.Play("up");
		Destroy(wall6Clicker.collider);
		
		yield return new WaitForSeconds(1);
		
		audio.PlayOneShot(clickSound);
		
		yield return new WaitForSeconds(1);

		audio.PlayOneShot(clickSound);
		
		yield return new WaitForSeconds(1);

		audio.PlayOneShot(clickSound);
		
		yield return new WaitForSeconds(1);

		level6WallBoomFX.GetComponent<ExplosiveTrap>().Action();
		
		yield return new WaitForSeconds(0.2f);
		
		foreach (GameObject g in level6Walls)
		{
			g.SetActive(false);
		}
	}
	
	/// <summary>
	/// The flag click is handled on the server. A client forwards it there.
	/// </summary>
	public void ClickedOnGeneralBlueFlag ()
	{
		if (Network.isServer)
		{
			RPCClickedOnGeneralBlueFlag();
		}
		else
		{
			networkView.RPC("RPCClickedOnGeneralBlueFlag",RPCMode.Server);
		}
	}
	
	[RPC]
	void RPCClickedOnGeneralBlueFlag ()
	{
		// Nothing happens when no boss script is set.
		if (currentBossScript)
		{
			currentBossScript.DoSpecial("ClickonFlag");
		}
	}
}
