using System.Linq;
using UnityEngine;
using Xunit;

// Chapter 1 of scene "game" as a solo game starts it: the player at (0, 0, 0) facing +z, two bandits 25 m ahead, the
// props of the Forest beside the path (host/GameScene.Combat.cs). The aim follows the mouse a frame later; the camera
// catches up with the player within a second of a walk.
public class CombatTests : Play
{
	MyCharacter Score { get { return Game.selfPlayer.GetComponent<MyCharacter>(); } }
	/// <summary>
	/// Spawned copies carry Unity's "(Clone)" suffix.
	/// </summary>
	CharController[] Named(string name) { return Object.FindObjectsOfType<CharController>().Where(c => c.name == name + "(Clone)").ToArray(); }
	/// <summary>
	/// Coins are counted by tag, so only those still lying on the ground count.
	/// </summary>
	int Coins { get { return Object.FindObjectsOfType<GameObject>().Count(g => g.tag == "coin"); } }

	[Fact]
	public void The_keys_move_the_player_the_mouse_aims_space_rolls_and_shift_turns_him_to_the_aim()
	{
		StartGame(null, 1.2f);
		Run("hold W 1", "hold D 0.5", "wait 1");
		// Going W for 1 s and then D for 0.5 s leaves the player at about (3, 0, 6).
		Assert.EndsWith("facing 90° (right on the screen)", Shown("Main Camera/player: stands at (3.0, ").Last());
		Run(Aim(new Vector3(-2, 0, 12)));
		// The aim point sits 1.5 m above the ground point the mouse is over.
		Assert.InRange(Vector3.Distance(new Vector3(-2, 1.5f, 12), Self.currentAimPosition), 0, 0.1f);
		Run("hold LeftShift 0.5");
		// From (3, 0, 6) toward (-2, 0, 12) is dx -5, dz 6, so atan2(-5, 6) is about -39.8°, which
		// is 320.2°.
		Assert.InRange(Self.transform.eulerAngles.y, 318, 324);
		Run("key Space", "wait 0.5");
		Assert.Contains(Shown("UI/rollUI/rolls:"), l => l.EndsWith(": ●●"));
		Assert.InRange(Vector3.Distance(Self.transform.position, new Vector3(3, 0, 6)), 4, 5.5f);
		Run("wait 2");
		// The full bar shows twice: before the roll, and again after it has come back.
		Assert.Equal(2, Shown("UI/rollUI/rolls: ●●●").Length);
		Input.Press(KeyCode.A);
		Input.Press(KeyCode.W);
		Run("wait 0.1");
		Assert.True(Self.GetComponent<PlayerControl>().movedSinceLastShoot);
	}

	// Co-op, host a game with CAMERA HIGH, RIGHT or LEFT: W still moves the player up the screen (the camera's way).
	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	public void With_a_camera_angle_of_the_custom_rules_W_still_moves_the_player_up_the_screen(int angle)
	{
		host.Load("menew");
		Run(Wait, Down(2), Enter, Enter, Down(7), Right(angle), Down(8), Enter, new[] { "wait 9" });
		Vector3 from = Self.transform.position;
		Run("hold W 0.5");
		Vector3 up = Camera.main.transform.forward;
		up.y = 0;
		// The camera's forward is flattened to the ground. The step must be within 5° of it.
		Assert.InRange(Vector3.Angle(up, Self.transform.position - from), 0, 5);
	}

	[Fact]
	public void Shots_kill_the_bandits_the_bullets_count_down_and_R_reloads()
	{
		StartGame(null, 1.2f);
		Run("hold W 2", "wait 1");
		ShootEnemies(15, c => c.name == "Bandit(Clone)");
		Assert.All(Named("Bandit"), b => Assert.True(b.dead));
		Assert.NotEmpty(Shown("UI/revolverAmmo/bullets: ▮▮▮▮▮▯"));
		Run("wait 2", "click left", "key R", "wait 1");
		Assert.True(Self.reloading);
		Assert.NotEmpty(Shown("UI/ammoText:  | 1.0"));
		Run("wait 1");
		Assert.Equal(6, Self.weaponList[0].currentAmmo);
	}

