// Scene "game", the bosses: each of the fourteen on a checkpoint "kill the named one" after the other checkpoints
// of its chapter (CheckPoint.named = the spawn manager that brings the boss in, 12 m ahead of where the player
// stands); a chapter's two arenas lie 40 m apart, 100 m from the next chapter's; the boss and its adds as
// templates; the scene objects its script reads (GameManager's boss arrays) around its arena. Art is a blank
// placeholder.
// The chapters: 2 Executioner, Satanist; 3 Farmer, Sawsage; 4 General Blue,
// Cavalry; 5 Coyote Pack, Corrupted Sheriff; 6 Cavern (Eddy), Lava; 7 McNugget, French Henchman; 8 Liberace, Skelethal.
using System;
using UnityEngine;

static partial class GameScene
{
	/// <summary>
	/// Set at the top of Bosses. Arena and BossCheckpoint read its levels, and the builders below
	/// write the arrays their scripts read.
	/// </summary>
	static GameManager bossGame;

	static void Bosses(GameManager gm)
	{
		// Must come first, because every builder below reaches the levels and boss arrays through
		// this field.
		bossGame = gm;
		// the boss HP bar, hidden until a fight starts; the boss's title card
		UIManager ui = gm.uimgr;
		// With worldPositionStays false, the name and bar keep their local placement under bossUI,
		// so hiding bossUI hides both.
		ui.bossName.transform.SetParent(ui.bossUI.transform, false);
		ui.bossBar.transform.SetParent(ui.bossUI.transform, false);
		ui.bossUI.SetActive(false);
		Placeholders.Fill(ui.bossIntro);
		// BossScreen takes the bar's x scale at the moment it wakes as the full bar.
		ui.gameObject.AddComponent<BossScreen>();
		// Each chapter's pair runs back to back. Arena counts the chapter's checkpoints, so
		// appending the first boss's checkpoint puts the second boss 40 m further on.
		Executioner(2);
		Satanist(2);
		Farmer(3);
		Sawsage(3);
		GeneralBlue(4);
		Cavalry(4);
		CoyotePack(5);
		CorruptedSheriff(5);
		Cavern(6);
		Lava(6);
		McNugget(7);
		FrenchHenchman(7);
		Liberace(8);
		Skelethal(8);
	}

	// Where the player stands as the chapter's next boss checkpoint starts.
	static Vector3 Arena(int chapter)
	{
		// x = 100 × (chapter − 5) and z = 200 + 40 × (n − 1), where n is the number of checkpoints
		// already there. Chapter 2 with 3 checkpoints gives (−300, 0, 280), and its second boss
		// gets (−300, 0, 320). The chapter must be at least 1, and with no checkpoints z is 160.
		return new Vector3(100 * (chapter - 5), 0, 200 + 40 * (bossGame.levels[chapter - 1].checkpoints.Length - 1));
	}

	// The boss's checkpoint, last of its chapter: its spawn manager, named after the boss, brings the boss in.
	static void BossCheckpoint(int chapter, Vector3 at, BossAIScript boss, string name, string nameFR)
	{
		Level level = bossGame.levels[chapter - 1];
		// Length + 1 is the new checkpoint's 1-based place, since it is appended below.
		CheckPoint cp = Objective(level, level.checkpoints.Length + 1, CheckPoint.ObjectiveType.named, 1, name, nameFR, 0);
		cp.transform.position = at;
		// The spawner is a child placed 12 m along the checkpoint's +z and named after the boss
		// template.
		cp.named = Spawner(cp.transform, boss.name, new Vector3(0, 0, 12), boss.gameObject).gameObject;
		CheckPoint[] all = level.checkpoints;
		// Appended last, so the boss comes after the chapter's other checkpoints. The array is
		// replaced rather than grown in place.
		Array.Resize(ref all, all.Length + 1);
		all[all.Length - 1] = cp;
		level.checkpoints = all;
	}

