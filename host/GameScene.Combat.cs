// Scene "game", combat: what the screen shows besides texts (HUD icons, the player, who is in sight) printed as texts, the
// bandits' target marker and speech, and chapter 1's props. The player starts at (0, 0, 0) facing +z, the bandits
// wait at z 25; the props stand beside that path, within a short walk:
//   left (x -7):  coin chest z 4, bomb crate z 8, damsel cage z 12 (as a player comes near it, a kidnapper walks in
//                 from the woods and aims at her), two combo bottles z 17, the shutters' lever z 21 (shutters at x -10)
//   right (x 7):  dust trigger z 3, tripwire trap z 8, rock-slide wire z 14, magic floor z 22; the explosive crate at
//                 (4, 0, 18) comes with the first checkpoint, the explosive barrel at (3, 0, 21) with the second
//   far left:     a roaming outlaw around (-22, 0, 30)
using System;
using UnityEngine;

static partial class GameScene
{
	static void Combat(GameManager gameMgr)
	{
		UIManager ui = gameMgr.uimgr;
		GameObject.Find("Main Camera").GetComponent<ScreenOverlay>().intensity = 0;
		foreach (GameObject heart in ui.hpSlots) heart.SetActive(false);
		ui.gameObject.AddComponent<ScreenIcons>();

		Talker(bandit);
		GameObject marker = Placeholders.Part("Marker", bandit.transform);
		marker.AddComponent<Projector>().enabled = false;
		marker.AddComponent<Marker>().focus = 2;
		GameObject trigger = new GameObject("playerTrigger");
		trigger.tag = "playerTrigger";
		trigger.transform.SetParent(gameMgr.playerPrefab.transform, false);
		BoxCollider t = trigger.AddComponent<BoxCollider>();
		t.isTrigger = true;
		t.size = new Vector3(1, 2, 1);
		t.center = new Vector3(0, 1, 0);

		Transform forest = GameObject.Find("Terrain").transform.FindChild("Forest");
		CheckPoint[] checkpoints = gameMgr.levels[0].checkpoints;
		CoinChest chest = Prop("CoinChest", forest, new Vector3(-7, 0, 4), new Vector3(1.5f, 1, 1)).AddComponent<CoinChest>();
		Animated(new[] { chest.gameObject }, "chest_open", false);
		chest.coinPrefab = coin;
		BombCrate bombs = Prop("bombCrate", forest, new Vector3(-7, 0, 8), new Vector3(1, 1, 1)).AddComponent<BombCrate>();
		bombs.bombs = Placeholders.Part("bombs", bombs.transform);
		CharController damsel = Damsel(forest, Cage(forest, new Vector3(-7, 0, 12)));
		for (int i = 0; i < 2; i++) Bottle(forest, new Vector3(-7.5f + 1.5f * i, 1.5f, 17));
		Shutters(gameMgr, forest);

		Fx("DustTrigger", forest, new Vector3(7, 0, 3), new Vector3(2, 2, 2), Placeholders.Part("Dust", null, true));
		Trap(forest, new Vector3(7, 0, 8));
		Fx("RockSlide", forest, new Vector3(7, 0, 14), new Vector3(2, 2, 0.5f), RockSlide());
		Placeholders.Part("MagicFloor", forest).AddComponent<MagicFLoor>().transform.position = new Vector3(7, 0, 22);
		GameObject crates = new GameObject("Crates");
		crates.transform.SetParent(checkpoints[0].transform, false);
		GameObject spawner = new GameObject("ExplosiveCrate1");
		spawner.transform.SetParent(crates.transform, false);
		spawner.transform.position = new Vector3(4, 0, 18);
		spawner.AddComponent<ExplosiveCrateSpawner>().ExplosiveCratePrefab = ExplosiveCrate();
		Barrel(checkpoints[1].transform, new Vector3(3, 0, 21));

		SpawnManager kidnapper = Spawner(forest, "Kidnapper", new Vector3(-15, 0, 18), Talker(Enemy("Kidnapper", 3)));
		kidnapper.spawnDistance = 12;
		kidnapper.waypoints = Array.ConvertAll(Points("KidnapperPath", Vector3.zero, new Vector3(-12, 0, 16), new Vector3(-9, 0, 13)), g => g.transform);
		foreach (Transform waypoint in kidnapper.waypoints) waypoint.SetParent(forest, true);
		kidnapper.manualTarget = damsel.transform;
		GameObject outlaw = Talker(Enemy("Outlaw", 3));
		MovementSetup roam = outlaw.GetComponent<AIControl>().movementSetup;
		roam.roam = true;
		roam.roamDistance = 6;
		roam.roamDelayMin = 1;
		roam.roamDelayMax = 3;
		Spawner(forest, "Patrol", new Vector3(-22, 0, 30), outlaw);
	}

