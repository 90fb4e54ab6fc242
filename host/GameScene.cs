// Scene "game": the objects the game's code finds or reads when a level starts (GameManager with its
// NetworkManager and Chat, UIManager on the UI camera, the main camera, the light, the terrain zones, the
// levels and their checkpoints, the player prefab); art is a blank placeholder (Placeholders).
using System;
using UnityEngine;

static partial class GameScene
{
	/// <summary>
	/// Each name becomes a placeholder part under Terrain.
	/// </summary>
	static readonly string[] zones = {
		"Forest", "Forest2", "Farm", "Fort_Riviera", "Bandito_Entrance", "Bandito_Town", "Bandito_Desert", "Satanist",
		"Satanist2", "Burning_Farm", "Burning_Farm2", "Bisons", "Last_Sip", "Last_Sip_Sheriff", "Fort_Road", "Fort", "Desert",
		"Desert2", "Mine", "Grassland", "Grassland2", "Nightcity", "Collisions_LVL1", "Collisions_LVL2", "Collisions_LVL3",
		"Collisions_LVL4", "Collisions_LVL5", "Collisions_LVL6", "Collisions_LVL7", "Collisions_LVL8" };

	/// <summary>
	/// Level indexes this and levelNamesFR by chapter number minus one, so both need the same
	/// length. The length also sets how many levels GameManager gets.
	/// </summary>
	static readonly string[] levelNames = { "The Forest", "The Satanists", "The Burning Farm", "The Fort", "The Desert", "The Mine", "The Train", "Night City" };
	static readonly string[] levelNamesFR = { "La Foret", "Les Satanistes", "La Ferme en Feu", "Le Fort", "Le Desert", "La Mine", "Le Train", "La Ville de Nuit" };