	// A boss template: an enemy with its name, title and intro, its lines (line 0 on spawn...), its script.
	static T Boss<T>(string name, int hp, string title, string intro, params string[] lines) where T : BossAIScript
	{
		GameObject e = Enemy(name, hp);
		AIControl ai = e.GetComponent<AIControl>();
		ai.isBoss = true;
		// One name serves both languages.
		ai.bossName = ai.bossNameFR = name;
		ai.tag = title;
		ai.introText = intro;
		ai.aiSay = speech;
		// One TextAsset holds the lines for both languages, one per line, in the order given.
		ai.oneliners = ai.onelinersFR = new TextAsset { text = string.Join("\n", lines) };
		ai.weaponSetup.shootCadence = 2;
		ai.weaponSetup.randomAimRange = 2;
		ai.movementSetup.moveDelayAfterShooting = 1;
		// The script is added after the AIControl setup, and startDelay is set on it alone.
		T boss = e.AddComponent<T>();
		boss.startDelay = 3;
		return boss;
	}

	// An add that runs at the players and hits them.
	static GameObject MeleeAdd(string name, int hp, float speed)
	{
		GameObject e = Enemy(name, hp);
		AIControl ai = e.GetComponent<AIControl>();
		ai.isMelee = true;
		ai.weaponSetup.weaponToUse = WeaponSetup.WeaponToUse.none;
		ai.weaponSetup.shootCadence = 1;
		// Callers may override this afterwards, as the knifer does with 8.
		ai.movementSetup.ContactDistance = 1.5f;
		ai.movementSetup.AggroDistance = 40;
		ai.movementSetup.moveDelayAfterShooting = 1;
		e.GetComponent<NavMeshAgent>().speed = speed;
		return e;
	}

	// Named points (name1, name2...: spawn points, waypoints, props...) at offsets from a place (an arena).
	static GameObject[] Points(string name, Vector3 at, params Vector3[] offsets)
	{
		GameObject[] points = new GameObject[offsets.Length];
		for (int i = 0; i < offsets.Length; i++)
		{
			// Names count from 1, so "Cage" gives Cage1 to Cage6.
			points[i] = new GameObject(name + (i + 1));
			points[i].transform.position = at + offsets[i];
		}
		return points;
	}

	/// <summary>
	/// Gives n points starting at first, step apart. Row(6, (−7.5, 0, 18), (3, 0, 0)) gives x =
	/// −7.5, −4.5 … 7.5, centered on the arena's axis.
	/// </summary>
	static Vector3[] Row(int n, Vector3 first, Vector3 step)
	{
		Vector3[] r = new Vector3[n];
		for (int i = 0; i < n; i++) r[i] = first + step * i;
		return r;
	}

	// Props the scripts animate (legacy Animation with its default clip), with a sound if they play one.
	static GameObject[] Animated(GameObject[] props, string clip, bool sound = true)
	{
		foreach (GameObject g in props)
		{
			// Each prop gets its own Animation and its own clip, under the name given.
			g.AddComponent<Animation>().clip = new AnimationClip { name = clip };
			if (sound) g.AddComponent<AudioSource>().clip = new AudioClip();
		}
		return props;
	}

	static void Executioner(int chapter)
	{
		Vector3 at = Arena(chapter);
		ExecutionerBossScript boss = Boss<ExecutionerBossScript>("Executioner", 20, "Headsman of the Satanists", "Nobody leaves the gallows.",
			"Your neck is next.", "A scratch! Come closer.", "The rope... waits...");
		BossCheckpoint(chapter, at, boss, "Kill the Executioner", "Tuez le bourreau");
	}

	// The circle of flames around the boss; satanists come out of its points, wolves when he is hurt.
	static void Satanist(int chapter)
	{
		Vector3 at = Arena(chapter);
		SatanistBossScript boss = Boss<SatanistBossScript>("Satanist", 16, "Master of the black mass", "The bells toll for you.",
			"Hear the bells!", "Here I am!", "The circle... is broken...");
		boss.circle = Placeholders.Part("circle", boss.transform);
		for (int i = 0; i < 5; i++)
			Placeholders.Part("point" + (i + 1), boss.circle.transform).transform.localPosition = Quaternion.Euler(0, i * 72, 0) * Vector3.forward * 6;
		boss.penta = Placeholders.Part("penta", boss.transform);
		boss.popFXPrefab = Placeholders.Part("PopFX", null, true).AddComponent<ParticleSystem>();
		boss.flamePrefab = Placeholders.Part("Flame", null, true);
		boss.flamePrefab.AddComponent<ParticleSystem>();
		boss.nightWolfPrefab = MeleeAdd("NightWolf", 1, 4);
		boss.slowSatanistPrefab = MeleeAdd("SlowSatanist", 2, 1.5f);
		boss.bellSFX = new AudioClip();
		boss.pentaSFX = new AudioClip();
		BossCheckpoint(chapter, at, boss, "Kill the Satanist", "Tuez le sataniste");
	}