	// An enemy that may surrender and says a line on aggro now and then (a speech bubble on the UI camera).
	static GameObject Talker(GameObject enemy)
	{
		AIControl ai = enemy.GetComponent<AIControl>();
		ai.surrender = true;
		ai.aiSay = speech;
		ai.oneliners = new TextAsset { text = "You're dead, stranger!\nThis is our forest!\nGet him, boys!" };
		ai.onelinersFR = new TextAsset { text = "T'es mort, l'etranger !\nC'est notre foret !\nAttrapez-le, les gars !" };
		return enemy;
	}

	// A solid box with its tag, sound and network view, named after its tag unless given a name; the box stands on the
	// ground unless given its center; a template if `prefab`.
	static GameObject Prop(string tag, Transform zone, Vector3 at, Vector3 size, string name = null, Vector3? center = null, bool prefab = false)
	{
		GameObject go = Placeholders.Part(name ?? tag, zone, prefab);
		go.tag = tag;
		go.transform.position = at;
		go.AddComponent<NetworkView>();
		go.AddComponent<AudioSource>().clip = new AudioClip();
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = center ?? new Vector3(0, size.y / 2, 0);
		return go;
	}

	// The damsel's cage, opened by a kick.
	static DonzelleCage Cage(Transform zone, Vector3 at)
	{
		DonzelleCage cage = Prop("donzelleCage", zone, at, new Vector3(3, 2, 3)).AddComponent<DonzelleCage>();
		Animated(new[] { cage.gameObject }, "cage_open", false);
		return cage;
	}

	// The damsel in the cage: a character that the cage's bars keep out of reach (no collider of her own).
	static CharController Damsel(Transform zone, DonzelleCage cage)
	{
		GameObject d = new GameObject("Damsel", typeof(NetworkView), typeof(Animator), typeof(AudioSource));
		d.transform.SetParent(zone, false);
		d.transform.position = cage.transform.position;
		CharController c = Character(d);
		c.baseHP = 1;
		cage.donzelle = c;
		return c;
	}

	// A bottle on a post, at the height the shots fly (with its post, as wide as a shot's step in a frame).
	static void Bottle(Transform zone, Vector3 at)
	{
		GameObject b = Prop("bottle", zone, at, new Vector3(0.8f, 0.8f, 0.8f), center: Vector3.zero);
		ComboBottle bottle = b.AddComponent<ComboBottle>();
		bottle.breakFX = Placeholders.Part("breakFX", b.transform).AddComponent<ParticleSystem>();
	}

	// Two shutters (GameManager.Volets, after the saloon's) and the lever that a kick pulls (GameManager.toggleVolet).
	static void Shutters(GameManager gameMgr, Transform zone)
	{
		GameObject[] volets = gameMgr.Volets ?? new GameObject[0];
		int n = volets.Length;
		Array.Resize(ref volets, n + 2);
		for (int i = 0; i < 2; i++)
		{
			volets[n + i] = Placeholders.Part("Shutter" + (i + 1), zone);
			volets[n + i].transform.position = new Vector3(-10, 2, 20 + 2 * i);
		}
		Animated(new[] { volets[n], volets[n + 1] }, "Windows_anim_close");
		gameMgr.Volets = volets;
		ObjectToClick lever = Prop("ObjectToClick", zone, new Vector3(-7, 0, 21), new Vector3(0.5f, 1, 0.5f), "ShutterLever").AddComponent<ObjectToClick>();
		lever.target = gameMgr.gameObject;
		lever.message = "toggleVolet";
	}