	public static void Build()
	{
		// Prefabs must run before Level and Player. Kill hands every spawner the bandit template,
		// and Character reads bullet, rifle, pellet, melee, explosive and coin, which stay null
		// until Prefabs sets them.
		MenuDefaults();
		Prefabs();

		GameObject terrain = new GameObject("Terrain");
		foreach (string z in zones) Placeholders.Part(z, terrain.transform);
		GameObject ground = new GameObject("Ground");
		ground.layer = 11;
		// The box is 1 high and centred 0.5 below the origin, so its top face is the plane y = 0.
		ground.AddComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
		ground.transform.position = Vector3.down * 0.5f;

		// UIManager.colorEffect and GameManager.aa are read off this object below, so
		// ColorCorrectionCurves and AntialiasingAsPostEffect must stay in this list.
		GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(GlobalFog), typeof(SSAOEffect), typeof(Bloom),
			typeof(Blur), typeof(ScreenOverlay), typeof(ColorCorrectionCurves), typeof(AntialiasingAsPostEffect));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 15, -10);
		cam.transform.rotation = Quaternion.Euler(55, 0, 0);
		CamFollow follow = cam.AddComponent<CamFollow>();
		follow.height = 15;

		GameObject light = new GameObject("Directional light", typeof(Light));
		DirectionalLightMap lightMap = light.AddComponent<DirectionalLightMap>();
		Placeholders.Fill(lightMap);
		Placeholders.Fill(light.AddComponent<FogMap>());
		Placeholders.Fill(light.AddComponent<AmbiantMap>());
		new GameObject("Steam").AddComponent<SteamStat>();

		GameObject uiCam = new GameObject("UI", typeof(Camera), typeof(AudioSource));
		uiCam.transform.position = new Vector3(0, -1000, 0);
		UIManager ui = uiCam.AddComponent<UIManager>();
		ui.colorEffect = cam.GetComponent<ColorCorrectionCurves>();
		// This copies the 55-degree tilt set above, so it has to come after that line.
		ui.camRot = cam.transform.rotation;
		ui.scoreDisplay = UIPart<ScoreDisplay>("Score", ui);
		ui.bossIntro = UIPart<BossIntro>("BossIntro", ui);
		ui.bossIntro.gameObject.SetActive(false);
		ui.coinFXPrefab = Prefab<CoinUIFX>("CoinFX");
		ui.scoreUIFXPrefab = Prefab<ScoreUIFX>("ScoreFX");
		ui.comboUIFXPrefab = Prefab<ComboUIFX>("ComboFX");
		ui.credit1 = Credit("credit1", ui);
		ui.credit2 = Credit("credit2", ui);
		ui.credit3 = Credit("credit3", ui);
		Path("endPath", new Vector3(0, 15, -20), new Vector3(0, 15, 20));
		ui.chatboxes = Placeholders.Part("chatboxes", uiCam.transform);
		for (int i = 0; i < 5; i++) Placeholders.Part("Line" + i, ui.chatboxes.transform).AddComponent<TextMesh>();
		// The names pair with counts. wantedStars gets five, and CheckPoint.EnemyDied caps the
		// free-roam wanted level at wantedStars.Length. FreeRoam hides these stars, so this call
		// must come before it.
		Placeholders.Fill(ui, "hpSlots", 20, "rollSlots", 3, "endLevelScoreLabels", 8, "endLevelScoreValues", 8,
			"playerHeads", 4, "playerNames", 4, "playerDeadHeads", 4, "playerArrowMarkers", 4, "wantedStars", 5,
			"revolverAmmos1", 6, "revolverAmmos2", 6, "revolverAmmos3", 6, "revolverAmmosEmpty", 6,
			"rifleAmmos1", 10, "rifleAmmos2", 10, "rifleAmmos3", 10, "rifleAmmosEmpty", 10,
			"shotgunAmmos1", 10, "shotgunAmmos2", 10, "shotgunAmmos3", 10, "shotgunAmmosEmpty", 10);

		// CheckPoint.Init finds this object by the name "GameManager".
		GameObject gm = new GameObject("GameManager", typeof(NetworkView), typeof(AudioSource), typeof(NetworkManager), typeof(Chat), typeof(MasterServerSetup));
		GameManager gameMgr = gm.AddComponent<GameManager>();
		// key N completes the current checkpoint
		gameMgr.cheat = true;
		gm.AddComponent<ItemManager>();
		gameMgr.uimgr = ui;
		gameMgr.lightScript = lightMap;
		gameMgr.aa = cam.GetComponent<AntialiasingAsPostEffect>();
		gameMgr.spawnPosition = new GameObject("Spawn").transform;
		gameMgr.levels = new Level[levelNames.Length];
		// levels[0] is chapter 1, while chapter 0, free roam, is kept apart in freeRoamLevel.
		for (int i = 0; i < levelNames.Length; i++) gameMgr.levels[i] = Level(i + 1);
		gameMgr.freeRoamLevel = Level(0);
		// This needs uimgr, set above, and the free-roam level just built, whose single checkpoint
		// it reshapes.
		FreeRoam(gameMgr);
		gameMgr.playerTombs = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			gameMgr.playerTombs[i] = Placeholders.Part("Tomb", null, true);
			gameMgr.playerTombs[i].tag = "revive";
			gameMgr.playerTombs[i].AddComponent<BoxCollider>().isTrigger = true;
		}
		new GameObject("PlayerAim");
		gameMgr.playerPrefab = Player();
		Bosses(gameMgr);
		Shops(gameMgr);
		Combat(gameMgr);
		Placeholders.Fill(gameMgr, "musics", 4, "stingers", 6);
	}

	// A level: its checkpoints and the intro's camera path "level<N>" (ten nodes, the last one on the player).
	static Level Level(int n)
	{
		Level level = new GameObject(n == 0 ? "FreeRoam" : "Level" + n).AddComponent<Level>();
		level.level = n;
		level.levelName = n == 0 ? "Free Roam" : levelNames[n - 1];
		level.levelNameFR = n == 0 ? "Balade" : levelNamesFR[n - 1];
		level.introtexts = new[] { "Chapter " + n + ": the story so far." };
		level.introtextsFR = new[] { "Chapitre " + n + " : l'histoire jusqu'ici." };
		// The ten nodes are 5 apart along x, since 45 / 9 = 5.
		Path("level" + n, new Vector3(0, 15, -20), new Vector3(45, 15, -20));
		// Only chapter 1 has one checkpoint of each objective type, at z 0, 30, 45 and 80. Every
		// other chapter, free roam included, gets one 30-second hold-out at z 0.
		if (n == 1)
			level.checkpoints = new[] {
				Kill(Objective(level, 1, CheckPoint.ObjectiveType.kill, 2, "Kill the bandits", "Tuez les bandits", 0), 25),
				Click(Objective(level, 2, CheckPoint.ObjectiveType.click, 2, "Open the crates", "Ouvrez les caisses", 30)),
				Named(Objective(level, 3, CheckPoint.ObjectiveType.named, 1, "Kill the leader", "Tuez le chef", 45)),
				Objective(level, 4, CheckPoint.ObjectiveType.time, 20, "Hold out", "Tenez bon", 80) };
		else
			level.checkpoints = new[] { Objective(level, 1, CheckPoint.ObjectiveType.time, 30, "Survive", "Survivez", 0) };
		return level;
	}

	// Free roam (co-op mode 1): bandits ahead whose kills raise the wanted level, and to the right the portals of
	// the zones of chapters 1 to 8, which open as the player walks through them.
	static void FreeRoam(GameManager gameMgr)
	{
		CheckPoint cp = gameMgr.freeRoamLevel.checkpoints[0];
		// One kill per star, so five kills light all five stars; CheckPoint's own default is 10.
		cp.killsPerStar = 1;
		cp.objective = CheckPoint.ObjectiveType.kill;
		cp.objectiveParam = 2;
		foreach (GameObject star in gameMgr.uimgr.wantedStars) star.SetActive(false);
		// Kill loops up to objectiveParam, so it must follow the line that sets it to 2.
		Kill(cp, 25);
		gameMgr.zonePortals = new GameObject[8];
		for (int i = 0; i < 8; i++)
		{
			GameObject portal = Placeholders.Part("Portal" + (i + 1), cp.transform);
			// Relative to the checkpoint, Portal1 sits at x 6 and each next one 4 further, up to
			// Portal8 at x 34.
			portal.transform.localPosition = new Vector3(6 + 4 * i, 0, 0);
			BoxCollider box = portal.AddComponent<BoxCollider>();
			box.size = new Vector3(1, 4, 20);
			box.isTrigger = true;
			portal.SetActive(false);
			gameMgr.zonePortals[i] = portal;
		}
	}

	// A checkpoint of a level, inactive until the level reaches it; the player starts on it.
	static CheckPoint Objective(Level level, int i, CheckPoint.ObjectiveType type, int param, string name, string nameFR, float z)
	{
		// CheckPoint sends and receives its RPCs through this NetworkView.
		CheckPoint cp = new GameObject("CheckPoint" + i, typeof(NetworkView)).AddComponent<CheckPoint>();
		cp.transform.parent = level.transform;
		cp.transform.position = new Vector3(0, 0, z);
		cp.objective = type;
		cp.objectiveParam = param;
		cp.objectiveName = name;
		cp.objectiveNameFR = nameFR;
		cp.gameObject.SetActive(false);
		return cp;
	}

	// Kill N: the groups "checkpoint1".."checkpointN", each a spawn manager of bandits further on.
	static CheckPoint Kill(CheckPoint cp, float ahead)
	{
		for (int i = 1; i <= cp.objectiveParam; i++)
			Spawner(cp.transform, "checkpoint" + i, new Vector3(i * 6 - 9, 0, ahead), bandit);
		return cp;
	}

	// A spawn manager of a checkpoint (its enemies come as the checkpoint starts) or of a zone (outside the objectives:
	// they come when a player comes within its spawn distance), at an offset from it.
	static SpawnManager Spawner(Transform parent, string name, Vector3 offset, params GameObject[] enemies)
	{
		SpawnManager sm = new GameObject(name).AddComponent<SpawnManager>();
		sm.transform.SetParent(parent, false);
		sm.transform.localPosition = offset;
		sm.enemies = enemies;
		return sm;
	}

	// Click N: the crates "Objects/Clicker1".."ClickerN", opened with a melee hit.
	static CheckPoint Click(CheckPoint cp)
	{
		// CheckPoint looks its crates up under a child named "Objects" and tells them from spawn
		// managers by the "Clicker" prefix.
		GameObject objects = new GameObject("Objects");
		objects.transform.SetParent(cp.transform, false);
		for (int i = 1; i <= cp.objectiveParam; i++)
		{
			GameObject clicker = Placeholders.Part("Clicker" + i, objects.transform);
			clicker.tag = "ObjectToClick";
			// The first crate is 1.5 ahead and the others 1.5 apart to the right: Clicker2 at x
			// 1.5, Clicker3 at x 3.
			clicker.transform.localPosition = i == 1 ? new Vector3(0, 0, 1.5f) : new Vector3(1.5f * (i - 1), 0, 0);
			clicker.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
			clicker.AddComponent<ObjectToClick>();
		}
		return cp;
	}

	// Kill the named one: a leader with more hit points, further on.
	static CheckPoint Named(CheckPoint cp)
	{
		GameObject leader = Enemy("Leader", 6);
		leader.GetComponent<AIControl>().bossName = "Big Jim";
		// The spawn manager is named "Leader", not "checkpoint…", so it counts only through this
		// reference, which CheckPoint compares with the cleared spawn manager.
		cp.named = Spawner(cp.transform, "Leader", new Vector3(0, 0, 25), leader).gameObject;
		return cp;
	}

	static Shot bullet, rifle, pellet, melee, explosive;
	static GameObject coin, bandit;
	// The speech bubble (on the UI camera) of the enemies and bosses that say lines.
	static AIDialogUIFX speech;

	// A shot template: a small trigger box that flies.
	static Shot ShotPrefab(string name)
	{
		GameObject g = new GameObject(name, typeof(AudioSource));
		g.isPrefab = true;
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.isTrigger = true;
		b.size = Vector3.one * 0.3f;
		Shot s = g.AddComponent<Shot>();
		s.mesh = Placeholders.Part("mesh", g.transform);
		s.speed = 20;
		s.isRevolver = true;
		return s;
	}

	static void Prefabs()
	{
		bullet = ShotPrefab("Bullet");
		rifle = ShotPrefab("RifleBullet");
		rifle.isRevolver = false;
		rifle.isFusil = true;
		pellet = ShotPrefab("Pellet");
		pellet.isShotgun = true;
		melee = ShotPrefab("Melee");
		melee.isMelee = true;
		melee.isRevolver = false;
		melee.speed = 0;
		((BoxCollider)melee.collider).size = Vector3.one * 1.5f;
		// Unlike the other shots, the explosive gets a Rigidbody and a solid sphere instead of a
		// trigger box.
		GameObject ex = new GameObject("Explosive", typeof(Rigidbody), typeof(AudioSource));
		ex.isPrefab = true;
		ex.AddComponent<SphereCollider>().radius = 0.2f;
		explosive = ex.AddComponent<Shot>();
		explosive.isPlayerExplosive = true;
		explosive.damage = 3;
		explosive.mesh = Placeholders.Part("mesh", ex.transform);
		explosive.bouletImpactAnim = Placeholders.Part("impact", ex.transform);
		explosive.bouletImpactAnim.SetActive(false);
		explosive.targetFX = Placeholders.Part("targetFX", ex.transform);
		coin = new GameObject("Coin");
		coin.isPrefab = true;
		coin.tag = "coin";
		coin.AddComponent<BoxCollider>().isTrigger = true;
		GameObject say = Placeholders.Part("Speech", null, true);
		speech = say.AddComponent<AIDialogUIFX>();
		speech.text = say.AddComponent<TextMesh>();
		// This is built last because Enemy goes through Character, which needs every shot and the
		// coin above.
		bandit = Enemy("Bandit", 3);
	}

	// A character's weapons and coins.
	static CharController Character(GameObject go)
	{
		CharController c = go.AddComponent<CharController>();
		c.thisObject = go;
		c.coinPrefab = coin;
		c.weaponList[0].shots = new[] { bullet, bullet, bullet };
		c.weaponList[1].shots = new[] { rifle, rifle, rifle };
		c.weaponList[2].shots = new[] { pellet, pellet, pellet };
		c.meleeShot = melee;
		c.exploShot = explosive;
		// Every special attack shares the bullet template.
		c.barrageShot = c.aeroShot = c.canonShot = c.starShot = c.gatlingShot = c.knifeShot = c.grenadeShot = bullet;
		return c;
	}

	// An enemy template: a revolver bandit that the spawn managers bring in.
	static GameObject Enemy(string name, int hp)
	{
		GameObject e = new GameObject(name, typeof(NetworkView), typeof(Animator), typeof(AudioSource), typeof(NavMeshAgent));
		e.isPrefab = true;
		e.tag = "AI";
		BoxCollider box = e.AddComponent<BoxCollider>();
		box.size = new Vector3(1, 2, 1);
		// The box is 2 high and centred at y 1, so it spans y 0 to 2 from the enemy's feet.
		box.center = new Vector3(0, 1, 0);
		Character(e).baseHP = hp;
		Placeholders.Fill(e.AddComponent<Outliner>(), "mesh", 1);
		AIControl ai = e.AddComponent<AIControl>();
		ai.weaponSetup.shootCadence = 1.5f;
		ai.movementSetup.ContactDistance = 6;
		ai.DepopPlayerDistance = 60;
		e.GetComponent<NavMeshAgent>().speed = 3;
		return e;
	}

	// The player: a template that GameManager instantiates through the network.
	static GameObject Player()
	{
		GameObject p = new GameObject("Player", typeof(NetworkView), typeof(Animator), typeof(AudioSource));
		p.isPrefab = true;
		// The skeleton's chain down to the head, which BIG HEADS scales.
		Transform bone = p.transform;
		// Each bone is parented to the previous one, giving the chain Bip001 down to Bip001 Head.
		// The empty first suffix names the root "Bip001".
		foreach (string b in new[] { "", " Pelvis", " Spine", " Spine1", " Spine2", " Spine3", " Neck", " Head" })
		{
			Transform child = new GameObject("Bip001" + b).transform;
			child.SetParent(bone, false);
			bone = child;
		}
		p.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
		Character(p);
		p.AddComponent<PlayerSkills>();
		p.AddComponent<CharacterMotorC>();
		p.AddComponent<Outliner>();
		p.AddComponent<AimLine>();
		PlayerControl control = p.AddComponent<PlayerControl>();
		Placeholders.Part("playerlight", p.transform);
		Placeholders.Fill(control, "playerMats", 4);
		return p;
	}

	// A camera path of ten nodes along a line.
	static void Path(string name, Vector3 from, Vector3 to)
	{
		iTweenPath path = new GameObject(name).AddComponent<iTweenPath>();
		// iTween finds a path by its pathName, which is set to the object's name.
		path.pathName = name;
		// Dividing by 9 rather than 10 puts the first node on from and the tenth exactly on to.
		for (int i = 0; i < 10; i++) path.nodes.Add(Vector3.Lerp(from, to, i / 9f));
	}

	// A line of the end credits, hidden until they roll.
	static GameObject Credit(string name, UIManager ui)
	{
		GameObject go = Placeholders.Part(name, ui.transform);
		go.AddComponent<TextMesh>();
		go.SetActive(false);
		return go;
	}

	// A part of the HUD with its text.
	static T UIPart<T>(string name, UIManager ui) where T : Component
	{
		GameObject go = Placeholders.Part(name, ui.transform);
		go.AddComponent<TextMesh>();
		return go.AddComponent<T>();
	}

	static T Prefab<T>(string name) where T : Component
	{
		GameObject go = Placeholders.Part(name, null, true);
		go.AddComponent<TextMesh>();
		T fx = go.AddComponent<T>();
		Placeholders.Fill(fx);
		return fx;
	}

	// Started without the menu: the keys and the GameParams object as the menu leaves them.
	static void MenuDefaults()
	{
		// This is written only when k_up is absent, so saved keys survive. keys follows the order
		// of MenewScene.keyNames, which must hold at least 14 names. Each key is stored as its
		// position in Enum.GetValues(typeof(KeyCode)), not as its enum value.
		if (!PlayerPrefs.HasKey("k_up"))
		{
			KeyCode[] codes = (KeyCode[])Enum.GetValues(typeof(KeyCode));
			KeyCode[] keys = { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.E, KeyCode.Space, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.F, KeyCode.R, KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.LeftShift };
			for (int i = 0; i < keys.Length; i++) PlayerPrefs.SetInt("k_" + MenewScene.keyNames[i], Array.IndexOf(codes, keys[i]));
		}
		if (!PlayerPrefs.HasKey("padSensitivity")) PlayerPrefs.SetInt("padSensitivity", 5);
		// GameObject.Find sees only active objects. A GameParams left by the menu scene is kept,
		// and one is made only when none is found.
		if (!GameObject.Find("GameParams"))
		{
			GameObject gp = new GameObject("GameParams", typeof(AudioSource));
			gp.AddComponent<GameParams>().playerName = "Player";
		}
	}
}