	// Bandits and six caged stuffed chickens, released one by one as he loses hit points.
	static void Farmer(int chapter)
	{
		Vector3 at = Arena(chapter);
		FarmerBossScript boss = Boss<FarmerBossScript>("Farmer", 24, "The burning farm's owner", "Get off my land!",
			"Get off my land!", "Go, my pretty!", "Fetch!", "Bring 'em down!", "Peck 'em!", "Last one, go!", "My... farm...");
		GameObject chicken = MeleeAdd("StuffedChicken", 1, 6);
		AIControl c = chicken.GetComponent<AIControl>();
		// Immune to all three damage kinds AIControl names.
		c.immuneToBullet = c.immuneToMelee = c.immuneToExplosive = true;
		c.stuffedExplosive = Placeholders.Part("stuffedExplosive", chicken.transform);
		c.stuffedExplosive.SetActive(false);
		boss.stuffedchickenPrefab = chicken;
		boss.popPrefab = bandit;
		// Spawns and cages share one row, so each chicken comes out at its own cage, x −7.5 to
		// 7.5, 18 m ahead.
		bossGame.farmvillianSpawns = Points("ChickenSpawn", at, Row(6, new Vector3(-7.5f, 0, 18), new Vector3(3, 0, 0)));
		bossGame.farmvillianCages = Animated(Points("Cage", at, Row(6, new Vector3(-7.5f, 0, 18), new Vector3(3, 0, 0))), "Cage_open");
		// Eight bandit spawns, x −10.5 to 10.5, 10 m ahead.
		bossGame.farmvillianwhitespawns = Points("BanditSpawn", at, Row(8, new Vector3(-10.5f, 0, 10), new Vector3(3, 0, 0)));
		BossCheckpoint(chapter, at, boss, "Kill the Farmer", "Tuez le fermier");
	}

	// Pigs that charge once hit, knife throwers.
	static void Sawsage(int chapter)
	{
		Vector3 at = Arena(chapter);
		SawsageBossScript boss = Boss<SawsageBossScript>("Sawsage", 20, "The butcher", "Fresh meat!", "Fresh meat!");
		boss.pigAddPrefab = MeleeAdd("Pig", 1, 2.5f);
		GameObject knifer = MeleeAdd("Knifer", 2, 3);
		knifer.GetComponent<AIControl>().isKnifer = true;
		// Overrides MeleeAdd's 1.5 m.
		knifer.GetComponent<AIControl>().movementSetup.ContactDistance = 8;
		boss.difAddPrefab = knifer;
		bossGame.SawsageSpawns = Points("PigSpawn", at, new Vector3(-10, 0, 20), new Vector3(10, 0, 20), new Vector3(-12, 0, 14), new Vector3(12, 0, 14));
		bossGame.SawsageAddSpawns = Points("KniferSpawn", at, new Vector3(-12, 0, 24), new Vector3(12, 0, 24));
		BossCheckpoint(chapter, at, boss, "Kill Sawsage", "Tuez Sawsage");
	}