	// A bandit whose aggro is delayed (an inspector value, in seconds) turns on the player once the delay is out.
	[Fact]
	public void A_delayed_aggro_starts_once_its_seconds_are_out()
	{
		StartGame(null, 1.2f);
		Run("hold W 1.2");
		AIControl bandit = Named("Bandit")[0].GetComponent<AIControl>();
		bandit.aggro = false;
		bandit.delayedAggro = 1;
		// The waits of 0.8 s and 1.2 s fall on either side of the 1 s delay.
		Run("wait 0.8");
		Assert.False(bandit.aggro);
		Run("wait 0.4");
		Assert.True(bandit.aggro);
	}

	// What the shops call: the shotgun is drawn after the switch time and fires its five pellets a shot.
	[Fact]
	public void Switching_to_the_shotgun_draws_it_after_the_switch_time_and_a_shot_fires_its_pellets()
	{
		StartGame(null, 1.2f);
		Self.GetComponent<PlayerControl>().EquipWeapon(3);
		Assert.True(Self.switchingWeapon);
		Run("wait 0.4");
		Assert.Equal(3, Self.currentWeaponLayer);
		Assert.NotEmpty(Shown("UI/shotgunAmmo/bullets: ▮▮▮▮▮▮▮▮"));
		Run(Aim(new Vector3(0, 0, 8)), new[] { "click left" });
		Assert.Equal(5, Object.FindObjectsOfType<Shot>().Count(s => s.name == "Pellet(Clone)"));
		// Layer 3 is weaponList[2]. One shot takes it from 8 to 7 while firing 5 pellets.
		Assert.Equal(7, Self.weaponList[2].currentAmmo);
	}

	[Fact]
	public void A_worn_weapon_jams_now_and_then_and_at_0_percent_the_player_says_it_needs_maintenance()
	{
		PlayerPrefs.SetInt("weapon_save", 1);
		PlayerPrefs.SetString("saveWeaponName", "Old Rusty Plinker");
		PlayerPrefs.SetInt("saveWeaponcondition", 1);
		StartGame(null, 1.2f);
		// Aims away from the bandits, down -z, so no shot hits one.
		Run(Aim(new Vector3(0, 0, -8)));
		// Finds the first seed whose first Random.Range(0, 100) gives 99, so the first shot jams
		// on every run.
		int seed = Enumerable.Range(0, 1000).First(s => { Random.seed = s; return Random.Range(0, 100) == 99; });
		Random.seed = seed;
		Run("click left");
		Assert.True(Self.anim.GetCurrentAnimatorStateInfo(1).IsName("stuck"));
		Assert.DoesNotContain(host.lines, l => l.Contains("Exception"));
		// The jam costs no bullet.
		Assert.Equal(6, Self.weaponList[0].currentAmmo);
		Run(Times(19, "click left"));
		Assert.Equal(0, Game.currentPlayerWeapon.conditionPercentage);
		Assert.Single(Shown("UI/condition: 0%"));
		Assert.Single(Shown("UI/playerSay:"));
	}