	// A zone that plays its effect where a character walks in (FXOnTrigger); it clears the ground.
	static void Fx(string name, Transform zone, Vector3 at, Vector3 size, GameObject fx)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(zone, false);
		go.transform.position = at;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		box.center = new Vector3(0, size.y / 2 + 0.1f, 0);
		fx.AddComponent<ParticleSystem>();
		go.AddComponent<FXOnTrigger>().fxPrefab = fx;
	}

	// Dust and three rocks that fall from 8 to 10 m, 4.6 to 5.4 m further up the path (off the wire): on whoever walks on
	// at a run (FallRock).
	static GameObject RockSlide()
	{
		GameObject slide = Placeholders.Part("RockSlide", null, true);
		Vector3[] rocks = { new Vector3(0, 8, 4.6f), new Vector3(0.3f, 9, 5), new Vector3(-0.3f, 10, 5.35f) };
		for (int i = 0; i < rocks.Length; i++)
		{
			GameObject rock = Placeholders.Part("Rock" + (i + 1), slide.transform);
			rock.transform.localPosition = rocks[i];
			rock.AddComponent<BoxCollider>();
			rock.AddComponent<Rigidbody>();
			rock.AddComponent<FallRock>();
		}
		return slide;
	}

	// A tripwire across the path: a player who walks into it sets it off (ExplosiveTrap).
	static void Trap(Transform zone, Vector3 at)
	{
		GameObject go = Placeholders.Part("ExplosiveTrap", zone);
		go.transform.position = at;
		go.AddComponent<NetworkView>();
		go.AddComponent<AudioSource>();
		go.AddComponent<NavMeshAgent>();
		BoxCollider wire = go.AddComponent<BoxCollider>();
		wire.isTrigger = true;
		wire.size = new Vector3(2, 1, 0.5f);
		wire.center = new Vector3(0, 0.6f, 0);
		ExplosiveTrap trap = go.AddComponent<ExplosiveTrap>();
		trap.rope = Placeholders.Part("rope", go.transform);
		trap.BoomFXs = new[] { Placeholders.Part("boomFX", go.transform).AddComponent<ParticleSystem>() };
		Placeholders.Fill(trap);
	}

	// The crate that ExplosiveCrateSpawner brings with its checkpoint: a shot lights it, it blows 2 s later.
	static GameObject ExplosiveCrate()
	{
		GameObject go = Placeholders.Part("ExplosiveCrate", null, true);
		go.tag = "ExplosiveCrate";
		go.AddComponent<NetworkView>();
		go.AddComponent<AudioSource>();
		go.AddComponent<NavMeshAgent>();
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(1, 2, 1);
		box.center = new Vector3(0, 1, 0);
		Placeholders.Part("TNT_001", go.transform);
		ExplosiveCrate crate = go.AddComponent<ExplosiveCrate>();
		crate.IgniteFXs = new[] { Placeholders.Part("igniteFX", go.transform).AddComponent<ParticleSystem>() };
		crate.BoomFXs = new[] { Placeholders.Part("boomFX", go.transform).AddComponent<ParticleSystem>() };
		Placeholders.Fill(crate);
		return go;
	}

	// A barrel whose fuse burns from its checkpoint's start: 5 s later its charge (a "Kamikaze" shot) blows.
	static void Barrel(Transform checkpoint, Vector3 at)
	{
		GameObject barrel = Placeholders.Part("ExplosiveBarrel", checkpoint);
		barrel.transform.position = at;
		GameObject tnt = new GameObject("Tnt", typeof(AudioSource));
		tnt.tag = "Kamikaze";
		tnt.transform.SetParent(barrel.transform, false);
		tnt.transform.localPosition = new Vector3(0, 1, 0);
		tnt.AddComponent<BoxCollider>().enabled = false;
		Shot charge = tnt.AddComponent<Shot>();
		charge.bouletRadius = 4;
		charge.mesh = Placeholders.Part("mesh", tnt.transform);
		charge.bouletImpactAnim = Placeholders.Part("impact", tnt.transform);
		charge.bouletImpactAnim.SetActive(false);
		charge.targetFX = Placeholders.Part("targetFX", tnt.transform);
		charge.impactSFX = new AudioClip();
		barrel.AddComponent<ExplosiveBarrel>().Tnt = charge;
	}

	// What the screen shows that isn't a text, as texts the host prints. The HUD's icons: the hearts (and their
	// low-HP pulse), the roll charges, the wanted stars, the terrain's zones in view, the bullets of the drawn weapon (full and empty), the red flash of the screen
	// overlay when hit. The camera's view: where the player stands and faces once still (or rolls), and the
	// characters in sight.
	public class ScreenIcons : MonoBehaviour
	{
		UIManager ui;
		GameManager gameMgr;
		Camera view;
		ScreenOverlay overlay;
		TextMesh hearts, rolls, flash, player, sight, stars, zones;
		TextMesh[] bullets;
		Vector3 lastPosition;
		float lastYaw;

		void Awake()
		{
			ui = GetComponent<UIManager>();
			gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
			view = GameObject.Find("Main Camera").GetComponent<Camera>();
			overlay = view.GetComponent<ScreenOverlay>();
			hearts = Text(ui.hpUI, "hearts");
			rolls = Text(ui.rollUI, "rolls");
			stars = Text(ui.wantedLevelUI, "stars");
			zones = Text(GameObject.Find("Terrain"), "zones");
			flash = Text(gameObject, "damageFlash");
			bullets = new[] { Text(ui.revolverAmmo, "bullets"), Text(ui.rifleAmmo, "bullets"), Text(ui.shotgunAmmo, "bullets") };
			player = Text(view.gameObject, "player");
			sight = Text(view.gameObject, "sight");
		}

		// A text the host prints, on that object.
		internal static TextMesh Text(GameObject on, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(on.transform, false);
			return go.AddComponent<TextMesh>();
		}

		void LateUpdate()
		{
			hearts.text = Icons(ui.hpSlots, "♥", 0) + (ui.hpSlots[0].activeSelf && ui.hpSlots[0].GetComponent<iTween>() ? " (pulsing)" : "");
			rolls.text = Icons(ui.rollSlots, "●", 0);
			stars.text = Icons(ui.wantedStars, "★", 0);
			string open = "";
			foreach (GameObject z in gameMgr.TerrainZones)
				if (z && z.activeSelf && !z.name.StartsWith("Collisions")) open += (open.Length > 0 ? ", " : "") + z.name;
			zones.text = open;
			flash.text = overlay.intensity > 0.01f ? "red flash" : "";
			GameObject[][] full = { Active(ui.revolverAmmos1, ui.revolverAmmos2, ui.revolverAmmos3), Active(ui.rifleAmmos1, ui.rifleAmmos2, ui.rifleAmmos3), Active(ui.shotgunAmmos1, ui.shotgunAmmos2, ui.shotgunAmmos3) };
			GameObject[][] empty = { ui.revolverAmmosEmpty, ui.rifleAmmosEmpty, ui.shotgunAmmosEmpty };
			for (int i = 0; i < 3; i++)
				bullets[i].text = Icons(full[i], "▮", 0) + Icons(empty[i], "▯", Count(full[i]));
			CharController self = gameMgr.selfPlayer ? gameMgr.selfPlayer.GetComponent<CharController>() : null;
			if (self) Player(self);
			Sight();
		}

		void Player(CharController c)
		{
			Vector3 p = c.transform.position;
			float yaw = c.transform.eulerAngles.y;
			if (c.rolling) player.text = "rolling";
			else if ((p - lastPosition).sqrMagnitude < 1e-6f && Mathf.Abs(Mathf.DeltaAngle(yaw, lastYaw)) < 0.5f)
				player.text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "stands at ({0:F1}, {1:F1}) facing {2:F0}° ({3} on the screen)",
					p.x, p.z, Mathf.Repeat(yaw, 360), Way(Mathf.DeltaAngle(view.transform.eulerAngles.y, yaw)));
			lastPosition = p;
			lastYaw = yaw;
		}

		static string Way(float angle)
		{
			string[] ways = { "up", "up-right", "right", "down-right", "down", "down-left", "left", "up-left" };
			return ways[Mathf.RoundToInt(Mathf.Repeat(angle, 360) / 45) % 8];
		}

		// The living characters (not the players) that the camera sees, by name.
		void Sight()
		{
			System.Collections.Generic.SortedDictionary<string, int> seen = new System.Collections.Generic.SortedDictionary<string, int>();
			foreach (CharController c in FindObjectsOfType<CharController>())
			{
				Vector3 v = view.WorldToViewportPoint(c.transform.position);
				if (c.GetComponent<PlayerControl>() || c.dead || v.z < 0 || v.x < 0 || v.x > 1 || v.y < 0 || v.y > 1) continue;
				string n = c.name.Replace("(Clone)", "");
				int k;
				seen.TryGetValue(n, out k);
				seen[n] = k + 1;
			}
			string t = "";
			foreach (System.Collections.Generic.KeyValuePair<string, int> e in seen) t += (t.Length > 0 ? ", " : "") + (e.Value > 1 ? e.Value + " " : "") + e.Key;
			sight.text = t;
		}

		// The set of bullets that the weapon's ammo type shows.
		static GameObject[] Active(params GameObject[][] sets)
		{
			foreach (GameObject[] s in sets) if (Count(s) > 0) return s;
			return sets[0];
		}

		static int Count(GameObject[] icons)
		{
			int n = 0;
			foreach (GameObject g in icons) if (g.activeSelf) n++;
			return n;
		}

		static string Icons(GameObject[] icons, string icon, int skip)
		{
			string s = "";
			for (int i = skip; i < Count(icons); i++) s += icon;
			return s;
		}
	}
}