	// Invincible behind his flag: the players kick the crank (tag clickFlag) ten times to lower it.
	static void GeneralBlue(int chapter)
	{
		Vector3 at = Arena(chapter);
		GeneralBlueBossScript boss = Boss<GeneralBlueBossScript>("General Blue", 20, "Commander of the fort", "Hold the flag, boys!",
			"Hold the flag, boys!", "The flag is down! Charge!", "Retreat...");
		boss.AIPrefabs = new[] { bandit, bandit };
		GameObject pole = Placeholders.Part("FlagPole", null);
		pole.transform.position = at + new Vector3(3, 0, 14);
		// The flag is a child of the pole, and BossScreen shows its local height.
		bossGame.GeneralBlueFlag = Placeholders.Part("Flag", pole.transform);
		GameObject crank = Animated(Points("Manivelle", at, new Vector3(0, 0, 1.5f)), "Manivelle_turn")[0];
		// Points named it Manivelle1.
		crank.name = "Manivelle";
		crank.tag = "clickFlag";
		crank.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		// BossScreen shows "flag down" whenever the crank is inactive during the fight.
		crank.SetActive(false);
		bossGame.Manivelle = crank;
		bossGame.GeneralBlueAddSpawns = Points("BlueSpawn", at, new Vector3(-8, 0, 10), new Vector3(0, 0, 13), new Vector3(8, 0, 10));
		BossCheckpoint(chapter, at, boss, "Kill General Blue", "Tuez le General Blue");
	}

	static void Cavalry(int chapter)
	{
		Vector3 at = Arena(chapter);
		CavalryBossScript boss = Boss<CavalryBossScript>("Cavalry Captain", 20, "Of the 7th Cavalry", "Charge!", "Charge!");
		BossCheckpoint(chapter, at, boss, "Kill the Cavalry Captain", "Tuez le capitaine de cavalerie");
	}

	// The pack leader: every coyote killed costs him a hit point.
	static void CoyotePack(int chapter)
	{
		Vector3 at = Arena(chapter);
		CoyotePackBossScript boss = Boss<CoyotePackBossScript>("Coyote Pack", 12, "Leader of the pack", "Awoooo!", "Awoooo!");
		boss.coyotePrefab = MeleeAdd("Coyote", 1, 5);
		bossGame.CoyotePackSpawns = Points("CoyoteSpawn", at, new Vector3(-8, 0, 20), new Vector3(0, 0, 22), new Vector3(8, 0, 20));
		BossCheckpoint(chapter, at, boss, "Kill the Coyote Pack", "Tuez la meute");
	}

	// The saloon's seven windows (Volets) with a sniper spot behind each.
	static void CorruptedSheriff(int chapter)
	{
		Vector3 at = Arena(chapter);
		CorruptedSheriffBossScript boss = Boss<CorruptedSheriffBossScript>("Corrupted Sheriff", 20, "The law is his", "You're under arrest!",
			"You're under arrest!", "Deputies, fire!", "I was... the law...");
		GameObject sniper = Enemy("Sniper", 2);
		AIControl s = sniper.GetComponent<AIControl>();
		s.weaponSetup.weaponToUse = WeaponSetup.WeaponToUse.rifle;
		s.weaponSetup.shootCadence = 3;
		s.movementSetup.AggroDistance = s.movementSetup.ContactDistance = 40;
		boss.sniperPrefab = sniper;
		// Seven windows 3 m apart, x −9 to 9, 3 m up and 18 m ahead. Shutters and sniper spots
		// share these points, so each sniper stands behind its own shutter.
		Vector3[] windows = Row(7, new Vector3(-9, 3, 18), new Vector3(3, 0, 0));
		bossGame.Volets = Animated(Points("Volet", at, windows), "Windows_anim_open");
		GameObject[] spots = Points("SnipeSpot", at, windows);
		bossGame.sheriffSpawnSnipe = Array.ConvertAll(spots, g => g.transform);
		BossCheckpoint(chapter, at, boss, "Kill the Corrupted Sheriff", "Tuez le sherif corrompu");
	}