	[Fact]
	public void Bandits_spawn_as_the_player_comes_near_aim_at_him_shoot_and_killed_drop_coins_and_give_score_and_combo()
	{
		StartGame(null, 1.2f);
		Assert.Empty(Named("Bandit"));
		Run("hold W 2", "wait 3");
		Assert.Equal(2, Named("Bandit").Length);
		Assert.All(Named("Bandit"), b => Assert.Equal(Self.transform, b.GetComponent<AIControl>().target));
		Assert.True(Self.hitPoints < Self.baseHP);
		Marker marker = Named("Bandit")[0].markerScript;
		Assert.True(marker.GetComponent<Projector>().enabled);
		// The marker floats 6 m above the targeted player.
		Assert.InRange(Vector3.Distance(Self.transform.position + Vector3.up * 6, marker.transform.position), 0, 0.3f);
		ShootEnemies(15, c => c.name == "Bandit(Clone)");
		// Two bandits at 3 coins each make 6. A coin picked up is 5$, so the picked ones count as
		// cash / 5.
		Assert.Equal(6, Coins + Game.cash / 5);
		Assert.NotEmpty(Shown("UI/Score: 100"));
		Assert.NotEmpty(Shown("UI/comboText: 2"));
		Assert.False(marker.GetComponent<Projector>().enabled);
	}

	// Past the first checkpoint (N), down the path to the left: the kidnapper walks his waypoints to the damsel's cage
	// and aims at her (his spawn manager's manual target) with his gun drawn; the outlaw roams around his post.
	[Fact]
	public void Encounters_spawn_near_the_player_the_kidnapper_walks_his_way_then_aims_at_the_damsel_the_outlaw_roams()
	{
		StartGame(null, 1.2f);
		Run("key N", "wait 1", "hold S 1.5", "hold A 0.8", "wait 0.2");
		AIControl kidnapper = Named("Kidnapper").Single().GetComponent<AIControl>();
		Vector3 post = Named("Outlaw").Single().transform.position;
		Run("wait 4");
		Assert.Equal(GameObject.Find("Damsel").transform, kidnapper.target);
		Assert.Equal(1, kidnapper.GetComponent<CharController>().currentWeaponLayer);
		Assert.InRange(Vector3.Distance(kidnapper.transform.position, kidnapper.target.position), 0, 6.5f);
		AIControl outlaw = Named("Outlaw").Single().GetComponent<AIControl>();
		Assert.Null(outlaw.target);
		Assert.InRange(Vector3.Distance(outlaw.transform.position, post), 0.5f, 7);
	}

	[Fact]
	public void The_hud_shows_hearts_bullets_rolls_and_explosives_flashes_red_when_hit_and_pulses_at_two_hearts()
	{
		StartGame(null, 1.2f);
		Assert.Single(Shown("UI/hpUI/hearts: ♥♥♥♥♥♥"));
		Run("hold W 2");
		for (int i = 0; i < 40 && Self.hitPoints > 2; i++) Run("wait 0.2");
		Assert.NotEmpty(Shown("UI/damageFlash: red flash"));
		Assert.NotEmpty(Shown("UI/hpUI/hearts: ♥♥ (pulsing)"));
		Run("click left", "key Space", "key E", "wait 0.1");
		Assert.NotEmpty(Shown("UI/revolverAmmo/bullets: ▮▮▮▮▮▯"));
		Assert.Contains(Shown("UI/rollUI/rolls:"), l => l.EndsWith(": ●●"));
		Assert.Single(Shown("UI/potion1: 2"));
	}

	// Short of a kill (the kill: the next test).
	[Theory]
	[InlineData(1, 0, 2)]
	[InlineData(3, 1, 3)]
	public void Damage_takes_hit_points_and_an_extra_life_refills_them(int damage, int extraLives, int left)
	{
		StartGame(null, 1.2f);
		Run("hold W 1.2");
		CharController bandit = Named("Bandit")[0];
		bandit.AIextraLife = extraLives;
		bandit.DoDamage(bandit.transform.position, damage, Self.transform.position, Network.player, false, playerID: 1);
		Run("wait 0.1");
		// The object arrays compare element by element. The bandit has 3 hit points: 1 damage
		// leaves 2, and 3 damage with an extra life refills him to 3.
		Assert.Equal(new object[] { left, false, 0, 0 }, new object[] { bandit.hitPoints, bandit.dead, Coins, Score.GetScore() });
	}