	// Eddy: eight detonators (tag clickBoomBoss, click01..click08) in a row to the players' right; each kick lights
	// its fuse, blows its rock and costs him a hit point, then lets a group of seven miners in; the 56 miners killed
	// cost him the last one.
	static void Cavern(int chapter)
	{
		Vector3 at = Arena(chapter);
		CavernBossScript boss = Boss<CavernBossScript>("Eddy", 9, "King of the mine", "Don't touch my dynamite!", "Don't touch my dynamite!");
		GameObject miner = MeleeAdd("Miner", 1, 3);
		// All eight groups share one array of seven copies of one template: 8 × 7 = 56 miners.
		boss.groupPrefab01 = boss.groupPrefab02 = boss.groupPrefab03 = boss.groupPrefab04 =
			boss.groupPrefab05 = boss.groupPrefab06 = boss.groupPrefab07 = boss.groupPrefab08 = new[] { miner, miner, miner, miner, miner, miner, miner };
		GameObject tower = Enemy("Tower", 4);
		tower.GetComponent<AIControl>().tower = true;
		// Speed 0 keeps the tower where it spawns.
		tower.GetComponent<NavMeshAgent>().speed = 0;
		boss.towerHardPrefab = tower;
		// x runs from 1.5 to 22.5, all right of the arena's axis, on the players' line.
		Vector3[] row = Row(8, new Vector3(1.5f, 0, 0), new Vector3(3, 0, 0));
		// Names "click0" + 1..8 give click01 to click08. A tenth would read click010.
		GameObject[] detonators = Animated(Points("click0", at, row), "down", false);
		for (int i = 0; i < 8; i++)
		{
			detonators[i].tag = "clickBoomBoss";
			detonators[i].AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		}
		bossGame.CavernDetonator = detonators;
		GameObject cables = Placeholders.Part("Cables", null);
		Animated(new[] { cables }, "Cables_burn", false);
		// Each cable lies 1 m ahead of its detonator. SetParent with true keeps these world
		// positions under the one prop that plays Cables_burn.
		bossGame.CavernCables = Points("Cable", at, Row(8, new Vector3(1.5f, 0, 1), new Vector3(3, 0, 0)));
		foreach (GameObject c in bossGame.CavernCables) c.transform.SetParent(cables.transform, true);
		// Blasts and rocks share positions, x −10.5 to 10.5, 20 m ahead.
		bossGame.CavernBoomFx = Points("BoomFx", at, Row(8, new Vector3(-10.5f, 0, 20), new Vector3(3, 0, 0)));
		bossGame.CavernRocks = Points("Rock", at, Row(8, new Vector3(-10.5f, 0, 20), new Vector3(3, 0, 0)));
		bossGame.CavernSpawns = Points("MinerSpawn", at, new Vector3(0, 0, 25), new Vector3(0, 0, 30));
		bossGame.cavetowerSpawns = Points("TowerSpawn", at, new Vector3(-8, 0, 14), new Vector3(8, 0, 14));
		BossCheckpoint(chapter, at, boss, "Kill Eddy", "Tuez Eddy");
	}

	// A floor of 6x6 lava tiles ahead (2 m each) with its edge tiles; every add killed costs him a hit point.
	static void Lava(int chapter)
	{
		Vector3 at = Arena(chapter);
		LavaBossScript boss = Boss<LavaBossScript>("Fire Eater", 8, "Lord of the lava", "The floor is lava!", "The floor is lava!");
		boss.addMeleePrefab = MeleeAdd("Imp", 1, 3);
		boss.addRangePrefab = Enemy("FireThrower", 1);
		// 36 tiles 2 m apart, x −5 to 5 and z 4 to 14.
		bossGame.lavalDalles = Tiles("Dalle", at, 6, 6, new Vector3(-5, 0, 4));
		// A single row of six at z 16, just past the floor's last row at 14.
		bossGame.edgelavalDalles = Tiles("EdgeDalle", at, 6, 1, new Vector3(-5, 0, 16));
		bossGame.lavalSpawns = Points("ImpSpawn", at, new Vector3(-10, 0, 20), new Vector3(10, 0, 20));
		bossGame.lavaMagicFloor = Placeholders.Part("MagicFloor", null);
		// z 9 is the middle of the floor's rows (4 to 14).
		bossGame.lavaMagicFloor.transform.position = at + new Vector3(0, 0, 9);
		bossGame.lavaMagicFloor.SetActive(false);
		BossCheckpoint(chapter, at, boss, "Kill the Fire Eater", "Tuez le cracheur de feu");
	}

	static DalleScript[] Tiles(string name, Vector3 at, int columns, int rows, Vector3 first)
	{
		DalleScript[] tiles = new DalleScript[columns * rows];
		for (int r = 0; r < rows; r++)
			for (int c = 0; c < columns; c++)
			{
				// Tiles are numbered row by row from 1, matching index + 1. Row 1, column 2 of a
				// 6-wide floor is Dalle9 at index 8.
				GameObject t = Prop("Untagged", null, at + first + new Vector3(c * 2, 0, r * 2), new Vector3(2, 1, 2), name + (r * columns + c + 1), new Vector3(0, -0.5f, 0));
				tiles[r * columns + c] = t.AddComponent<DalleScript>();
			}
		return tiles;
	}

	// Three phases: gun, heavy ammo with kamikazes, invincible charge with four cannons.
	static void McNugget(int chapter)
	{
		Vector3 at = Arena(chapter);
		McNuggetBossScript boss = Boss<McNuggetBossScript>("McNugget", 16, "Made of steel", "Steel never bends!",
			"Steel never bends!", "Heavy rounds!", "Out of my way!", "Again!", "Rust... at last...");
		boss.GetComponent<CharController>().spawnSFX = new[] { new AudioClip() };
		GameObject cannon = Enemy("Cannon", 1);
		cannon.GetComponent<AIControl>().isCanon = true;
		cannon.GetComponent<AIControl>().weaponSetup.shootCadence = 3;
		cannon.GetComponent<AIControl>().movementSetup.ContactDistance = 20;
		// Speed 0 keeps the cannon where it spawns.
		cannon.GetComponent<NavMeshAgent>().speed = 0;
		boss.cannonPrefab = cannon;
		boss.kamikazePrefab = MeleeAdd("Kamikaze", 1, 4);
		// The four corners of a 20 × 12 m rectangle, 6 and 18 m ahead.
		bossGame.steelnuggetsCanon = Points("CanonSpot", at, new Vector3(-10, 0, 6), new Vector3(10, 0, 6), new Vector3(-10, 0, 18), new Vector3(10, 0, 18));
		BossCheckpoint(chapter, at, boss, "Kill McNugget", "Tuez McNugget");
	}

	// He kills a damsel as he comes in, then moves between his spot and the north one as he is hurt; bandits pop.
	static void FrenchHenchman(int chapter)
	{
		Vector3 at = Arena(chapter);
		FrenchHenchmanBossScript boss = Boss<FrenchHenchmanBossScript>("French Henchman", 18, "Le bras droit", "Mademoiselle, adieu.",
			"Mademoiselle, adieu.", "Mes amis, a moi !", "Sacre bleu...");
		GameObject damsel = Enemy("Damsel", 1);
		// Aggro off, unlike every other enemy built here.
		damsel.GetComponent<AIControl>().aggro = false;
		boss.donzellePrefab = damsel;
		GameObject thug = Enemy("Thug", 1);
		thug.GetComponent<AIControl>().weaponSetup.shootCadence = 4;
		thug.GetComponent<AIControl>().weaponSetup.randomAimRange = 3;
		boss.banditPrefab = thug;
		boss.banditgroup1Pos = at + new Vector3(-8, 0, 10);
		boss.banditgroup2Pos = at + new Vector3(8, 0, 10);
		boss.northSpot = at + new Vector3(0, 0, 20);
		bossGame.henchmanDonz = Points("DamselSpot", at, new Vector3(0, 0, 13))[0];
		BossCheckpoint(chapter, at, boss, "Kill the French Henchman", "Tuez l'homme de main");
	}

	// Liberace: can't die from his wounds; plays dead and heals while four bandits fight, flees below 20 HP.
	static void Liberace(int chapter)
	{
		Vector3 at = Arena(chapter);
		capedheroe1BossScript boss = Boss<capedheroe1BossScript>("Liberace", 30, "The caped hero", "Behold my cape!",
			"Behold my cape!", "Boys, cover me!", "I'll be back!");
		GameObject rifleman = Enemy("Rifleman", 3);
		rifleman.GetComponent<AIControl>().weaponSetup.weaponToUse = WeaponSetup.WeaponToUse.rifle;
		boss.banditPrefab = bandit;
		boss.bandit2Prefab = rifleman;
		boss.bandit3Prefab = MeleeAdd("Brute", 3, 3);
		boss.bandit4Prefab = bandit;
		// 40 m straight ahead of where the player stands.
		boss.fuitePos = at + new Vector3(0, 0, 40);
		bossGame.CapedHero1AddSpawns = Points("CapeSpawn", at, new Vector3(-10, 0, 20), new Vector3(10, 0, 20), new Vector3(0, 0, 25));
		BossCheckpoint(chapter, at, boss, "Kill Liberace", "Tuez Liberace");
	}