	// The last hit point lost kills the bandit: 100 points, and he drops 3 times the money drop of the custom rules in
	// coins, each worth 5$ (10$ when lucky).
	[Theory]
	[InlineData(1, false, 15)]
	[InlineData(2, true, 60)]
	public void The_last_hit_point_kills_the_bandit_who_scores_and_drops_coins_that_the_player_picks_up(int moneyDrop, bool lucky, int cash)
	{
		StartGame(null, 1.2f);
		Game.gameParams.custoMoneyDrop = moneyDrop;
		Self.lucky = lucky;
		Run("hold W 1.2");
		CharController bandit = Named("Bandit")[0];
		bandit.DoDamage(bandit.transform.position, 3, Self.transform.position, Network.player, false, playerID: 1);
		Run("wait 0.1");
		// Bandits drop 3 coins for each point of money drop. That gives 3 × 5$ = 15, or, when
		// lucky, 6 × 10$ = 60.
		Assert.Equal(new object[] { 0, true, 3 * moneyDrop, 100 }, new object[] { bandit.hitPoints, bandit.dead, Coins, Score.GetScore() });
		// Moving the coins onto the player picks them up.
		foreach (GameObject coin in Object.FindObjectsOfType<GameObject>().Where(g => g.tag == "coin")) coin.transform.position = Self.transform.position;
		Run("wait 0.1");
		Assert.Equal(cash, Game.cash);
		Assert.Contains(Shown("UI/cashText:"), l => l.EndsWith(" " + cash + "$"));
	}

	[Fact]
	public void Five_hits_raise_the_combo_a_hit_taken_resets_it_it_falls_back_after_5_s_and_kills_score_times_it()
	{
		StartGame(null, 1.2f);
		MyCharacter m = Score;
		for (int shot = 1; shot <= 5; shot++) m.AddHit(shot, Vector3.zero);
		m.AddHit(5, Vector3.zero);
		Assert.Equal(new[] { 5, 2 }, new[] { m.chain, m.combo });
		m.AddPoint(100, "", Vector3.zero);
		// With combo 2, a 100-point kill scores 200.
		Assert.Equal(200, m.GetScore());
		// 5.2 s passes the 5 s after which the combo falls back.
		Run("wait 5.2");
		Assert.Equal(1, m.combo);
		m.IncreaseCombo(2, "", Vector3.zero);
		// A hit taken resets the chain to 0 and the combo to 1.
		Self.DoDamage(Self.transform.position, 1, Vector3.zero, Network.player, false);
		Assert.Equal(new[] { 0, 1 }, new[] { m.chain, m.combo });
	}

	// The left side of the path: a kicked chest throws its coins, a bomb crate refills the explosives, the cage lets
	// the damsel out (10000 points), shots break the bottles (combo), the lever opens the shutters.
	[Fact]
	public void Kicks_open_the_chest_the_bomb_crate_the_cage_and_the_shutters_and_shots_break_the_bottles()
	{
		StartGame(null, 1.2f);
		Run("hold W 0.7", "hold A 2", "click right", "wait 1", "hold S 0.3", "hold A 0.7", "hold W 0.5");
		Assert.True(Game.cash > 0);
		Run("key E", "wait 0.5", "hold D 0.47", "hold W 0.5", "click right", "wait 0.5");
		// The last character of each potion line gives 3 at the start, 2 after E throws one, and 3
		// again after the bomb crate.
		Assert.Equal("323", string.Concat(Shown("UI/potion1: ").Select(l => l.Last())));
		Run("hold W 0.6", "click right", "wait 0.5");
		Assert.Single(Shown("ScoreFX(Clone): +10000"));
		Assert.Contains(GameObject.Find("Damsel"), Game.donzelles);
		Run("hold D 0.5", "wait 1");
		Run(Aim(new Vector3(-6, 0, 17)), new[] { "click left" });
		Run(Aim(new Vector3(-7.5f, 0, 17)), new[] { "click left", "wait 0.5" });
		// The two broken bottles bring the combo to 3.
		Assert.Equal(3, Score.combo);
		Run("hold W 1.83", "hold A 0.45", "click right", "wait 0.2");
		Assert.All(Game.Volets, v => Assert.True(v.animation.IsPlaying("Windows_anim_open")));
	}

	// ExplosiveCrate and ExplosiveTrap: on the server (a solo game) they light, blow and hurt.
	[Fact]
	public void A_shot_lights_the_explosive_crate_which_blows_2_s_later_and_kills_the_player_within_4_m()
	{
		StartGame(null, 1.2f);
		Run("hold W 2.6", "wait 1");
		Run(Aim(new Vector3(4, 0, 18)), new[] { "click left", "wait 1" });
		ExplosiveCrate crate = Object.FindObjectOfType<ExplosiveCrate>();
		Assert.True(crate.IgniteFXs[0].isPlaying);
		Assert.False(Self.dead);
		// 1 s plus 1.5 s is 2.5 s after the shot, past the crate's 2 s.
		Run("wait 1.5");
		Assert.True(crate.BoomFXs[0].isPlaying);
		Assert.Single(Shown("UI/infoText: You have died!"));
	}

	[Fact]
	public void Walking_into_the_tripwire_blows_the_trap_on_the_player()
	{
		StartGame(null, 1.2f);
		Run("hold W 0.5", "hold D 1.17", "hold W 1", "wait 0.5");
		Assert.True(Self.dead);
		Assert.Single(Shown("UI/infoText: You have died!"));
	}

	// The barrel of the second checkpoint: its fuse burns from the checkpoint's start.
	[Fact]
	public void The_barrel_blows_5_s_after_its_checkpoint_starts_and_hurts_the_player_by_it()
	{
		StartGame(null, 1.2f);
		Run("key N", "wait 1", "hold S 1.5", "hold D 0.45");
		Assert.NotNull(GameObject.Find("ExplosiveBarrel"));
		Run("wait 3");
		// The barrel is gone once it has blown.
		Assert.Null(GameObject.Find("ExplosiveBarrel"));
		Assert.True(Self.dead);
	}

	// Thrown at the explosive crate 6 m ahead, the explosive lands by it and blows 2.5 s later, which lights the crate.
	[Fact]
	public void A_thrown_explosive_lands_and_blows_where_it_lies()
	{
		StartGame(null, 1.2f);
		Run("hold W 0.5", "hold D 0.67", "hold W 1.55", "wait 1");
		Run(Aim(new Vector3(4, 0, 20)), new[] { "key E", "wait 1.5" });
		Shot bomb = Object.FindObjectsOfType<Shot>().Single(s => s.isPlayerExplosive);
		Assert.InRange(bomb.transform.position.y, 0.1f, 0.3f);
		Assert.InRange(bomb.transform.position.z, 16.5f, 19.5f);
		// 1.5 s plus 1.2 s is 2.7 s after the throw, past the 2.5 s fuse.
		Run("wait 1.2");
		Assert.True(Object.FindObjectOfType<ExplosiveCrate>().IgniteFXs[0].isPlaying);
	}

	// FX triggers: the dust where the player walks in; past the rock-slide wire, the rocks crush a runner.
	[Fact]
	public void FX_triggers_play_where_the_player_walks_in_and_the_rocks_of_the_slide_crush_a_runner()
	{
		StartGame(null, 1.2f);
		Run("hold W 0.5", "hold D 1.17");
		Assert.True(GameObject.Find("Dust(Clone)").GetComponent<ParticleSystem>().isPlaying);
		Run("hold A 1.17", "hold W 1.2", "hold D 1.17", "hold W 1.5", "wait 0.5");
		Assert.NotEmpty(Object.FindObjectsOfType<FallRock>());
		Assert.True(Self.dead);
	}
}