	// Four portals (Destructible, tag destructible) behind the players; while one stands he comes back to life.
	static void Skelethal(int chapter)
	{
		Vector3 at = Arena(chapter);
		SkelethalBossScript boss = Boss<SkelethalBossScript>("Skelethal", 10, "Lord of the bones", "Bones never die.", "Bones never die.");
		boss.GetComponent<CharController>().AIextraLife = 9;
		// Built at the origin as a template; the portals go to the four spawns below.
		GameObject portal = Prop("destructible", null, Vector3.zero, new Vector3(2, 3, 0.5f), "Portal", prefab: true);
		Destructible d = portal.AddComponent<Destructible>();
		d.hitPoints = 3;
		d.spawnDelay = 15;
		d.addPrefab = MeleeAdd("Skeleton", 1, 3);
		d.breakFX = Placeholders.Part("breakFX", portal.transform).AddComponent<ParticleSystem>();
		boss.portalPrefab = portal;
		boss.skelMinePrefab = MeleeAdd("SkelMine", 1, 2);
		// Negative z puts all four behind where the player stands, 4 to 6 m back.
		bossGame.skelethalPortalSpawns = Points("PortalSpawn", at, new Vector3(-6, 0, -4), new Vector3(-2, 0, -6), new Vector3(2, 0, -6), new Vector3(6, 0, -4));
		BossCheckpoint(chapter, at, boss, "Kill Skelethal", "Tuez Skelethal");
	}

	// What the screen shows of a fight besides texts, as texts the host prints: the boss's HP bar (UI/bossUI/bar) and
	// the props that its script moves (UI/bossProps): Eddy's rocks, General Blue's flag, Skelethal's portals, the lava tiles.
	public class BossScreen : MonoBehaviour
	{
		UIManager ui;
		GameManager gameMgr;
		TextMesh bar, props;
		float full;

		void Awake()
		{
			ui = GetComponent<UIManager>();
			// Needs an object named exactly GameManager to be in the scene when this wakes.
			gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
			// The bar's scale at wake counts as full. A later scale above it would make n exceed
			// 10 and the empty cells' count negative, which throws.
			full = ui.bossBar.transform.localScale.x;
			bar = ScreenIcons.Text(ui.bossUI, "bar");
			props = ScreenIcons.Text(gameObject, "bossProps");
		}

		void LateUpdate()
		{
			// Ten cells. A bar at 0.45 of full gives 4.5, which RoundToInt takes to the even 4;
			// 0.55 gives 6.
			int n = Mathf.RoundToInt(10 * ui.bossBar.transform.localScale.x / full);
			bar.text = new string('■', n) + new string('□', 10 - n);
			BossAIScript boss = gameMgr.currentBossScript;
			// No prop line is shown until the boss's HP bar has started. A destroyed boss also
			// reads as false here.
			if (boss && !boss.GetComponent<AIControl>().bossHpStarted) boss = null;
			string t = "";
			// Only these four bosses have a prop line, and any other boss or none clears it.
			// Skelethal counts every active Destructible in the scene with hit points left. Lava
			// counts only the 36 floor tiles, not the edge row.
			if (boss is CavernBossScript) t = "rocks standing: " + Array.FindAll(gameMgr.CavernRocks, r => r.activeSelf).Length;
			else if (boss is GeneralBlueBossScript) t = gameMgr.Manivelle.activeSelf ? string.Format("flag at {0:F1} m", gameMgr.GeneralBlueFlag.transform.localPosition.y) : "flag down";
			else if (boss is SkelethalBossScript) t = "portals standing: " + Array.FindAll(FindObjectsOfType<Destructible>(), d => d.hitPoints > 0).Length;
			else if (boss is LavaBossScript) t = "tiles fallen: " + Array.FindAll(gameMgr.lavalDalles, d => d.felt).Length + (gameMgr.lavaMagicFloor.activeSelf ? ", magic floor" : "");
			props.text = t;
		}
	}
}
